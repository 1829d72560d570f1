/// <summary>
/// Fifteen scene identifiers numbered 0 to 14; Non, first, is the default.
/// </summary>
public enum GameSceneId
{
	Non,
	Main,
	Map,
	Home,
	Feed,
	Bedroom,
	Bathroom,
	Clinic,
	Park,
	Race,
	PaintGame,
	Photo,
	Dress,
	Store,
	NotEnterScene
}
