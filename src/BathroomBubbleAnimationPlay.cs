/*
 * Animates a bubble's scale with iTween: it grows to targetScale, can pulse slightly larger and
 * back, and shrinks and deactivates itself. The string-named coroutine delaySetFalse acts as an
 * idle timer that triggers the shrink after 10 seconds. PlayStartAnimation restarts that timer,
 * and PlayToSmallAnimation cancels it. Callers must run the two public IEnumerators with
 * StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BathroomBubbleAnimationPlay : MonoBehaviour {

	public Vector3 targetScale;

	// Use this for initialization
	void Start ()
	{
		
		StartCoroutine("delaySetFalse");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void PlayStartAnimation()
	{
		// Stopping before restarting means the 10-second countdown always begins from this call.
		StopCoroutine("delaySetFalse");
		StartCoroutine("delaySetFalse");

		iTween.ScaleTo(gameObject, iTween.Hash("scale", targetScale, "time", 0.9f, "easetype", iTween.EaseType.easeOutCubic));

	}

	
	public IEnumerator PlayToBigAnimation()
	{
		// Only x and y grow; for targetScale (1,1,1) the peak is (1.15,1.15,1).
		iTween.ScaleTo(gameObject, iTween.Hash("scale", targetScale + new Vector3(0.15f, 0.15f, 0f), "time", 0.3f, "easetype", iTween.EaseType.easeOutCubic));
		yield return new WaitForSeconds(0.3f);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", targetScale, "time", 0.3f, "easetype", iTween.EaseType.easeOutCubic));
	}

	public IEnumerator PlayToSmallAnimation()
	{
		StopCoroutine("delaySetFalse");
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.01f, 0.01f, 1), "time", 1f, "easetype", iTween.EaseType.easeOutCubic));
		yield return new WaitForSeconds(1);
		// The bubble is deactivated, not destroyed.
		gameObject.SetActive(false);
	}

	IEnumerator delaySetFalse()
	{
		yield return new WaitForSeconds(10f);
		StartCoroutine(PlayToSmallAnimation());
	}
}
