/*
 * Plays tutorial hints. StartTipEffect flashes the target three times, or holds the arrow for five
 * 0.3 s steps when there is no target, and then hides the arrow. FingerTip moves the finger toward
 * the target, or toward the screen centre in the Feed scene, twice. StopTipEffect raises the flag
 * those loops check and cancels the finger. mIsHaveComplete prevents the effect from starting.
 */
using UnityEngine;
using System.Collections;

public class GameTipController : MonoBehaviour {

    //Tip
    public GameObject Tip;
	public bool mIsNeedStopTipEffect { get; set; }
	public bool mIsHaveComplete { get; set; }

    public GameObject targetTipObj;
	public GameObject arrowTip;
	public GameObject fingerObj;



	// Use this for initialization
	void Start () {
	
	}

    void ResetTransPosition(Transform pTrans)
    {
    }


	public IEnumerator StartTipEffect() {
		if (mIsHaveComplete) {
			yield break;
		}


		mIsNeedStopTipEffect = false;
		int pFlashNum = 0;

		arrowTip.SetActive (true);

		if (targetTipObj != null) {
			// Each cycle is 0.25 s on and 0.25 s off, about 1.5 s for three; the stop flag is only
			// checked between cycles.
			while(!mIsNeedStopTipEffect && pFlashNum < 3) {
				targetTipObj.SetActive (true);
				yield return new WaitForSeconds(0.25f);

				targetTipObj.SetActive (false);
				yield return new WaitForSeconds(0.25f);
				pFlashNum++;
			}
			
			targetTipObj.SetActive (false);
		} else {

			while(!mIsNeedStopTipEffect && pFlashNum < 5) {
				arrowTip.SetActive (true);
				yield return new WaitForSeconds(0.3f);
				pFlashNum++;
			}
		}
		
		arrowTip.SetActive (false);
	}
	
	public void StopTipEffect() {
		// Only the first call after StartTipEffect acts, because StartTipEffect is what resets the
		// flag.
		if (!mIsNeedStopTipEffect) {
			mIsNeedStopTipEffect = true;

			StopFingerTip ();
		}
	}
	
	public void setTipPosition(Vector3 pPos) {
		Tip.transform.localPosition = pPos;
	}


	public void StartFingerTip(Vector3 pos) {
			// Started by name so that StopFingerTip can cancel it with StopCoroutine by the same
			// string.
			StartCoroutine ("FingerTip", pos);
	}
	
	IEnumerator FingerTip(Vector3 pos) {
		int i = 2;

		fingerObj.SetActive (true);

		while (i > 0) {

			// The finger jumps back to a point offset from pos on each pass, then takes 0.8 s to
			// move; with the 1.3 s wait, two passes last about 2.6 s.
			fingerObj.transform.position = pos - new Vector3(0.2f, 0.05f, 0);

			if(GameMainController.SharedController.CurSceneId == GameSceneId.Feed)
			{
				iTween.MoveTo (fingerObj, iTween.Hash (
					"position", GameObject.Find ("Anchor (Center)").transform.position - new Vector3(0,0.4f,0),
					"islocal", false,
					"time", 0.8f,
					"easetype", iTween.EaseType.linear				
					));
			}
			else
			{
				iTween.MoveTo (fingerObj, iTween.Hash (
					"position", targetTipObj.transform.position,
					"islocal", false,
					"time", 0.8f,
					"easetype", iTween.EaseType.linear				
					));
			}

			yield return new WaitForSeconds(1.3f);

			i --;
		}

		fingerObj.SetActive (false);	
	}

	public void StopFingerTip() {
		fingerObj.SetActive (false);
		
		// Removing the iTween component halts a move that is still in progress.
		if (fingerObj.GetComponent<iTween>() != null) {
			Destroy (fingerObj.GetComponent<iTween> ());
		}
		
		StopCoroutine ("FingerTip");
	}
}
