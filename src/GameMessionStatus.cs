/// <summary>
/// The task states of a drag-drop tool (GameUIDragDropItem.SelfMessionStatus): 0 not used, 1 in use, 2 used
/// up or locked, as the clinic's tools count them.
/// </summary>
public static class GameMessionStatus
{
	public const int LockedUsed = 2;
}
