/*
 * Runs the paint mini-game as one scene in the game's scene-switching framework, so the base class
 * drives setup, play and cleanup through these overrides. Init keeps only the first instance as
 * the shared controller and loads the "PaintGame" level, and CleanContent later loads "Empty".
 * During play, a coroutine reports an entry event and a one-time completion event after 60
 * seconds. The GameManager's home button and the back key both switch to the map and end play.
 * While a screenshot capture exists, it takes the back key, and a second capture cannot start.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GamePaintGameSceneManager : GameSceneManagerBase
{

    private enum PlayStatus
    {
        None,
        Play,
        PlayingAni,
        Idle
    }

    private PlayStatus mPlayStatus;
    private int timeCount;
    private bool sceneIsEnd;
    private bool mScreenshotIsProcessing;
    private GameScreenshotCapture mGameScreenshotCapture;

    Vector3 recordCamPos = Vector3.zero;
    public GamePaintGameSceneManager()
    {

    }
    /// <summary>
    /// Holds the first instance that reaches Init; the SharedController property returns it.
    /// </summary>
    private static GamePaintGameSceneManager sceneShareController = null;
    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();
        mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content;
    }

    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();

    }
 
    protected override void Init()
    {
        base.Init();

        // A later instance destroys itself here, before LoadLevel, so the paint level is not
        // loaded again.
        if (sceneShareController != null)
        {
            GameObject.Destroy(this);
            return;
        }
        sceneShareController = this;

        Application.LoadLevel("PaintGame");
    }
    public static GamePaintGameSceneManager SharedController
    {
        get
        {
            return sceneShareController;
        }
    }
    protected override void Clean()
    {
        base.Clean();
    }

    protected override void InitContent()
    {
        base.InitContent();
        // Saves the main camera's position so CleanContent can restore it, then moves the camera
        // to (0, 0, -100).
        recordCamPos = Camera.main.transform.localPosition;
        Camera.main.transform.localPosition= Vector3.back*100;
    }

    protected override void CleanContent()
    {
        // The camera is restored before the base cleanup and before the "Empty" level replaces the
        // paint scene.
        Camera.main.transform.localPosition = recordCamPos;
        base.CleanContent();
        Application.LoadLevel("Empty");
    }

    protected override void InitUI()
    {
        base.InitUI();

        GameUISpriteIDButton[] uiSpriteBtns = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton tmpSpriteBtn in uiSpriteBtns)
        {
            // CleanUI removes these same two handlers from the same child buttons.
            tmpSpriteBtn.onWidgetClicked += OnSpriteButtonClicked;
            tmpSpriteBtn.onWidgetPressed += OnSpriteButtonPressed;
        }
    }

    protected override void CleanUI()
    {
        if (mUiRootTrans != null)
        {
            GameUISpriteIDButton[] uiSpriteBtns = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
            foreach (GameUISpriteIDButton tmpSpriteBtn in uiSpriteBtns)
            {
                tmpSpriteBtn.onWidgetClicked -= OnSpriteButtonClicked;
                tmpSpriteBtn.onWidgetPressed -= OnSpriteButtonPressed;
            }
        }

        base.CleanUI();
    }
    #region Scene Play
    protected override void PlayStart()
    {
        base.PlayStart();
        mPlayStatus = PlayStatus.Play;
        
        // The GameManager is found by type at play start, and the home handler is added only if
        // one exists.
        GameManager gm = GameObject.FindObjectOfType(typeof(GameManager)) as GameManager;
        if (gm != null)
        {
            gm.buttonClickEvent += HomeButtonClick;
        }
        StartCoroutine(CountSceneTime());
    }

    private void HomeButtonClick()
    {
        GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
        PlayEnd();
    }

    protected override void PlayUpdate()
    {
        base.PlayUpdate();
    }

    protected override void PlayEnd()
    {
        // PlayEnd finds the GameManager again and removes the handler added in PlayStart, so a
        // later PlayStart does not add it twice.
        GameManager gm = GameObject.FindObjectOfType(typeof(GameManager)) as GameManager;
        if (gm != null)
        {
            gm.buttonClickEvent -= HomeButtonClick;
            gm.CleanGameManager();
        }
        mPlayStatus = PlayStatus.None;
        // Setting this stops the timing loop in CountSceneTime at its next one-second tick.
        sceneIsEnd = true;
        base.PlayEnd();
    }
    #endregion
    #region tools

    private IEnumerator CountSceneTime()
    {
        // Both analytics events are held back until the scene transition has finished.
        while (!GameMainController.SharedController.SceneSwitchTransitionFinished)
        {
            yield return new WaitForEndOfFrame();
        }
        // The previous scene picks the event name: "Map_Paint_Entry" after the map,
        // "Scene_Paint_Entry" after any other scene.
        string pEventName = (GameMainController.SharedController.PreSceneID == GameSceneId.Map) ? "Map_Paint_Entry" : "Scene_Paint_Entry";
        TallenorAdRewardController.SharedController.ActivitiesNumberCountNotWithPara(pEventName);
        // Cleared here because an earlier PlayEnd may have left it true.
        sceneIsEnd = false;
        while (!sceneIsEnd)
        {
            yield return new WaitForSeconds(1f);
            timeCount++;
            // timeCount is never reset, so this fires once, on the 60th one-second tick; ticks 61
            // and later do not match.
            if (timeCount == 60)
            {
                Dictionary<string, object> pCompletedEvent = new Dictionary<string, object>();
                pCompletedEvent.Add("Completed", "Completed");
                TallenorAdRewardController.SharedController.ActivitiesNumberCount("PaintGame_Completed", pCompletedEvent);
            }
        }
    }
    #endregion

    #region BackEvent
    public override bool ProcessBackEvent()
    {
        if (base.ProcessBackEvent())
        {
            return true;
        }

        // An open screenshot capture takes the back event before the GameManager or the scene
        // switch can.
        if (mGameScreenshotCapture != null)
        {
            mGameScreenshotCapture.ProcessBackEvent();
            return true;
        }
        GameManager gm = GameObject.FindObjectOfType(typeof(GameManager)) as GameManager;
		// Reached only while no photo is being taken; if the game manager consumes it, the scene
		// stays open.
		if(gm != null && gm.ProcessBackEvent())
		{
			return true;
		}

        // Back to the map when nothing above used the back event; true is returned so the event is
        // treated as handled.
        GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
        PlayEnd();
        return true;
    }
    #endregion



    #region Procuder_MyBaby

    public void ProcessScreenShortCapture(Camera pTargetCame)
    {
        // Only one capture may be open at a time.
        if (mGameScreenshotCapture != null)
        {
            return;
        }
        GameObject tmpGameScreenshotCapture = UnityEngine.Object.Instantiate(Resources.Load("common_screenshot_capture")) as GameObject;
        // If the loaded resource is not a GameObject, no capture starts and the processing flag
        // stays as it was.
        if (tmpGameScreenshotCapture != null)
        {
            mGameScreenshotCapture = tmpGameScreenshotCapture.GetComponent<GameScreenshotCapture>();
            mGameScreenshotCapture.SetTargetCamera(pTargetCame);
            mGameScreenshotCapture.onScreenshotProcessFinished += OnScreenshotProcessFinished;
            mScreenshotIsProcessing = true;
        }
    }


    void OnScreenshotProcessFinished(bool bSaveNewPhoto)
    {
        // Dropping the reference lets a new capture start and sends back events to the GameManager
        // again.
        mGameScreenshotCapture = null;
        mGameMainController.RequestCleanAssets();

        mScreenshotIsProcessing = false;
    }
    #endregion

}
