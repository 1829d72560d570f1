/*
 * Shows a reward popup that flies from where it starts to the screen centre while growing from 0.1
 * to full scale, with two background layers spinning in opposite directions each frame. Init picks
 * the mode from the current scene. Feed shows the food icon, starts at the gift button and runs a
 * finger-tip hint before dismissing itself after about 5.5 seconds; other scenes show the gift
 * icon over a gray overlay and dismiss after 10 seconds. Clicking any child sprite button
 * dismisses it early. Dismissal flies it toward the transform set through UiCategoryButtonTrans,
 * then sets the hidden flag that DelayDestory waits on before destroying the object.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.GlobalCommon;

public class GameGiftEffect : MonoBehaviour
{
    public AudioClip addFoodAudio;
    public GameObject mStrengthStarEffectPerfab;
    public Transform giftIconTrans;
    public Transform foodIconTrans;
    public UILabel label;
    public Transform background1Trans;
    public Transform background2Trans;
    public GameObject mFingerTips;
    /// <summary>
    /// Set only at the end of StartGiftDisappear; DelayDestory polls it through IsGiftEffectHide.
    /// </summary>
    private bool mIsGiftEffectHide;
    public bool IsGiftEffectHide
    {
        get { return mIsGiftEffectHide; }
    }
    /// <summary>
    /// Read once when the component is created; Init compares its CurSceneId to choose the Bathroom
    /// or Feed layout.
    /// </summary>
    private GameMainController mMainController = GameMainController.SharedController;

    public bool playAudioEffect = true;
    public GameObject grayTexture;
    private Transform mUiCategoryButtonTrans;
    private bool isFeed;
    public Transform UiCategoryButtonTrans
    {
        set { mUiCategoryButtonTrans = value; }
    }

    /// <summary>
    /// Degrees per second: background1 turns +30 and background2 turns -30 around the forward axis
    /// each second.
    /// </summary>
    private float speed = 30;
	// Use this for initialization
	void Start ()
    {
        Init();
	}
	
	// Update is called once per frame
	void Update ()
    {
        background1Trans.Rotate(Vector3.forward, speed * Time.deltaTime);
        background2Trans.Rotate(Vector3.forward, -speed * Time.deltaTime);
	}

    private void Init()
    {
        // Bathroom reparents under the object named "Center". Feed moves to the gift button's x
        // and y with z set to 0 and drops the label to local y 0. Other scenes keep the spawn
        // position.
        if (mMainController.CurSceneId == GameSceneId.Bathroom)
        {
            transform.parent = GameObject.Find("Center").transform;
        }
        else if (GameMainController.SharedController.CurSceneId == GameSceneId.Feed)
        {
            isFeed = true;
            transform.position = new Vector3(GameObject.Find("UI - Sprite Button - Gift").transform.position.x, GameObject.Find("UI - Sprite Button - Gift").transform.position.y, 0);
            label.transform.localPosition = new Vector3(label.transform.localPosition.x, 0, label.transform.localPosition.z);
        }
        
        GameUISpriteIDButton[] buttons = GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton button in buttons)
        {
            button.onWidgetClicked += OnSpriteButtonClicked;
            button.onWidgetPressed += OnSpriteButtonPressed;

            UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
            if (buttonSound != null)
            {
                buttonSound.enabled = GameMainController.SharedController.MusicIsOn;
            }
        }

        // The screen centre is mapped to world space through the camera that renders this layer,
        // and z is forced to 0. Position and scale (0.1 to 1) tween together over one second.
        Vector3 screenPos = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
        Vector3 giftPosition = cam.ScreenToWorldPoint(screenPos);
        iTween.MoveTo(gameObject, new Vector3(giftPosition.x, giftPosition.y, 0), 1);
        transform.localScale = Vector3.one * 0.1f;
        iTween.ScaleTo(gameObject, Vector3.one, 1);

        if (isFeed)
        {
            grayTexture.SetActive(false);
            // Started by name so that the click handler's StopCoroutine("StartFoodDisplay") can
            // cancel it; the autoDestory timer is started from an IEnumerator and keeps running.
            StartCoroutine("StartFoodDisplay");
            giftIconTrans.gameObject.SetActive(false);
            foodIconTrans.gameObject.SetActive(true);
        }
        else
        {
            grayTexture.SetActive(true);
            giftIconTrans.gameObject.SetActive(true);
            foodIconTrans.gameObject.SetActive(false);
            StartCoroutine(autoDestory());
        }
        
    }

    private void OnSpriteButtonClicked(global::TallenorCommon.GlobalCommon.TallenorUIWidget<global::TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pButton)
    {
        // In Feed mode a click removes the hint and stops the food timer before dismissing.
        if (isFeed)
        {
            if (mFingerTips != null)
            {
                Destroy(mFingerTips);
            }
            StopCoroutine("StartFoodDisplay");
        }
        
        StartCoroutine(StartGiftDisappear());
    }

    private void OnSpriteButtonPressed(global::TallenorCommon.GlobalCommon.TallenorUIWidget<global::TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        pButton.Pressed = pIsDown;
    }

    public IEnumerator StartGiftDisappear()
    {
        // Acts as a once-only guard: the first call hides background1 before yielding, so later
        // calls from the timers or another click do nothing. With no category button set, the
        // popup hides at once without flying.
        if (background1Trans.gameObject.activeSelf)
        {
            background1Trans.gameObject.SetActive(false);
            background2Trans.gameObject.SetActive(false);
            grayTexture.SetActive(false);
            if (mUiCategoryButtonTrans != null)
            {
                Vector3 targetPos = mUiCategoryButtonTrans.position;
                iTween.MoveTo(this.gameObject, iTween.Hash("position", targetPos, "time", 1f, "easetype", iTween.EaseType.easeOutCubic));
                iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one * 0.1f, "time", 1f, "easetype", iTween.EaseType.easeOutCubic));

                yield return new WaitForSeconds(1);
                if (isFeed)
                {
                    GameObject addStrengthStar = Instantiate(mStrengthStarEffectPerfab) as GameObject;
                    addStrengthStar.transform.parent = mUiCategoryButtonTrans;
                    addStrengthStar.transform.localPosition = new Vector3(-100, 0, 0);
                    addStrengthStar.transform.localScale = Vector3.one;

                    // The label text has 'X' characters trimmed from both ends and is parsed as
                    // the star count, so "X3" gives 3; any other leftover characters make
                    // int.Parse throw.
                    addStrengthStar.GetComponent<GameStrengthStarEffect>().init(int.Parse(label.text.Trim(new char[] { 'X' })));
                    NGUITools.PlaySound(addFoodAudio);
                }
            }
            mIsGiftEffectHide = true;
            gameObject.SetActive(false);
        }
    }

    IEnumerator autoDestory()
    {
        yield return new WaitForSeconds(10);
        StartCoroutine(StartGiftDisappear());
    }

    IEnumerator StartFoodDisplay()
    {
        // The hint appears after 0.5 s and records the "isFingerTip" preference; after 5 s more it
        // is destroyed and the popup dismisses.
        yield return new WaitForSeconds(0.5f);
        if (mFingerTips != null)
        {
            mFingerTips.SetActive(true);
            PlayerPrefs.SetInt("isFingerTip", 1);
        }
        yield return new WaitForSeconds(5);
        if (mFingerTips != null )
        {
            Destroy(mFingerTips);
        }
        StartCoroutine(StartGiftDisappear());
    }

    public IEnumerator DelayDestory()
    {
        // Checks once per frame end and destroys the object only after StartGiftDisappear has set
        // the hidden flag.
        while (!IsGiftEffectHide)
        {
            yield return new WaitForEndOfFrame();
        }

        Destroy(this.gameObject);
    }
}
