/// <summary>
/// A UI button that tells the scene which game button it is.
/// </summary>
public interface IGameUIButtonIdentifier
{
	GameButtonId ButtonId { get; }
}
