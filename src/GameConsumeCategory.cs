/// <summary>
/// Food categories; GameData saves a portion count per value, keyed by its name.
/// </summary>
public enum GameConsumeCategory
{
	Beef,
	Cake,
	DogFood,
	Egg,
	Icecream,
	Milk,
	Popsicle,
	Sausage
}
