using UnityEngine;

/// <summary>
/// Marks a tappable park toy in the scene (the balloon, the bottle) with its kind, and holds the animation the toy
/// plays when it is tapped (the balloon's pop).
/// </summary>
[AddComponentMenu("Game/Park/Park Toy Item Type")]
public class GameParkToyItemType : MonoBehaviour
{
	public ParkToyItemType selfItemType = ParkToyItemType.Home_Balloon;

	public Animation targetChildAnim;
}
