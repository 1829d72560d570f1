/// <summary>
/// How a consumable shows; GameData gives every food category HasShowCount.
/// </summary>
public enum ConsumeShowType
{
	HasShowCount
}
