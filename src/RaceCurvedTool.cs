using UnityEngine;

/// <summary>
/// The race track's bend: the track and what runs on it (the AI puppies are parented here) are drawn bent
/// sideways by x and downwards by y as they go into the distance. The race scene swings x back and forth while
/// the puppies run and sets y once. QOffset holds the bend as the curved-track material takes it (x, y, 0, 0).
/// </summary>
[AddComponentMenu("Game/Race/Race Curved Tool")]
public class RaceCurvedTool : MonoBehaviour
{
	/// <summary>
	/// The current bend: x sideways, y downwards.
	/// </summary>
	public Vector4 QOffset = new Vector4(0f, 0f, 0f, 0f);

	#region Bend

	public void SetOffsetX(float pX)
	{
		QOffset.x = pX;
	}

	public void SetOffsetY(float pY)
	{
		QOffset.y = pY;
	}

	#endregion
}
