/*
 * Handles one clickable character in the try-on grid. Start loads its icon from Resources by index
 * and names the item after that icon. It then works out whether the item is unlocked and shows a
 * get-free or lock badge. A click on a locked item plays a rewarded video when one is ready, or
 * opens the mini store otherwise. A click on an unlocked item raises the selection callbacks. The
 * lock check reruns whenever the shared RefreshRvEvent fires; the handler is subscribed in Start
 * and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// try on 界面服饰选择界面
/// </summary>
public class SelectCharacterItemButton : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Event name under which impression counts are reported through ActivitiesNumberCount.
    /// </summary>
    private const string rvFlurryEvent = "Rewarded_Videos";

    /// <summary>
    /// 服饰选择Action
    /// </summary>
    public Action<int> selectCharacterEvent;

    /// <summary>
    /// Item点击Event
    /// </summary>
    public UnityEvent targetEvents;

    /// <summary>
    /// Item选中效果
    /// </summary>
    public GameObject selectEffectObj;

    /// <summary>
    /// 改变图片Changed Images
    /// </summary>
    public Image changeImage;

    //=================================================================================

    /// <summary>
    /// 当前CharacterIndex
    /// </summary>
    [SerializeField]
    private int targetCharacterIndex = -1;

    /// <summary>
    /// 改变服饰的名称，以便存储
    /// </summary>
    private string selfName = "itemName";

    /// <summary>
    /// item是否永久解锁
    /// </summary>
    [SerializeField]
    private bool isNeverLocked = false;

    /// <summary>
    /// 是否已解锁
    /// </summary>
    public bool isUnLocked = false;

    /// <summary>
    /// Ad readiness cached at the last InitLockStatus. Clicks decide between video and store from
    /// this value, not from a fresh query.
    /// </summary>
    private bool isRvReady = false;

    public GameObject getfreeUI;
    public GameObject lockUI;
    public GameObject getFreeParticleEffect;

    //================StartFunction================================================
    void Start()
    {
        // Must run before InitLockStatus, because it sets selfName, which the lock lookup uses.
        InitItemData();

        InitLockStatus();    //根据名称是否含有判断当前item是否解锁

        TallenorAdRewardController.SharedController.RefreshRvEvent += this.InitLockStatus;
    }

    void OnDestroy()
    {
        TallenorAdRewardController.SharedController.RefreshRvEvent -= this.InitLockStatus;
    }
    //==================初始化服饰的图片==========================================
    void InitItemData()
    {
        if (changeImage == null)
        {
            changeImage = GetComponent<Image>();
        }
        // A negative serialized index falls back to the parent's sibling index. With the default
        // -1, an item whose parent is the third sibling (index 2) uses allCharacterIcons[2] for
        // its sprite and selfName.
        string pPath = "_CharactersIcons/";

        //judge if easily targetindex
        targetCharacterIndex = targetCharacterIndex < 0 ? transform.parent.GetSiblingIndex() : targetCharacterIndex;

        if (changeImage != null)
        {
            changeImage.sprite = Resources.Load(pPath + CharactersCanvas.allCharacterIcons[targetCharacterIndex], typeof(Sprite)) as Sprite;
            changeImage.SetNativeSize();
        }
        selfName = CharactersCanvas.allCharacterIcons[targetCharacterIndex];
    }

    public void InitLockStatus()
    {
        // The item counts as unlocked if any of these holds: isNeverLocked is set, its name is
        // absent from lockedCharacters, a reward video was already earned for it, or the
        // SceneLimitation_Food_Dresses product was obtained.
        bool isCommonInList = !CharactersCanvas.lockedCharacters.Contains(selfName);

        bool isNeverLockChecker = isNeverLocked || isCommonInList;

        isUnLocked = isNeverLockChecker ? true : (GameData.SharedData.HasRvRewardItem(selfName) || GameData.SharedData.IsTargetProductContentsObtained(GameStoreProductId.SceneLimitation_Food_Dresses));

        if (!isUnLocked)
        {
            isRvReady = TallenorAdRewardController.SharedController.IsRvAdsReady();

            // An impression is counted on every evaluation while locked, including each
            // RefreshRvEvent.
            string pImpressionKey = isRvReady ? "Video_Item_Available_Impression" : "Video_Item_Not_Available_Impression";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(pImpressionKey, selfName);

            TallenorAdRewardController.SharedController.ActivitiesNumberCount(rvFlurryEvent, parameters);

            // When locked, exactly one badge shows: get-free when an ad is ready, the lock
            // otherwise.
            getfreeUI.SetActive(isRvReady);
            lockUI.SetActive(!isRvReady);
        }
        else
        {
            getfreeUI.SetActive(false);
            lockUI.SetActive(false);
        }
    }

    /// <summary>
    /// These flags stop a second video or store coroutine from starting while one is running.
    /// </summary>
    private bool requestingRv = false;
    private bool requestingStore = false;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isUnLocked)
        {
            string pClickEventName = isRvReady ? "Video_Item_Available_Clicked" : "Video_Item_Not_Available_Clicked";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // The click report always uses the key PaintGame with the item name; only the event
            // name depends on readiness.
            parameters.Add("PaintGame", selfName);

            TallenorAdRewardController.SharedController.ActivitiesNumberCount(pClickEventName, parameters);

            if (isRvReady)
            {
                if (!requestingRv)
                {
                   StartCoroutine(ResultRvEvent());
                }
            }
            else
            {
                // Outside the paint game scene there is no store manager, so the click does
                // nothing.
                if (GamePaintGameSceneManager.SharedController == null) return;

                if (!requestingStore)
                {
                    StartCoroutine(ProcessStoreEvent());

                    GameMainController.ActivitiesNumberCount("Got_to_Store", "Source", GameData.SharedData.mSceneName[GameSceneId.PaintGame] + "_" + selfName);
                }
            }
        }
        else
        {
            // The UnityEvent fires first, then the index callback, if one is attached.
            targetEvents.Invoke();

            if (selectCharacterEvent != null)
            {
                selectCharacterEvent(targetCharacterIndex);
            }
        }
    }

    private IEnumerator ResultRvEvent()
    {
        requestingRv = true;

        GameManager pManager = GameObject.FindObjectOfType<GameManager>();
        if (pManager != null)
        {
            // The shield is scaled up to block UI input while the video plays, and scaled back to
            // zero afterwards.
            pManager.uguiShieldTrans.localScale = Vector3.one;
        }

        // Waits for the video coroutine to finish. The callback receives whether the reward was
        // earned, and only a true result unlocks the item.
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
                        // The effect is parented to the item and placed one unit along negative z
                        // in local space.
                        effectObj.transform.localPosition = Vector3.back * 1;
                        effectObj.transform.localRotation = Quaternion.identity;
                        effectObj.transform.localScale = Vector3.one;
                    }

                    // Plays the first ParticleSystem found under this item, and its AudioSource
                    // only if music is on.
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

                isUnLocked = true;

                // Recording the reward makes later InitLockStatus calls find HasRvRewardItem true,
                // so the unlock persists.
                GameData.SharedData.AddRvRewardItem(selfName);
            }
        }));

        if (pManager != null)
        {
            pManager.uguiShieldTrans.localScale = Vector3.zero;
        }

        requestingRv = false;

        // Lets every subscribed item recheck its lock state and ad readiness, which also clears
        // this item's badges.
        if (TallenorAdRewardController.SharedController.RefreshRvEvent != null)
        {
            TallenorAdRewardController.SharedController.RefreshRvEvent();
        }
    }

    private IEnumerator ProcessStoreEvent()
    {
        requestingStore = true;

        GameManager pManager = GameObject.FindObjectOfType<GameManager>();
        if (pManager != null)
        {
            pManager.uguiShieldTrans.localScale = Vector3.one;
        }

        yield return StartCoroutine(GamePaintGameSceneManager.SharedController.UpdateProductInfosAndShowMiniStore(GameStoreProductId.SceneLimitation_Food_Dresses));

        // After the store coroutine returns, polls once per frame until the main screen mask's
        // collider is disabled, and only then removes the shield.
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

    /// <summary>
    /// Tracks the selected state together with selectEffectObj.
    /// </summary>
    public bool IsSelect { get; set; }
    /// <summary>
    /// 启用图片选中状态Enable sprite selected state
    /// </summary>
    public void EnableSelection()
    {
        IsSelect = true;
        selectEffectObj.SetActive(true);
    }
    /// <summary>
    /// 关掉图片选中效果 Close image selection
    /// </summary>
    public void DisableSelection()
    {
        IsSelect = false;
        selectEffectObj.SetActive(false);
    }
}
