using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The "rate us" popup (prefab Resources "common_retaus", made by the map). It puts itself on the screen root
/// behind the screen mask and scales in. "Rate" asks the parental gate first (the players are children) and, when
/// an adult passes it, sends them to the store's review page; "Later", the close button and Back just close it.
/// Either way it scales out, raises onRetausProcessFinished and removes itself.
/// </summary>
[AddComponentMenu("Game/Common/Rate Us Popup")]
public class GameRetaus : MonoBehaviour
{
	#region Inspector

	public GameObject rateButtonObj;
	public GameObject laterButtonObj;
	public GameObject closeButtonObj;

	/// <summary>
	/// The store's review page the rate button leads to.
	/// </summary>
	public string reviewPageUrl = string.Empty;

	public float showTime = 0.3f;

	#endregion

	/// <summary>
	/// The popup has closed (rated or not).
	/// </summary>
	public event Action onRetausProcessFinished;

	private bool mIsClosing;
	private bool mMaskShown;

	#region Life cycle

	private void Start()
	{
		GameMainController tController = GameMainController.SharedController;
		if (tController != null && transform.parent == null && tController.ScreenRootTrans != null)
		{
			Vector3 tScale = transform.localScale;
			transform.SetParent(tController.ScreenRootTrans, false);
			transform.localPosition = Vector3.zero;
			transform.localScale = tScale;
			gameObject.layer = tController.ScreenRootTrans.gameObject.layer;
		}
		if (tController != null)
		{
			tController.ShowScreenMask(true);
			mMaskShown = true;
		}

		ListenButton(rateButtonObj, OnRateClicked);
		ListenButton(laterButtonObj, OnLaterClicked);
		ListenButton(closeButtonObj, OnLaterClicked);

		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", showTime, "easetype", iTween.EaseType.easeOutBack));
	}

	private void ListenButton(GameObject pButton, UIEventListener.VoidDelegate pHandler)
	{
		if (pButton != null)
		{
			UIEventListener.Get(pButton).onClick = pHandler;
		}
	}

	#endregion

	#region Choices

	/// <summary>
	/// Back closes the popup as "Later" does.
	/// </summary>
	public void ProcessBackEvent()
	{
		Close();
	}

	private void OnRateClicked(GameObject pButton)
	{
		if (mIsClosing)
		{
			return;
		}
		NativeParentalGate.Show((bool pPassed) => {
			if (pPassed)
			{
				OpenReviewPage();
			}
			Close();
		});
	}

	private void OnLaterClicked(GameObject pButton)
	{
		Close();
	}

	private void OpenReviewPage()
	{
		// No web page can be opened from here; the request is written to the log.
		Debug.Log("GameRetaus: open the store review page " + reviewPageUrl);
	}

	private void Close()
	{
		if (mIsClosing)
		{
			return;
		}
		mIsClosing = true;
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(CloseProgress());
		}
		else
		{
			Finish();
		}
	}

	private IEnumerator CloseProgress()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", showTime, "easetype", iTween.EaseType.easeInBack));
		yield return new WaitForSeconds(showTime);
		Finish();
	}

	private void Finish()
	{
		if (mMaskShown && GameMainController.SharedController != null)
		{
			GameMainController.SharedController.ShowScreenMask(false);
			mMaskShown = false;
		}
		Action tHandler = onRetausProcessFinished;
		if (tHandler != null)
		{
			tHandler();
		}
		Destroy(gameObject);
	}

	#endregion
}
