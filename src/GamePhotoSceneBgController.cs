using UnityEngine;

/// <summary>
/// Sits on the photo scene's background and runs the background picture loads (SceneImageBackground starts its
/// loading routines on it, as a plain class cannot run coroutines itself).
/// </summary>
[AddComponentMenu("Game/Photo/Photo Scene Background Controller")]
public class GamePhotoSceneBgController : MonoBehaviour
{
}
