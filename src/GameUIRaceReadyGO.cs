/*
 * Plays a 3, 2, 1, GO countdown on mNumberSprObj: each step swaps the sprite, replays the
 * UIPlayTween on this object, and raises onPlayAudio, then waits 0.7 seconds. After the GO step,
 * onReadyGoFinish fires. ShowReadyGO starts one of two identical sequences by name, and
 * StopReadyGO must be given the same flag to stop it. The true flag picks the one timed by
 * Time.time; false picks the one timed by RealTime.time. init must run first so the tween
 * reference exists.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameUIRaceReadyGO : MonoBehaviour {

  public Action onReadyGoFinish;
  public Action<GameAudioClipType> onPlayAudio;

  public UISprite mNumberSprObj;
  private UIPlayTween mReadyGOTween;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  /// <summary>
  /// Must be called before ShowReadyGO: TimeCountChange calls Play on mReadyGOTween, which stays
  /// null until this lookup runs.
  /// </summary>
  public void init () {
    Debug.LogWarning("GameUIRaceReadyGO --> Start");
    mReadyGOTween = GetComponent<UIPlayTween>();
  }

  /// <summary>
  /// Timed with Time.time, which follows Time.timeScale, so the countdown stalls while the game's
  /// time scale is zero.
  /// </summary>
  private IEnumerator PlayStartReadyGO () {
    float time = Time.time;

    TimeCountChange("puppy_race_time_3");
    if (onPlayAudio != null) {
      onPlayAudio(GameAudioClipType.Race_TimeReadyAudio);
    }

    // Polls once per frame until 0.7 seconds have passed since the step began, so each step lasts
    // at least 0.7 seconds, rounded up to the next frame.
    while (Time.time - time < 0.7f)
      yield return new WaitForEndOfFrame();

    time = Time.time;

    TimeCountChange("puppy_race_time_2");
    if (onPlayAudio != null) {
      onPlayAudio(GameAudioClipType.Race_TimeReadyAudio);
    }

    while (Time.time - time < 0.7f)
      yield return new WaitForEndOfFrame();

    time = Time.time;

    TimeCountChange("puppy_race_time_1");
    if (onPlayAudio != null) {
      onPlayAudio(GameAudioClipType.Race_TimeReadyAudio);
    }

    while (Time.time - time < 0.7f)
      yield return new WaitForEndOfFrame();
      
    time = Time.time;

    TimeCountChange("puppy_race_time_go");

    if (onPlayAudio != null) {
      onPlayAudio(GameAudioClipType.Race_TimeGOyAudio);
    }


    while (Time.time - time < 0.7f)
      yield return new WaitForEndOfFrame();

    // Reached only if the coroutine runs to the end, so stopping it through StopReadyGO means
    // listeners never hear the finish.
    if (onReadyGoFinish != null)
      onReadyGoFinish();
  }

  /// <summary>
  /// StopCoroutine with a string only stops coroutines started with that string, which is how
  /// ShowReadyGO starts them; the flag must match the one passed to ShowReadyGO.
  /// </summary>
  public void StopReadyGO(bool pIsStart){
    if (pIsStart)
      StopCoroutine("PlayStartReadyGO");
    else
      StopCoroutine("PlayReadyGO");
  }

  public void ShowReadyGO(bool pIsStart) {
    if (pIsStart)
      StartCoroutine("PlayStartReadyGO");
    else
      StartCoroutine("PlayReadyGO");
  }

  /// <summary>
  /// Same steps as PlayStartReadyGO, but timed with NGUI's RealTime.time, which is not scaled, so
  /// it keeps counting while the game's time scale is zero.
  /// </summary>
  private IEnumerator PlayReadyGO () {
    float time = RealTime.time;

    TimeCountChange("puppy_race_time_3");
    if (onPlayAudio != null) {
      onPlayAudio(GameAudioClipType.Race_TimeReadyAudio);
    }

    while (RealTime.time - time < 0.7f)
      yield return new WaitForEndOfFrame();

    time = RealTime.time;

    TimeCountChange("puppy_race_time_2");
    if (onPlayAudio != null) {
      onPlayAudio(GameAudioClipType.Race_TimeReadyAudio);
    }

    while (RealTime.time - time < 0.7f)
      yield return new WaitForEndOfFrame();

    time = RealTime.time;

    TimeCountChange("puppy_race_time_1");
    if (onPlayAudio != null) {
      onPlayAudio(GameAudioClipType.Race_TimeReadyAudio);
    }

    while (RealTime.time - time < 0.7f)
      yield return new WaitForEndOfFrame();

    time = RealTime.time;

    TimeCountChange("puppy_race_time_go");

    if (onPlayAudio != null) {
      onPlayAudio(GameAudioClipType.Race_TimeGOyAudio);
    }


    while (RealTime.time - time < 0.7f)
      yield return new WaitForEndOfFrame();

    if (onReadyGoFinish != null)
      onReadyGoFinish();
  }

  /// <summary>
  /// Resets the scale to one before the swap so MakePixelPerfect sizes the new sprite from a clean
  /// state, then replays the tween forward from the start for every step.
  /// </summary>
  private void TimeCountChange (string pSpritename){
    mNumberSprObj.transform.localScale = Vector3.one;
    mNumberSprObj.spriteName = pSpritename;
    mNumberSprObj.MakePixelPerfect();
    mReadyGOTween.Play(true);
  }
}
