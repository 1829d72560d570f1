/*
 * Handles one paint tool entry, such as a brush, can, roller, pencil, stamp or watercolor,
 * together with its color. Awake finds the badge children by name and subscribes to
 * RefreshRvEvent. Start tints the color parts, places the badges for the tool type and evaluates
 * the lock. Locking works like the character items: a reward video or the
 * SceneLimitation_Food_Dresses product unlocks the tool. A locked click goes to video or store; an
 * unlocked click is passed to GameManager.uiEvents.ToolContentClickEvent. An object named
 * EraserTool skips the badge lookup, the lock evaluation and the subscription, so it keeps
 * whatever mIsUnlocked it was given.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
public class ToolContent : MonoBehaviour
{
    //原色
    public Color value;

    /// <summary>
    /// Sticky: once true, initLockState never sets it back to false.
    /// </summary>
    public bool mIsUnlocked;

    public bool isNeverLock;

    /// <summary>
    /// Readiness cached at the last initLockState and used by OnItemClick.
    /// </summary>
    public bool mIsRvReady;

    private const string rvFlurryEvent = "Rewarded_Videos";
    private const string rvFlurryAvailKey = "Video_Available_Impression";
    private const string rvFlurryClickKye = "Video_Clicked";

    /// <summary>
    /// Assigned only when initLockState finds the tool unlocked.
    /// </summary>
    public GameManager gameManage { get; set; }

    [HideInInspector]
    public GameObject getFreeImage;
    [HideInInspector]
    public GameObject selectImage;
    [HideInInspector]
    public GameObject LockImage;

    public GameObject getFreeParticleEffect;

    [HideInInspector]
    public Tool.ToolType targetToolType = Tool.ToolType.Other;

    public Image[] changeColorparts;
    public GameObject mainSprite;

    //返回Index
    public int Index;

    //=================AwakeFunction======================================================
    private void Awake()
    {
        // Runs in Awake so the badge references exist before Start positions and toggles them.
        InitImage(); //初始化UI

        if (this.gameObject.name != "EraserTool")
        {
            // Recorded so OnDestroy unsubscribes only the objects that subscribed.
            regestedRefreshRv = true;

            TallenorAdRewardController.SharedController.RefreshRvEvent += this.initLockState;
        }
    }

    private string selfname;

    //=================StartFunction======================================================
	// Use this for initialization
	void Start () {	    
        selfname = this.gameObject.name;

        if (changeColorparts != null)
        {
            foreach (var item in changeColorparts)
            {
                // Alpha is forced to 1, so the alpha of the inspector color never fades the tinted
                // parts.
                Color c = value;
                c.a = 1;
                item.color = c;
            }
        }

        SetImageUI();

        initLockState();
    }

    private void SetImageUI()
    {
        // By default the get-free badge sits at the origin at half scale and the lock at 0.6
        // scale. Most tool types then move both badges down, for example Pencil by 25 units. Stamp
        // and Other stay at zero.
        Vector3 getGreePos = Vector3.zero;
        Vector3 getGreeScale = Vector3.one * 0.5f;

        Vector3 lockPos = Vector3.zero;
        Vector3 lockScale = Vector3.one * 0.6f;

        switch (targetToolType)
        {
            case Tool.ToolType.Paint:                
                getGreePos = Vector3.down * 20;
                lockPos = Vector3.down * 20;
                break;
            case Tool.ToolType.PaintingCan:
                getGreePos = Vector3.down * 25;
                lockPos = Vector3.down * 25;
                break;
            case Tool.ToolType.PaintRoller:
                getGreePos = Vector3.down * 15;
                lockPos = Vector3.down * 15;
                break;
            case Tool.ToolType.Pencil:
                getGreePos = Vector3.down * 25;
                lockPos = Vector3.down * 25;
                break;
            case Tool.ToolType.Stamp:
                break;
            case Tool.ToolType.WaterColor:
                getGreePos = Vector3.down * 20;
                lockPos = Vector3.down * 20;
                break;
        }

        if (getFreeImage != null)
        {
            getFreeImage.transform.localPosition = getGreePos;
            getFreeImage.transform.localScale = getGreeScale;
        }

        if (LockImage != null)
        {
            LockImage.transform.localPosition = lockPos;
            LockImage.transform.localScale = lockScale;
        }
    }

    void OnDestroy()
    {
        if (regestedRefreshRv)
        {
            TallenorAdRewardController.SharedController.RefreshRvEvent -= this.initLockState;
        }
    }

    public void ReShowLockState()
    {
        initLockState();
    }

    //==================启用图片选中状态================================================================
    public void EnableSelection()
    {
        SetActive(selectImage, true);                       
    }

    //=================关掉图片选中效果=========================================================
    public void DisableSelection()
     {
        SetActive(selectImage, false);        
    }
    //=======================初始化图片==========================================================
    public void InitImage()
     {
        // The eraser has no badges. For other tools, F returns null for any missing child, and
        // SetActive ignores null, so missing children are tolerated.
        if (this.gameObject.name == "EraserTool")
         {
             return;
         }

        getFreeImage = F("freeget");//免费图片
        selectImage = F("select");          //选择时候出现的选中图片

        // Replaces any inspector value, with null when the child is absent.
        mainSprite = F("bady");


        LockImage = F("Lock");

         SetActive(selectImage, false);        
    }

    public void OnItemClick()
    {
        if (!mIsUnlocked)
        {
            // Reports use rvName, while ResultRvEvent stores the earned reward under selfName.
            string pClickEventName = mIsRvReady ? "Video_Item_Available_Clicked" : "Video_Item_Not_Available_Clicked";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("PaintGame", rvName);
            TallenorAdRewardController.SharedController.ActivitiesNumberCount(pClickEventName, parameters);

            if (mIsRvReady)
            {
                if (!requestingRv)
                {
                    StartCoroutine(ResultRvEvent());
                }
            }
            else
            {
                if (GamePaintGameSceneManager.SharedController == null) return;

                if (!requestingStore)
                {
                    StartCoroutine(ProcessStoreEvent());

                    GameMainController.ActivitiesNumberCount("Got_to_Store", "Source", GameData.SharedData.mSceneName[GameSceneId.PaintGame] + "_" + rvName);
                }
            }

            // Raised on every locked click, right after the chosen coroutine is started, so all
            // subscribers recheck readiness at once; ResultRvEvent raises it again when it
            // finishes.
            if (TallenorAdRewardController.SharedController.RefreshRvEvent != null)
            {
                TallenorAdRewardController.SharedController.RefreshRvEvent();
            }
        }
        else
        {
            // Unlocked tools are handed to the shared UI event hub for selection.
            GameManager.uiEvents.ToolContentClickEvent(this);
        }
    }


    public string rvName;
    public string selfName;

    private string pId;

    public void initLockState()
    {
        if (this.gameObject.name == "EraserTool")
        {
            return;
        }

        if (isNeverLock)
        {
            mIsUnlocked = true;
        }

        // If the tool is still locked, the flag is recomputed from the saved reward list and the
        // purchased product.
        mIsUnlocked = mIsUnlocked ? true : (GameData.SharedData.HasRvRewardItem(selfName) || GameData.SharedData.IsTargetProductContentsObtained(GameStoreProductId.SceneLimitation_Food_Dresses));

        if (!mIsUnlocked)
        {
            mIsRvReady = TallenorAdRewardController.SharedController.IsRvAdsReady();

            // An impression is counted each time a locked tool is evaluated.
            string pImpressionKey = mIsRvReady ? "Video_Item_Available_Impression" : "Video_Item_Not_Available_Impression";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(pImpressionKey, rvName);

            TallenorAdRewardController.SharedController.ActivitiesNumberCount(rvFlurryEvent, parameters);

            // When locked, exactly one badge shows: get-free when an ad is ready, the lock
            // otherwise.
            SetActive(getFreeImage, mIsRvReady);
            SetActive(LockImage, !mIsRvReady);
        }
        else
        {
            SetActive(LockImage, false);
            SetActive(getFreeImage, false);

            gameManage = GameObject.FindObjectOfType<GameManager>();

        }
    }
    private bool regestedRefreshRv = false;
    private bool requestingRv = false;

    private IEnumerator ResultRvEvent()
    {
        requestingRv = true;

        // The shield blocks UI input during the video and is scaled back to zero after it,
        // whatever the result.
        GameManager pManager = GameObject.FindObjectOfType<GameManager>();
        if (pManager != null)
        {
            pManager.uguiShieldTrans.localScale = Vector3.one;
        }

        // Only a true result unlocks the tool. The unlock is saved under selfName, spawns the
        // effect one unit along negative z, and plays the first child particle system, with its
        // sound if music is on.
        yield return StartCoroutine(TallenorAdRewardController.SharedController.PlayRewardVideo((pResult) =>
        {
            if (pResult)
            {
                if (getFreeParticleEffect != null)
                {
                    GameObject effectObj = GameObject.Instantiate(getFreeParticleEffect) as GameObject;
                    if (effectObj != null)
                    {
                        effectObj.transform.SetParent(this.transform);
                        effectObj.transform.localPosition = Vector3.back * 1;
                        effectObj.transform.localRotation = Quaternion.identity;
                        effectObj.transform.localScale = Vector3.one;
                    }

                    ParticleSystem pParticleSystem = this.gameObject.GetComponentInChildren<ParticleSystem>();
                    if (pParticleSystem != null)
                    {
                        if (GameMainController.SharedController.MusicIsOn && pParticleSystem.GetComponent<AudioSource>() != null)
                        {
                            pParticleSystem.GetComponent<AudioSource>().Play();
                        }
                        pParticleSystem.Play();
                    }
                }

                mIsUnlocked = true;

                GameData.SharedData.AddRvRewardItem(selfName);
            }
        }));

        if (pManager != null)
        {
            pManager.uguiShieldTrans.localScale = Vector3.zero;
        }

        requestingRv = false;

        // Makes every subscribed tool re-run initLockState, which clears this tool's badges now
        // that it is unlocked.
        if (TallenorAdRewardController.SharedController.RefreshRvEvent != null)
        {
            TallenorAdRewardController.SharedController.RefreshRvEvent();
        }
    }

    private bool requestingStore = false;

    private IEnumerator ProcessStoreEvent()
    {
        requestingStore = true;

        GameManager pManager = GameObject.FindObjectOfType<GameManager>();
        if (pManager != null)
        {
            pManager.uguiShieldTrans.localScale = Vector3.one;
        }

        yield return StartCoroutine(GamePaintGameSceneManager.SharedController.UpdateProductInfosAndShowMiniStore(GameStoreProductId.SceneLimitation_Food_Dresses));

        // Waits frame by frame until the main screen mask's collider is disabled before lifting
        // the shield.
        while (GameMainController.SharedController.MainScreenMask.ColliderEnabled)
        {
            yield return new WaitForEndOfFrame();
        }

        if (pManager != null)
        {
            pManager.uguiShieldTrans.localScale = Vector3.zero;
        }

        requestingStore = false;
    }

    public void RotationSelf(Vector3 rota)
    {
        // Sets the world rotation from Euler angles in degrees.
        this.transform.rotation = Quaternion.Euler(rota);

    }

    /// <summary>
    /// The position argument is not used; only the rotation is applied.
    /// </summary>
    public void RotationSelf(Vector3 rota, Vector2 pos)
    {
        RotationSelf(rota);
    }

    public GameObject F(string name)
    {
        // Uses Unity's implicit bool on Object, so both a null and a destroyed result give null.
        var trans = this.transform.FindChild(name);
        if (!trans)
        {
            return null;
        }

        return trans.gameObject;
    }

    public void SetActive(GameObject go, bool value = true)
    {
        // A null or destroyed object is ignored rather than throwing.
        if (!go)
        {
            return;
        }

        go.SetActive(value);
    }
}
