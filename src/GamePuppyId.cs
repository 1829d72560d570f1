/// <summary>
/// Identifies one of six puppies; values run 0 to 5 in declaration order.
/// </summary>
public enum GamePuppyId
{
	PuppyId_Puppy1,
	PuppyId_Puppy2,
	PuppyId_Puppy3,
	PuppyId_Puppy4,
	PuppyId_Puppy5,
	PuppyId_Puppy6
}
