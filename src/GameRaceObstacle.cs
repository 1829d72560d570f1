using UnityEngine;
using System;

/// <summary>
/// Something on the race track the player's puppy runs into: a bone to pick up, a hurdle, a bridge, the finish
/// line or a tutorial stop. When the puppy's collider comes into the obstacle's collider the obstacle reports its
/// id through the static onTriggerPuppy (once per contact). A bone is picked up: it disappears. Tutorial stops
/// only report during the first race (GameData.IsFristEnterRace is 1 until the tutorial is done).
/// </summary>
[AddComponentMenu("Game/Race/Race Obstacle")]
public class GameRaceObstacle : MonoBehaviour
{
	#region Inspector

	public GameRaceObstacleId obstacleId = GameRaceObstacleId.Obstacle_Hurdles;

	#endregion

	/// <summary>
	/// The player's puppy touched an obstacle of this id.
	/// </summary>
	public static event Action<GameRaceObstacleId> onTriggerPuppy;

	#region Contact

	/// <summary>
	/// The physics reports the puppy's trigger collider coming into this obstacle's collider.
	/// </summary>
	private void OnTriggerEnter(Collider pOther)
	{
		Transform tPuppy = GameMainController.SharedController.SceneCharacterTrans;
		if (pOther.transform == tPuppy || pOther.transform.IsChildOf(tPuppy))
		{
			OnPuppyEntered();
		}
	}

	private void OnPuppyEntered()
	{
		if (IsTutorialStop && GameData.SharedData != null && GameData.SharedData.IsFristEnterRace != 1)
		{
			return;
		}
		Action<GameRaceObstacleId> tHandler = onTriggerPuppy;
		if (tHandler != null)
		{
			tHandler(obstacleId);
		}
		if (obstacleId == GameRaceObstacleId.Obstacle_Bone)
		{
			gameObject.SetActive(false);
		}
	}

	private bool IsTutorialStop
	{
		get
		{
			return obstacleId == GameRaceObstacleId.Obstacle_Tutorial_01 || obstacleId == GameRaceObstacleId.Obstacle_Tutorial_02
				|| obstacleId == GameRaceObstacleId.Obstacle_Tutorial_03 || obstacleId == GameRaceObstacleId.Obstacle_Tutorial_04;
		}
	}

	#endregion
}
