using UnityEngine;
using System.Collections;

/// <summary>
/// A hint for a tool (on a clinic tool) or for the scene (the park's): tip objects that blink where the tool
/// should go, and a finger that slides from the pressed button to the target. The clinic turns a tool's hint
/// off for good (enabled = false) once its task is done; a disabled hint shows nothing.
/// </summary>
[AddComponentMenu("Game/Clinic/Clinic Tip Controller")]
public class GameClinicTipController : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// Blink while the tips show.
	/// </summary>
	public GameObject[] tipObjs;

	public GameObject fingerObj;

	/// <summary>
	/// Where the finger slides to; without one the finger only shows at the button.
	/// </summary>
	public Transform fingerTarget;

	public float blinkTime = 0.25f;
	public float fingerMoveTime = 0.8f;
	public float fingerPassTime = 1.3f;

	#endregion

	private const string cBlinkRoutine = "BlinkTips";
	private const string cFingerRoutine = "FingerTip";

	private Vector3 mFingerStart;
	private int mFingerPasses;

	#region Tips

	/// <summary>
	/// True starts the tip objects blinking; false hides them and the finger.
	/// </summary>
	public void ShowOrStopTips(bool pShow)
	{
		StopCoroutine(cBlinkRoutine);
		if (pShow && isActiveAndEnabled)
		{
			StartCoroutine(cBlinkRoutine);
			return;
		}
		SetTipsVisible(false);
		StopFinger();
	}

	/// <summary>
	/// The finger slides from pPos to the target twice.
	/// </summary>
	public void StartFingerTip(Vector3 pPos)
	{
		StartFinger(pPos, 2);
	}

	/// <summary>
	/// The finger slides from pPos to the target once.
	/// </summary>
	public void StartOnceFingerTip(Vector3 pPos)
	{
		StartFinger(pPos, 1);
	}

	private IEnumerator BlinkTips()
	{
		bool tVisible = true;
		while (true)
		{
			SetTipsVisible(tVisible);
			yield return new WaitForSeconds(blinkTime);
			tVisible = !tVisible;
		}
	}

	private void SetTipsVisible(bool pVisible)
	{
		if (tipObjs == null)
		{
			return;
		}
		foreach (GameObject tTip in tipObjs)
		{
			if (tTip != null)
			{
				tTip.SetActive(pVisible);
			}
		}
	}

	#endregion

	#region Finger

	private void StartFinger(Vector3 pPos, int pPasses)
	{
		StopFinger();
		if (fingerObj == null || !isActiveAndEnabled)
		{
			return;
		}
		mFingerStart = pPos;
		mFingerPasses = pPasses;
		StartCoroutine(cFingerRoutine);
	}

	private IEnumerator FingerTip()
	{
		fingerObj.SetActive(true);
		for (int i = 0; i < mFingerPasses; i++)
		{
			fingerObj.transform.position = mFingerStart;
			if (fingerTarget != null)
			{
				iTween.MoveTo(fingerObj, iTween.Hash("position", fingerTarget.position, "time", fingerMoveTime, "easetype", iTween.EaseType.linear));
			}
			yield return new WaitForSeconds(fingerPassTime);
		}
		fingerObj.SetActive(false);
	}

	private void StopFinger()
	{
		StopCoroutine(cFingerRoutine);
		if (fingerObj == null)
		{
			return;
		}
		foreach (iTween tMove in fingerObj.GetComponents<iTween>())
		{
			Destroy(tMove);
		}
		fingerObj.SetActive(false);
	}

	#endregion

	private void OnDisable()
	{
		SetTipsVisible(false);
		if (fingerObj != null)
		{
			fingerObj.SetActive(false);
		}
	}
}
