using UnityEngine;

namespace TallenorCommon.SceneManagement
{
	/// <summary>
	/// The controller that runs the scenes: it gives a scene its camera and the parents of its roots, and takes
	/// the hand-over when the scene's play ends.
	/// </summary>
	public interface ITallenorSceneManagerController
	{
		bool MusicIsOn { get; set; }

		Camera SceneMainCamera { get; }

		/// <summary>Parent of the scene's UI and background roots.</summary>
		Transform ScreenRootTrans { get; }

		/// <summary>Parent of the scene's content root.</summary>
		Transform SceneContentRootTrans { get; }

		void OnScenePlayEnded (TallenorSceneManagerBase pScene);
	}
}
