using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays a character's animations by GameCharacterAnimType on its Animation: single clips, one looping clip,
/// a looping list (each clip in turn) and a queue (a clip once, then a follow-up that loops), plus sounds on the
/// character's AudioSource. Each call replaces what the controller was playing; StopLoopAnimAndAudio stops its
/// loops and its looping sound so a scene can drive the Animation itself.
/// </summary>
[AddComponentMenu("Game/Character/Anim Player Controller")]
public class GameAnimPlayerController : MonoBehaviour
{
	#region Clip names

	/// <summary>
	/// The clip of each type where the scenes name it themselves (they wait on these names, or set the clip's
	/// speed by name); every other type plays the clip of its own name.
	/// </summary>
	private static readonly Dictionary<GameCharacterAnimType, string> sClipNames = new Dictionary<GameCharacterAnimType, string>
	{
		{ GameCharacterAnimType.Common_Idle, "Standby" },
		{ GameCharacterAnimType.Bedroom_Lie, "lie" },
		{ GameCharacterAnimType.Bedroom_LieToSleep, "lie_sleep" },
		{ GameCharacterAnimType.Bedroom_Sleep, "sleep" },
		{ GameCharacterAnimType.Bedroom_SleepToLie, "sleep_lie" },
		{ GameCharacterAnimType.Bedroom_SleepToWake, "sleepwake" },
		{ GameCharacterAnimType.Bedroom_Cubs, "bear" },
		{ GameCharacterAnimType.Bedroom_Nipple, "sleepnipple" },
		{ GameCharacterAnimType.Bedroom_Nipple01, "sleepnipple0" },
		{ GameCharacterAnimType.Race_Run, "run" }
	};

	private static string ClipName(GameCharacterAnimType pType)
	{
		string tName;
		if (sClipNames.TryGetValue(pType, out tName))
		{
			return tName;
		}
		return pType.ToString();
	}

	#endregion

	private const float cCrossFadeTime = 0.1f;

	private Transform mCharacterTrans;
	private Animation mAnimation;
	private Coroutine mAnimRoutine;
	// The clip started by a loop, list or queue (stopped by StopLoopAnimAndAudio).
	private string mLoopClipName;

	#region Init

	/// <summary>
	/// Takes the character whose Animation (on it or under it) and AudioSource the controller drives.
	/// </summary>
	public void InitAnimationCompoment(Transform pCharacter)
	{
		StopAnimRoutine();
		mLoopClipName = null;
		mCharacterTrans = pCharacter != null ? pCharacter : transform;
		mAnimation = mCharacterTrans.GetComponent<Animation>();
		if (mAnimation == null)
		{
			mAnimation = mCharacterTrans.GetComponentInChildren<Animation>(true);
		}
		if (mAnimation == null)
		{
			Debug.LogWarning("GameAnimPlayerController: '" + mCharacterTrans.name + "' has no Animation, nothing will play.");
		}
	}

	#endregion

	#region Animations

	/// <summary>
	/// Plays one clip (once by default, or with the given wrap mode; a looping one counts as the controller's
	/// loop).
	/// </summary>
	public void PlayCharacterAnim(GameCharacterAnimType pType, WrapMode pWrapMode = WrapMode.Once)
	{
		StopAnimRoutine();
		string tName = ClipName(pType);
		bool tLoops = pWrapMode == WrapMode.Loop || pWrapMode == WrapMode.PingPong;
		mLoopClipName = tLoops ? tName : null;
		PlayClip(tName, pWrapMode);
	}

	/// <summary>
	/// Loops one clip.
	/// </summary>
	public void PlayCharacterAnimLoop(GameCharacterAnimType pType)
	{
		PlayCharacterAnim(pType, WrapMode.Loop);
	}

	/// <summary>
	/// Plays the clips one after the other, each for its length, and starts over after the last.
	/// </summary>
	public void PlayCharacterAnimListLoop(GameCharacterAnimType[] pTypes)
	{
		StopAnimRoutine();
		if (pTypes == null || pTypes.Length == 0)
		{
			return;
		}
		StartAnimRoutine(PlaySequence(null, ClipNames(pTypes), true, false));
	}

	/// <summary>
	/// Plays pFirst once, then pThen: looping when pLoop (with AnimListPlayMode.OneByOneCycle the follow-up
	/// clips go in order, with RandomList in random order), or once. The follow-up list here is the one clip.
	/// </summary>
	public void PlayCharacterAnimsQueue(GameCharacterAnimType pFirst, GameCharacterAnimType pThen, bool pLoop, AnimListPlayMode pMode)
	{
		StopAnimRoutine();
		StartAnimRoutine(PlaySequence(ClipName(pFirst), new string[] { ClipName(pThen) }, pLoop, pMode == AnimListPlayMode.RandomList));
	}

	/// <summary>
	/// Stops the controller's looping clip, list or queue and its looping sound.
	/// </summary>
	public void StopLoopAnimAndAudio()
	{
		StopAnimRoutine();
		if (mLoopClipName != null && mAnimation != null)
		{
			mAnimation.Stop(mLoopClipName);
		}
		mLoopClipName = null;

		AudioSource tSource = CharacterAudioSource(false);
		if (tSource != null && tSource.loop)
		{
			tSource.Stop();
			tSource.loop = false;
			tSource.clip = null;
		}
	}

	private string[] ClipNames(GameCharacterAnimType[] pTypes)
	{
		string[] tNames = new string[pTypes.Length];
		for (int i = 0; i < pTypes.Length; i++)
		{
			tNames[i] = ClipName(pTypes[i]);
		}
		return tNames;
	}

	/// <summary>
	/// pFirst (if any) once, then the list: each clip for its length, in order or at random, again and again
	/// when pLoop. List clips play in Loop mode so each one reports playing for its whole turn; a list of one
	/// looping clip simply stays on it.
	/// </summary>
	private IEnumerator PlaySequence(string pFirst, string[] pList, bool pLoop, bool pRandom)
	{
		if (pFirst != null)
		{
			mLoopClipName = pFirst;
			PlayClip(pFirst, WrapMode.Once);
			yield return WaitClipEnd(pFirst);
		}
		if (pList.Length == 1 && pLoop)
		{
			mLoopClipName = pList[0];
			PlayClip(pList[0], WrapMode.Loop);
			mAnimRoutine = null;
			yield break;
		}
		do
		{
			for (int i = 0; i < pList.Length; i++)
			{
				string tName = pRandom ? pList[Random.Range(0, pList.Length)] : pList[i];
				bool tIsLast = !pLoop && i == pList.Length - 1;
				mLoopClipName = tName;
				PlayClip(tName, tIsLast ? WrapMode.Once : WrapMode.Loop);
				if (tIsLast)
				{
					break;
				}
				yield return WaitClipEnd(tName);
			}
		}
		while (pLoop);
		mAnimRoutine = null;
	}

	private object WaitClipEnd(string pName)
	{
		float tLength = 0f;
		if (mAnimation != null)
		{
			AnimationState tState = mAnimation[pName];
			tLength = tState.length / Mathf.Max(Mathf.Abs(tState.speed), 0.0001f);
		}
		// A clip without length still holds its turn for one frame.
		if (tLength <= 0f)
		{
			return null;
		}
		return new WaitForSeconds(tLength);
	}

	private void PlayClip(string pName, WrapMode pWrapMode)
	{
		if (mAnimation == null)
		{
			return;
		}
		mAnimation[pName].wrapMode = pWrapMode;
		mAnimation.CrossFade(pName, cCrossFadeTime);
	}

	private void StartAnimRoutine(IEnumerator pRoutine)
	{
		if (!gameObject.activeInHierarchy)
		{
			// No coroutine can run here: the sequence's first step is played and the rest is dropped.
			pRoutine.MoveNext();
			return;
		}
		mAnimRoutine = StartCoroutine(pRoutine);
	}

	private void StopAnimRoutine()
	{
		if (mAnimRoutine != null)
		{
			StopCoroutine(mAnimRoutine);
			mAnimRoutine = null;
		}
	}

	#endregion

	#region Audio

	/// <summary>
	/// Plays a sound on the character's AudioSource (added when it has none): looping when pIsLoop (a loop
	/// already on that clip goes on), once otherwise (over a running loop it plays on top). pIsStop stops the
	/// source instead. Nothing plays while the music setting is off.
	/// </summary>
	public void PlayTargetAudio(AudioClip pClip, bool pIsLoop, bool pIsStop, float pVolume)
	{
		if (pIsStop)
		{
			AudioSource tPlaying = CharacterAudioSource(false);
			if (tPlaying != null && (pClip == null || tPlaying.clip == pClip))
			{
				tPlaying.Stop();
				tPlaying.loop = false;
				tPlaying.clip = null;
			}
			return;
		}
		if (pClip == null)
		{
			return;
		}
		if (GameMainController.SharedController != null && !GameMainController.SharedController.MusicIsOn)
		{
			return;
		}
		AudioSource tSource = CharacterAudioSource(true);
		if (pIsLoop)
		{
			if (tSource.clip != pClip || !tSource.isPlaying)
			{
				tSource.loop = true;
				tSource.clip = pClip;
				tSource.volume = pVolume;
				tSource.Play();
			}
			return;
		}
		if (tSource.loop && tSource.isPlaying)
		{
			tSource.PlayOneShot(pClip);
			return;
		}
		tSource.loop = false;
		tSource.clip = pClip;
		tSource.volume = pVolume;
		tSource.Play();
	}

	private AudioSource CharacterAudioSource(bool pCreate)
	{
		Transform tTrans = mCharacterTrans != null ? mCharacterTrans : transform;
		AudioSource tSource = tTrans.GetComponent<AudioSource>();
		if (tSource == null && pCreate)
		{
			tSource = tTrans.gameObject.AddComponent<AudioSource>();
			tSource.playOnAwake = false;
		}
		return tSource;
	}

	#endregion

	private void OnDestroy()
	{
		StopAnimRoutine();
	}
}
