/*
 * Shows a floating "+value" label. init sets the text and starts MoveUp, which raises the label 50
 * units over 0.5 seconds. After 0.3 seconds a 0.5-second fade to transparent starts, and the whole
 * object is destroyed 0.5 seconds after that, 0.8 seconds in all.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.GlobalCommon;

public class GameStrengthStarEffect : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	public GameObject pLabel;
	private float animDuration = 0.5f;

	public void init(int value)
	{
		pLabel.GetComponent<UILabel>().text = string.Format("+{0}",value);
		StartCoroutine(MoveUp());
	}

	private IEnumerator MoveUp()
	{
		Vector3 pTargetPosition = pLabel.transform.localPosition + new Vector3(0.0f,50.0f,0.0f);
		iTween.MoveTo(pLabel, iTween.Hash("position",pTargetPosition, "time",animDuration, "islocal", true));
		yield return new WaitForSeconds(0.3f);
		TweenAlpha tweenAlpha = pLabel.gameObject.AddComponent<TweenAlpha>();
		tweenAlpha.to = 0.0f;
		tweenAlpha.duration = animDuration;
		tweenAlpha.Play(true);
		Destroy(this.gameObject, animDuration);
	}

	// Update is called once per frame
	void Update()
	{
	}
}
