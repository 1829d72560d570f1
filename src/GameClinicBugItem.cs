using UnityEngine;

/// <summary>
/// A bug in the clinic's bug popup ("magnigier_Bugs_parent"): a tap on it (the UI toolkit's click on its collider)
/// hands it to the clinic, which turns its collider off and counts it; the fifth ends the magnifier's task.
/// </summary>
[AddComponentMenu("Game/Clinic/Clinic Bug Item")]
public class GameClinicBugItem : MonoBehaviour
{
	#region Touch messages

	private void OnClick()
	{
		GameClinicSceneManager.ClinicSharedController.MagnifierKillBugsProgress(gameObject);
	}

	#endregion
}
