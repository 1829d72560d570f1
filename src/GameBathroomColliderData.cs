using UnityEngine;

/// <summary>
/// Marks a collider in the bathroom as part of the puppy's body or as a leaf stuck on it, so the tools' rays know
/// what they hit.
/// </summary>
[AddComponentMenu("Game/Bathroom/Bathroom Collider Data")]
public class GameBathroomColliderData : MonoBehaviour
{
	public BathroomColliderType selfBathroomColliderType = BathroomColliderType.Body;
}
