/// <summary>
/// Runs a two-button tip dialog. Start caches the main controller and game data, hooks press events
/// and mutes every UIPlaySound under the parent when music is off. OK, cancel and the public back
/// event each ask the main controller's ShowOrHideTip coroutine to hide the dialog, passing true
/// only for OK. The mIsWork latch is never cleared here, so only the first of these three actions
/// takes effect.
/// </summary>
public class GameDialogController : UnityEngine.MonoBehaviour
{
	private GameMainController mMainController;
	public UnityEngine.GameObject buttonOkObj;
	public UnityEngine.GameObject buttonCancleObj;
	public UISprite targetPuppySprite;
	public UILabel targetTipLabel;
	private GameData mData;
	private bool mIsWork = false;

	private void Start()
	{
		if (GameMainController.SharedController != null)
		{
			mMainController = GameMainController.SharedController;
		}
		// onPress fires on both press and release; the handlers act only on release, when pIsDown
		// is false.
		UIEventListener.Get(buttonOkObj).onPress = OnOkButtonClick;
		UIEventListener.Get(buttonCancleObj).onPress = OnCloseButtonClick;

		this.mData = GameData.SharedData;

		// The parent is searched, not this object, so sibling widgets of the dialog are muted too.
		if (!this.mMainController.MusicIsOn)
		{
			UnityEngine.GameObject parentObj = this.transform.parent.gameObject;
			UIPlaySound[] sounds = parentObj.GetComponentsInChildren<UIPlaySound>();
           
			for (int i = 0; i < sounds.Length; i++)
			{
				sounds[i].enabled = false;
			}

		}
	}

	private void OnOkButtonClick(UnityEngine.GameObject pObj, bool pIsDown)
	{
		if (!pIsDown)
		{
			// Set before the coroutine starts, so a second tap during the hide animation is
			// ignored.
			if (mIsWork) return;
			mIsWork = true;
			StartCoroutine(this.mMainController.ShowOrHideTip(false, true, this.gameObject));
		}
	}

	private void OnCloseButtonClick(UnityEngine.GameObject pObj, bool pIsDown)
	{
		if (!pIsDown)
		{
			if (mIsWork) return;
			mIsWork = true;
			StartCoroutine(this.mMainController.ShowOrHideTip(false, false, this.gameObject));
		}
	}

	public void ProgressBackEvent()
	{
		// Back acts like cancel and shares the same latch.
		if (mIsWork) return;
		mIsWork = true;
		StartCoroutine(this.mMainController.ShowOrHideTip(false, false, this.gameObject));
	}


	public void SetTargetData(string plabelText)
	{
		// CurSelectPuppy is used as an index into SelectPuppyButtonNames to pick the sprite.
		this.targetPuppySprite.spriteName = this.mData.SelectPuppyButtonNames[this.mData.CurSelectPuppy];
		this.targetTipLabel.text = plabelText;
	}

}
