/// <summary>
/// Two members: Home_Balloon is 0, the default, and Home_Bottle is 1.
/// </summary>
public enum ParkToyItemType
{
	Home_Balloon,
	Home_Bottle
}
