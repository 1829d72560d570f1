/// <summary>
/// Picks whether a queue's follow-up clips play in order or at random.
/// </summary>
public enum AnimListPlayMode
{
	OneByOneCycle,
	RandomList
}
