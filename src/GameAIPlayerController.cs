using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One computer-run puppy in the race. It sits on the AI root (the object with the trigger capsule the race
/// scene builds), drives the puppy model given to init, runs straight down its lane at a speed that changes now
/// and then, and reports a touch with the player's puppy through onTriggerPuppy. When the player runs into it
/// from behind, the scene calls AITriggerPuppy: it falls over, slows down and gets up again. Its distance is the
/// root's local z, as the scene reads it for the ranking. After the track's length it runs out and stands.
/// </summary>
[AddComponentMenu("Game/Race/AI Player Controller")]
public class GameAIPlayerController : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// The puppy model this AI drives.
	/// </summary>
	public GameObject AIPlayer;

	[SerializeField] private float mMinRunSpeed = 3.3f;
	[SerializeField] private float mMaxRunSpeed = 4.3f;
	[SerializeField] private float mSpeedChangeInterval = 2.5f;
	[SerializeField] private float mAcceleration = 2f;
	[SerializeField] private float mTrackLength = GameRaceSceneManager.TrackLengh;
	[SerializeField] private float mRunOutLength = 4f;
	[SerializeField] private float mFallOverTime = 1.5f;

	#endregion

	/// <summary>
	/// The player's puppy touched this AI.
	/// </summary>
	public event Action<GameAIPlayerController> onTriggerPuppy;

	private GameAnimPlayerController mAnimPlayer;
	private bool mIsRacing;
	private bool mIsFallenOver;
	private bool mIsRunningOut;
	private float mCurSpeed;
	private float mTargetSpeed;
	private float mNextSpeedChangeTime;

	#region Race

	/// <summary>
	/// Takes the puppy model to drive and stands it in its idle pose.
	/// </summary>
	public void init(GameObject pRole)
	{
		AIPlayer = pRole;
		mAnimPlayer = pRole.GetComponent<GameAnimPlayerController>();
		if (mAnimPlayer == null)
		{
			mAnimPlayer = pRole.AddComponent<GameAnimPlayerController>();
		}
		mAnimPlayer.InitAnimationCompoment(pRole.transform);
		mAnimPlayer.PlayCharacterAnim(GameCharacterAnimType.Race_Idle, WrapMode.Loop);
	}

	/// <summary>
	/// The dressed puppy is on the track (under the curved track, whose bend pOffset is; the bend only shapes how
	/// the track's materials draw it, nothing to move here): it waits at the start in its idle pose.
	/// </summary>
	public void initDress(Vector4 pOffset)
	{
		mIsRacing = false;
		mIsRunningOut = false;
		mCurSpeed = 0f;
		if (mAnimPlayer != null)
		{
			mAnimPlayer.PlayCharacterAnim(GameCharacterAnimType.Race_Idle, WrapMode.Loop);
		}
	}

	public void startRace()
	{
		mIsRacing = true;
		mIsRunningOut = false;
		mIsFallenOver = false;
		PickTargetSpeed();
		if (mAnimPlayer != null)
		{
			mAnimPlayer.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		}
	}

	public void endRace()
	{
		mIsRacing = false;
		mIsFallenOver = false;
		mCurSpeed = 0f;
		StopAllCoroutines();
		if (mAnimPlayer != null)
		{
			mAnimPlayer.StopLoopAnimAndAudio();
		}
	}

	/// <summary>
	/// The player's puppy (running at pSpeed) ran into this AI from behind: it falls over and drops to half that
	/// speed at most, then gets up and runs on.
	/// </summary>
	public void AITriggerPuppy(float pSpeed)
	{
		if (!mIsRacing || mIsFallenOver)
		{
			return;
		}
		mCurSpeed = Mathf.Min(mCurSpeed, pSpeed * 0.5f);
		StartCoroutine(FallOver());
	}

	private IEnumerator FallOver()
	{
		mIsFallenOver = true;
		if (mAnimPlayer != null)
		{
			mAnimPlayer.PlayCharacterAnim(GameCharacterAnimType.Race_Fallover, WrapMode.Once);
		}
		yield return new WaitForSeconds(mFallOverTime);
		mIsFallenOver = false;
		if (mIsRacing && !mIsRunningOut && mAnimPlayer != null)
		{
			mAnimPlayer.PlayCharacterAnim(GameCharacterAnimType.Race_Run, WrapMode.Loop);
		}
	}

	private void PickTargetSpeed()
	{
		mTargetSpeed = UnityEngine.Random.Range(mMinRunSpeed, mMaxRunSpeed);
		mNextSpeedChangeTime = Time.time + mSpeedChangeInterval;
	}

	#endregion

	#region Frame

	private void Update()
	{
		if (!mIsRacing)
		{
			return;
		}
		float tDeltaTime = Time.deltaTime;
		if (!mIsRunningOut && Time.time >= mNextSpeedChangeTime)
		{
			PickTargetSpeed();
		}
		float tTarget = (mIsFallenOver || mIsRunningOut) ? 0f : mTargetSpeed;
		mCurSpeed = Mathf.MoveTowards(mCurSpeed, tTarget, mAcceleration * tDeltaTime);
		transform.localPosition += new Vector3(0f, 0f, mCurSpeed * tDeltaTime);
		SetRunClipSpeed(mCurSpeed / GameRaceSceneManager.Normal_Speed);

		if (!mIsRunningOut && transform.localPosition.z >= mTrackLength + mRunOutLength)
		{
			mIsRunningOut = true;
		}
		if (mIsRunningOut && mCurSpeed <= 0f)
		{
			mIsRacing = false;
			SetRunClipSpeed(1f);
			if (mAnimPlayer != null)
			{
				mAnimPlayer.PlayCharacterAnim(GameCharacterAnimType.Race_Idle, WrapMode.Loop);
			}
			return;
		}
	}

	private void SetRunClipSpeed(float pSpeed)
	{
		if (AIPlayer == null)
		{
			return;
		}
		Animation tAnimation = AIPlayer.GetComponent<Animation>();
		if (tAnimation != null)
		{
			tAnimation["run"].speed = pSpeed;
		}
	}

	/// <summary>
	/// The physics reports the player puppy's trigger collider touching this AI's collider during the race.
	/// </summary>
	private void OnTriggerEnter(Collider pOther)
	{
		Transform tPuppy = GameMainController.SharedController.SceneCharacterTrans;
		if (!mIsRacing || (pOther.transform != tPuppy && !pOther.transform.IsChildOf(tPuppy)))
		{
			return;
		}
		Action<GameAIPlayerController> tHandler = onTriggerPuppy;
		if (tHandler != null)
		{
			tHandler(this);
		}
	}

	#endregion
}
