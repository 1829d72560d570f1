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

	private bool mIsTouchingPuppy;

	#region Contact

	/// <summary>
	/// The contact is tested every frame from the colliders' world bounds, so it needs no physics message.
	/// </summary>
	private void Update()
	{
		bool tTouching = IsTouchingPuppy();
		if (tTouching && !mIsTouchingPuppy)
		{
			mIsTouchingPuppy = true;
			OnPuppyEntered();
		}
		else if (!tTouching)
		{
			mIsTouchingPuppy = false;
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

	private bool IsTouchingPuppy()
	{
		GameMainController tController = GameMainController.SharedController;
		if (tController == null || tController.SceneCharacterTrans == null || !tController.SceneCharacterTrans.gameObject.activeInHierarchy)
		{
			return false;
		}
		Collider[] tPuppyColliders = tController.SceneCharacterTrans.GetComponents<Collider>();
		foreach (Collider tOwn in GetComponentsInChildren<Collider>())
		{
			if (!tOwn.enabled)
			{
				continue;
			}
			foreach (Collider tPuppy in tPuppyColliders)
			{
				if (tPuppy.enabled && BoundsOverlap(tOwn.bounds, tPuppy.bounds))
				{
					return true;
				}
			}
		}
		return false;
	}

	private static bool BoundsOverlap(Bounds pA, Bounds pB)
	{
		return pA.min.x <= pB.max.x && pA.max.x >= pB.min.x
			&& pA.min.y <= pB.max.y && pA.max.y >= pB.min.y
			&& pA.min.z <= pB.max.z && pA.max.z >= pB.min.z;
	}

	#endregion
}
