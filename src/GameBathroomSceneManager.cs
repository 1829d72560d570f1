/*
 * Runs a bathroom mini-game in which the player drags five tool items (brush, sponge, showers, the
 * Bathroom_Tower item and perfume) onto a puppy model to clean it. On scene start, CreatCharacter
 * hides the scene character and replaces it with a puppy instance. It gives the puppy's body a
 * mesh collider tagged as Body, stacks stain, water and original materials on it, and pins four
 * leaf anchors onto its bones. The drag callbacks map each UI item's position through the UI
 * camera to the screen and raycast from the main camera; body hits go to
 * GetBathToolHitDataMessage, which advances per-tool progress on throttled timers and fades the
 * stain and water alphas. Each finished tool passes through ResetButtons, which counts it, updates
 * the checklist and flies stars, and the fifth completion starts SwitchToEndFlowMode, which plays
 * fireworks, awards a gift and returns to the map. Touch input is honoured only while mPlayStatus
 * is Play; PlayStart sets it, and PlayEnd and the end flow clear it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.CommonClasses;
using TallenorCommon.SceneManagement;
using TallenorCommon.PreferenceManagement;
using TallenorCommon.GlobalCommon;
using TallenorCommon.DressOrganization;
using Random = UnityEngine.Random;

[AddComponentMenu("Game/Global/Scene Manager - Bathroom")]
public class GameBathroomSceneManager : GameStatusSceneManagerBase
{
	#region
    /// <summary>
    /// Number of finished tools, incremented once per tool in ResetButtons. A value of 5 starts the
    /// end flow; below 5, the prompt is re-enabled after releases and after the checklist closes.
    /// </summary>
    public int showerAllToolCompleteNum {get;set;}
    /// <summary>
    /// Completion flags, each set when its tool's ResetButtons coroutine is started. Besides gating
    /// tips, SpongeCompleteStatus unlocks shower progress and ShowersCompleteStatus unlocks towel
    /// progress, which fixes the order sponge, showers, towel.
    /// </summary>
    public bool SpongeCompleteStatus {get;set;}
    public bool PerfumeCompleteStatus {get;set;}
    public bool ShowersCompleteStatus {get;set;}
    public bool TowelCompleteStatus {get;set;}
    public bool BrushCompleteStatus {get;set;}
    /// <summary>
    /// Progress values grow by 0.1 per throttled step and are clamped to 0..1. Perfume, showers and
    /// towel finish when theirs reaches 1; the sponge finishes on bubble count rather than on its
    /// value.
    /// </summary>
    public float SpongeProgressValue {get;set;}
    public float PerfumeProgressValue {get;set;}
    public float ShowersProgressValue {get;set;}
    public float TowelProgressValue {get;set;}
    public float BrushProgressValue {get;set;}
    /// <summary>
    /// Leaves knocked off by the brush. The brush completes when this equals allLeafNumber, and
    /// each leaf counts once because LeafFallEffect disables its collider.
    /// </summary>
    public int leafMessionCompleteNum {get;set;}
    
    public GameObject mShakeWaterParticlePerfab;
    public GameObject mShampooParticlePerfab;
    public GameObject mGetGiftPrefab;
    
    /// <summary>
    /// Instantiated in CreatCharacter in place of the scene character.
    /// </summary>
    public GameObject mPuppyPrefab;
    #endregion

	#region
    /// <summary>
    /// Parent of the bubble objects, found by name in InitUI; every child starts shrunk to 0.01 and
    /// hidden.
    /// </summary>
    private GameObject BubbleParent;
    /// <summary>
    /// Looked up by name the first time the showers are dragged, then reused.
    /// </summary>
    private GameObject waterParticle;
    private GameObject mShakeWaterParticle;
    private GameObject mShampooParticle;
    /// <summary>
    /// Time.time deadline shared by all tools for throttling repeated sounds and particle bursts;
    /// for example, a brush stroke on the body at time 10 blocks the next brush sound until 10.456.
    /// </summary>
    private float mEffectDuration;
    /// <summary>
    /// Time.time deadline that throttles progress steps in GetBathToolHitDataMessage, so progress
    /// follows drag time rather than frame rate.
    /// </summary>
    private float mOperatDuration;
    private float mAnimationDuration;
    private PlayStatus mPlayStatus;
    /// <summary>
    /// Puppy instance that stands in for the hidden scene character; CleanContent restores the
    /// dress target and destroys it.
    /// </summary>
    private GameObject mTempPuppyRole;
    /// <summary>
    /// Body child of the puppy that carries the mesh collider and the three-material stack.
    /// </summary>
    private GameObject makeupTarget;
    /// <summary>
    /// Re-found on every drag as the camera tagged "UI_Root". PlayUpdate reuses it, and its shower
    /// branch runs only after a drag has set isShower.
    /// </summary>
    private Camera mUICamera;
    private GameObject mCheckListObj;
    private ParticleSystem mFinishedParitlce;
    private BathroomBubbleEmitController mEmitController;
    private GameBathroomTipController mTipController;
    /// <summary>
    /// Depth given to an item while it is dragged so it draws above the others; resumeUIDepths puts
    /// it back on release.
    /// </summary>
    private int targetUIDepths = 11;
    private int resumeUIDepths = 6;
    /// <summary>
    /// Matches the four leaf anchors pinned to the puppy in CreatCharacter.
    /// </summary>
    private int allLeafNumber = 4;
	#endregion
    
	#region
    /// <summary>
    /// Shown on the first drag movement and hidden on release. OnItemDragDorpRelease returns early
    /// while it is hidden, so release effects run only after an actual drag.
    /// </summary>
    public GameObject mUIToolShieldObj;
    public Material stainMaterialResName;
    public Material waterMaterialResName;
    
    /// <summary>
    /// Per-scene clones of the two material templates, so alpha changes do not touch the shared
    /// assets.
    /// </summary>
    private Material mStainMaterial;
    private Material mWaterMaterial;
    #endregion
    
	#region
    private GameUIBathroomCheckListData mBathroomCheckListData;
    /// <summary>
    /// Two particle pools used round-robin by PlayMessionCompleteParticleEffect: small ones for
    /// leaves, big ones for finished tools.
    /// </summary>
    private ParticleSystem[] mBigParticles;
    private int mBigIndex;
    private ParticleSystem[] mSmallParticles;
    private int mSmallIndex;
    /// <summary>
    /// Holds only children named "SamllBubble". OpenBubbleCount checks these, and the sponge and
    /// shower completions depend on it.
    /// </summary>
    private ArrayList mbubbles = new ArrayList();
    /// <summary>
    /// Set once all five tools are done; it blocks drag start and drag so the end flow is not
    /// disturbed.
    /// </summary>
    private bool isDisplayAni;
    /// <summary>
    /// Set while a shower drag's offset sphere-cast hits the body, so PlayUpdate keeps applying
    /// water each frame even when the pointer is held still.
    /// </summary>
    private bool isShower;
    #endregion
    
    #region
    public GameObject mFireWorkPrefab;
    #endregion
    
	#region
    /// <summary>
    /// Name of the animation this class last started. It is compared with the standby name to
    /// choose between start and end animations.
    /// </summary>
    private string mCurAnimName = string.Empty;
    private GameAnimPlayerController mCharacterAnimPlayerController;
    /// <summary>
    /// Chosen at drag start as 0 or 1 (the integer Random.Range excludes its maximum) to pick the
    /// first or second shower animation; -1 after release selects neither.
    /// </summary>
    private int playAnimIndex = -1;
    #endregion

	#region
	/// <summary>
	/// Star budgets per tool. GetStarCount subtracts each positive draw until the budget yields
	/// nothing more.
	/// </summary>
	public int BrushValue=16;
	public int PerfumeValue=16;
	public int ShowersValue=25;
	public int SpongValue=25;
	public int TowerVaule=18;

	#endregion
    
    #region
    protected override void Init()
    {
        // Caches the scene character transforms, dress controller and shared data that the puppy
        // setup and cleanup rely on.
        base.Init();
        mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
        mCharacterTrans = mGameMainController.SceneCharacterTrans;
        mDressController = TallenorDressController.SharedController;
        mData = GameData.SharedData;
    }
    
    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();
        // Adds tap and drag to the gestures the base class accepts; taps reach
        // ProcessSceneTapAfterBase.
        mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag;
    }
    
    protected override void Clean()
    {
        base.Clean();
    }
    
    protected override void InitContent()
    {
        base.InitContent();
        // Touch stays blocked until PlayStart switches the status to Play.
        mPlayStatus = PlayStatus.None;
    }
    
    /// <summary>
    /// Waits for the scene switch transition to finish before it looks up the bubble emitter, then
    /// reparents the emitter under the main camera's parent.
    /// </summary>
    private IEnumerator CreatePuppyProgress()
    {
        while (!mGameMainController.SceneSwitchTransitionFinished)
        {
            yield return new WaitForEndOfFrame();
        }
        mEmitController = FindObjectOfType<BathroomBubbleEmitController>();
        mEmitController.transform.parent = Camera.main.transform.parent;
    }

    protected override void CleanContent()
    {
        // Re-enables the collider that CreatCharacter disabled on the character's parent.
        mCharacterTrans.parent.GetComponent<CapsuleCollider>().enabled = true;
        
        if (mTempPuppyRole != null)
        {
            // Points the dress controller back at the original character before the puppy's dress
            // data is cleaned and the puppy is destroyed.
            mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);
            mDressController.CleanDressCharacter(mTempPuppyRole.transform);
            Destroy(mTempPuppyRole);
            mTempPuppyRole = null;
        }
        
        if (waterParticle != null)
        {
            Destroy(waterParticle);
            waterParticle = null;
        }
        
        if (mShakeWaterParticle != null)
        {
            Destroy(mShakeWaterParticle);
            mShakeWaterParticle = null;
        }
        
        if (mShampooParticle != null)
        {
            Destroy(mShampooParticle);
            mShampooParticle = null;
        }
        
        makeupTarget = null;
            
        // Destroys the emitter component, then finds the object that owns a
        // BathroomBubbleEmitController and destroys it too.
        Destroy(mEmitController);
        mEmitController = null;
        Destroy(FindObjectOfType<BathroomBubbleEmitController>().gameObject ); 
        mFireWorkPrefab = null;
        
        base.CleanContent();
    }
    
    protected override void InitUI()
    {
        base.InitUI();
        
        // Hooks click and press on every sprite ID button, and marks the bathroom scene button as
        // the selected one.
        GameUISpriteIDButton[] idButton = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton pButton in idButton)
        {
            pButton.onWidgetClicked += this.OnSpriteButtonClicked;
            pButton.onWidgetPressed += this.OnSpriteButtonPressed;
            
            if (pButton.buttonId == GameButtonId.Common_Scene_Bathroom)
            {
                mCurSelectSceneBtn = pButton.gameObject.GetComponent<GameUISlectSceneButton>();
                mCurSelectSceneBtn.Select = true;
            }
        }
        
        // Each drag item reports start, move and release to this class; pressing it also goes to
        // OnItemPressed for tips.
        GameUIDragDropItem[] dragItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
        foreach (GameUIDragDropItem dragItem in dragItems)
        {
            dragItem.onDragDorpItemStart += OnItemDragDorpStart;
            dragItem.onDragDorpItem += OnItemDragDorp;
            dragItem.onDragDorpItemRelease += OnItemDragDorpRelease;
            UIEventListener.Get(dragItem.gameObject).onPress = OnItemPressed;
        }
        
        // The shield starts hidden; OnItemDragDorp shows it and release hides it again.
        mUIToolShieldObj = GameObject.Find("Bath_Sprite_ToolShield");
        mUIToolShieldObj.SetActive(false);
        
        mBathroomCheckListData = mUiRootTrans.GetComponentInChildren<GameUIBathroomCheckListData>();
        mCheckListObj = GameObject.Find("BathroomUI - Sprite Button (Id) - Checklist");
        
        // Fills the particle pools from the children of two named holders.
        mBigParticles = GameObject.Find("BigCompleteParticles").GetComponentsInChildren<ParticleSystem>();
        mSmallParticles = GameObject.Find("SmallCompleteParticles").GetComponentsInChildren<ParticleSystem>();
        
        mTipController = mUiRootTrans.GetComponentInChildren<GameBathroomTipController>();
        
        BubbleParent = GameObject.Find("Bubbles");
        if (BubbleParent != null)
        {
            // Both branches shrink and hide the child; only children named "SamllBubble" are also
            // stored in mbubbles.
            foreach (Transform child in BubbleParent.transform)
            {
                if (child.name == "SamllBubble")
                {
                    mbubbles.Add(child);
                    child.transform.localScale = new Vector3(0.01f, 0.01f, 1);
                    child.gameObject.SetActive(false);
                }
                else
                {
                    child.transform.localScale = new Vector3(0.01f, 0.01f, 1);
                    child.gameObject.SetActive(false);
                }
            }
        }
        
		mUiPromptPanel = GameObject.FindWithTag("UIPanel_FeedPrompt");
    }
    
    protected override void CleanUI()
    {
        // Removes the same click, press and drag handlers that InitUI added.
        GameUISpriteIDButton[] idButton = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton pButton in idButton)
        {
            pButton.onWidgetClicked -= this.OnSpriteButtonClicked;
            pButton.onWidgetPressed -= this.OnSpriteButtonPressed;
        }
        
        GameUIDragDropItem[] dragItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
        foreach (GameUIDragDropItem dragItem in dragItems)
        {
            dragItem.onDragDorpItemStart -= OnItemDragDorpStart;
            dragItem.onDragDorpItem -= OnItemDragDorp;
            dragItem.onDragDorpItemRelease -= OnItemDragDorpRelease;
        }
        
        mUIToolShieldObj = null;
        mBathroomCheckListData = null;
        mCheckListObj = null;
        mFinishedParitlce = null;
        
        base.CleanUI();
    }
    
    protected override void ProcessWhenSceneInited()
    {
        base.ProcessWhenSceneInited();
        // Builds the puppy in a coroutine because it must wait for frames and for dress items to
        // load.
        StartCoroutine(CreatCharacter());
    }
    
    /// <summary>
    /// Puppy setup, in order: hide the character, dress the puppy, add its body collider and
    /// materials, pin the leaves, then start the idle animation. Steps after each yield depend on
    /// the ones before.
    /// </summary>
    private IEnumerator CreatCharacter()
    {
        // Disabled here and re-enabled in CleanContent.
        mCharacterTrans.parent.GetComponent<CapsuleCollider>().enabled = false;
        
        yield return new WaitForEndOfFrame();
        
        // Spawns at the character's pose under the same parent, then hides the character so only
        // the puppy shows.
        mTempPuppyRole = Instantiate(mPuppyPrefab, mCharacterTrans.position, mCharacterTrans.rotation) as GameObject;
        mTempPuppyRole.name = "puppy";
        mTempPuppyRole.transform.parent = mCharacterTrans.parent;
        mCharacterTrans.gameObject.SetActive(false);
        
        mTempPuppyRole.transform.localEulerAngles = new Vector3(0f, 0f,0f);
        
        // The wait keeps UpdateStyleItems from running before every queued style item has loaded.
        mDressController.SetDressCharacter(mTempPuppyRole.transform, mData.CharacterRootBoneName);
        while (!mDressController.AllWillAddedStyleItemsIsReady)
        {
            yield return new WaitForEndOfFrame();
        }
        mDressController.UpdateStyleItems(false, false, true);
        
        // Removes the Rigidbody from the parent shared by the character and the puppy.
        Destroy(mTempPuppyRole.transform.parent.GetComponent<Rigidbody>());
        
        Transform pTempTrans = mTempPuppyRole.transform.FindChild("character_body_001");
        // Turns the body child to a yaw of 30 degrees while keeping its x and z rotation.
        pTempTrans.localEulerAngles = new Vector3(mTempPuppyRole.transform.FindChild("character_body_001").localEulerAngles.x, 30, mTempPuppyRole.transform.FindChild("character_body_001").localEulerAngles.z);
        
        mFinishedParitlce = GameObject.Find("FinishedParticle").GetComponent<ParticleSystem>();
        
        // Every child whose name contains "body" gets a mesh collider built from its skinned mesh
        // and a Body tag; the last one stays as makeupTarget. The collider uses the stored mesh,
        // not the animated pose.
        foreach (Transform pTrans in mTempPuppyRole.transform)
        {
            if (pTrans.name.Contains("body"))
            { 
                makeupTarget = pTrans.gameObject;
                MeshCollider pTempMeshCollider = makeupTarget.AddComponent<MeshCollider>();
                SkinnedMeshRenderer pMeshRender = makeupTarget.GetComponent<SkinnedMeshRenderer>();
                pTempMeshCollider.sharedMesh = pMeshRender.sharedMesh;
                GameBathroomColliderData pData = makeupTarget.AddComponent<GameBathroomColliderData>();
                pData.selfBathroomColliderType = BathroomColliderType.Body;
            }
        }
        
        
        SkinnedMeshRenderer pBodyMeshRender = makeupTarget.GetComponent<SkinnedMeshRenderer>();
        Material pFirstMaterial = Instantiate(pBodyMeshRender.material);
        mWaterMaterial = Instantiate(waterMaterialResName);
        mStainMaterial = Instantiate(stainMaterialResName);
        // Builds a three-slot stack: index 0 is the stain clone, 1 the water clone, 2 a copy of
        // the original material. The renderer's materials array is read back, filled in and
        // assigned again so the slots take effect.
        pBodyMeshRender.materials = new Material[3];
        Material[] pTempMaterials = pBodyMeshRender.materials;
        pTempMaterials[2] = pFirstMaterial;
        pTempMaterials[1] = mWaterMaterial;
        pTempMaterials[0] = mStainMaterial;
        pBodyMeshRender.materials = pTempMaterials;
        
        // Water starts fully transparent. Showers raise its alpha by 0.1 per step and the towel
        // lowers it by 0.15.
        Color pColor = mWaterMaterial.color;
        pColor.a = 0;
        mWaterMaterial.color = pColor;
        pColor.a = 0;
        
        // Each leaf anchor is reparented to a named puppy bone at zero local position and
        // rotation, so the leaves follow the animated rig.
        pTempTrans = GameObject.Find("puppy Head").transform;
        Transform pLeafTrans = GameObject.Find("Leaf_Parent_Ribcage").transform;
        pLeafTrans.parent = pTempTrans;
        pLeafTrans.transform.localPosition = Vector3.zero;
        pLeafTrans.transform.localEulerAngles = Vector3.zero;
        
        pTempTrans = GameObject.Find("puppy R UpperArm").transform;
        pLeafTrans = GameObject.Find("Leaf_Parent_Pelvis").transform;
        pLeafTrans.parent = pTempTrans;
        pLeafTrans.transform.localPosition = Vector3.zero;
        pLeafTrans.transform.localEulerAngles = Vector3.zero;
        
        pTempTrans = GameObject.Find("puppy Neck1").transform;
        pLeafTrans = GameObject.Find("Leaf_Parent_Head").transform;
        pLeafTrans.parent = pTempTrans;
        pLeafTrans.transform.localPosition = Vector3.zero;
        pLeafTrans.transform.localEulerAngles = Vector3.zero;
        
        pTempTrans = GameObject.Find("bizi").transform;
        pLeafTrans = GameObject.Find("Leaf_Parent_Back").transform;
        pLeafTrans.parent = pTempTrans;
        pLeafTrans.transform.localPosition = Vector3.zero;
        pLeafTrans.transform.localEulerAngles = Vector3.zero;
        
        // After one more frame, the animation controller is added and the idle loop starts.
        // mCurAnimName is set to the standby name so the drag code treats the puppy as idle.
        yield return new WaitForEndOfFrame();
        mCharacterAnimPlayerController = mTempPuppyRole.gameObject.AddComponent<GameAnimPlayerController>();
        mCharacterAnimPlayerController.InitAnimationCompoment(mTempPuppyRole.transform);
        mCharacterAnimPlayerController.PlayCharacterAnimLoop(GameCharacterAnimType.Common_Idle);
        mCurAnimName = mData.mCharaterStandby.AnimName;
    }
    
    protected override void PlayStart()
    {
        base.PlayStart();
        // Turns on touch through AllowUITouch and starts waiting for the bubble emitter.
        mPlayStatus = PlayStatus.Play;
        StartCoroutine(CreatePuppyProgress());
    }
    
    protected override void PlayEnd()
    {
        mPlayStatus = PlayStatus.None;
        base.PlayEnd();
    }
    
    protected override void PlayUpdate()
    {
        // Runs each frame while a shower drag is on the body. It casts a 0.2 radius sphere from
        // the same item-local offset that OnItemDragDorp uses.
        if (isShower && mCurSelectItem.mItemId == GameItemId.Bathroom_Showers)
        {
            Vector3 pUIPosition = mCurSelectItem.transform.TransformPoint(new Vector3(-135f, -150, 0));
            Vector3 pScreenPosition = GetUIToScreenPos(mUICamera, pUIPosition);
            Ray pRay = mMainCamera.ScreenPointToRay(pScreenPosition);
            RaycastHit pHit;
            if (Physics.SphereCast(pRay, 0.2f, out pHit, Mathf.Infinity))
            {
                GameBathroomColliderData gameData = pHit.transform.GetComponent<GameBathroomColliderData>();
                if (gameData != null)
                {
                    if (gameData.selfBathroomColliderType == BathroomColliderType.Body)
                    {
                        // Restarts the shake-water particles at most once every 2.033 seconds.
                        if (mEffectDuration < Time.time)
                        {
                            mEffectDuration = Time.time + 2.033f;
                            mShakeWaterParticle.GetComponent<ParticleSystem>().Play();
                        }
                        GetBathToolHitDataMessage(mCurSelectItem, pHit.normal, pHit.point);
                    }
                    else
                    {
                        // Any hit that is not the body ends continuous showering until the next
                        // drag movement turns it back on.
                        isShower = false;
                    }
                }
                else
                {
                    isShower = false;
                }
            }
        }
        base.PlayUpdate();
    }
    
    public override bool ProcessBackEvent()
    {
        // Back is handled in priority order: the base class first, then closing an open checklist,
        // and only then leaving for the map.
        if (base.ProcessBackEvent())
        {
            return true;
        }
        if (mBathroomCheckListData.IsCheckListShow)
        {
            mBathroomCheckListData.ShowOrHideCureList(false);
            return true;
        }
        
        GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
        PlayEnd();
        
        return true;
    }
    #endregion
    
    #region
    protected void OnItemDragDorpStart(GameUIDragDropItem pItem)
    {
        // Stored before the touch checks, so PlayUpdate and ResetButtons see the held item even
        // when the drag is refused.
        mCurSelectItem = pItem;
        
        if (!AllowUITouch)
        {
            return;
        }
        
        if (isDisplayAni)
        {
            return;
        }
        
        
        StartCoroutine(HidePrompt());
        AllowShowPrompt = false;
        // Picks one of two shower animations for the whole drag; see playAnimIndex.
        playAnimIndex = Random.Range(0, 2);
        
        switch (pItem.mItemId)
        {
        case GameItemId.Bathroom_Brush:
            break;
        case GameItemId.Bathroom_Sponge:
            if (mShampooParticle == null)
            {
                // Created off-screen at y -100 and moved to the hit point by
                // GetBathToolHitDataMessage.
                mShampooParticle = Instantiate(mShampooParticlePerfab, new Vector3(0, -100f, 0), mShampooParticlePerfab.transform.localRotation) as GameObject;
            }
            break;
        case GameItemId.Bathroom_Showers:
            // Swaps the shower button to its pressed sprite and starts the looping shower sound;
            // release swaps it back and clears the loop.
            pItem.GetComponentInChildren<UISprite>().spriteName = "puppy_bath_btn_shower_s";
            if (mShakeWaterParticle == null)
            {
                mShakeWaterParticle = Instantiate(mShakeWaterParticlePerfab, new Vector3(0, 0.01f, 0), mShakeWaterParticlePerfab.transform.localRotation) as GameObject;
            }
            
            PlayTargetEffectAudio(GameAudioClipType.Shower_ShowerWorkAudio, true, false);
            break;
        case GameItemId.Bathroom_Tower:
            break;
        case GameItemId.Bathroom_Perfume:
            break;
        }
        
        // The showers item keeps its sprite on a child and a widget on itself, so both are raised;
        // the other items carry the sprite on themselves.
        if(pItem.mItemId == GameItemId.Bathroom_Showers)
        {
            pItem.GetComponentInChildren<UISprite>().depth = targetUIDepths;
            pItem.GetComponent<UIWidget>().depth = targetUIDepths;
        }
        else
        {
            pItem.GetComponent<UISprite>().depth = targetUIDepths;
        }
    }
    
    protected void OnItemDragDorpRelease(GameUIDragDropItem pItem)
    {
        // Cleared before the guards, so ResetButtons sees no held item after any release.
        mCurSelectItem = null;
        
        if (!AllowUITouch)
        {
            return;
        }
        
        // A hidden shield means no drag movement happened, so there is nothing to undo.
        if (!mUIToolShieldObj.activeSelf)
        {
            return;
        }
        if (showerAllToolCompleteNum < 5)
        {
            AllowShowPrompt = true;
        }
        isShower = false;
        playAnimIndex = -1;
       
        pItem.ForceResume();
        mUIToolShieldObj.SetActive(false);
            
        switch(pItem.mItemId)
        {
        case GameItemId.Bathroom_Brush:
            // If the puppy left standby during the drag, it plays the end animation and then
            // queues standby. Passing pIsStop clears the looping clip on the audio source.
            if (mCurAnimName != mData.mCharaterStandby.AnimName)
            {
                PlayCharacterAnim(mData.mCharaterShowerEnd);
                StartCoroutine("PlayNextAnimation", mData.mCharaterStandby);
            }
            
            PlayTargetEffectAudio(GameAudioClipType.Shower_BrushMoveAudio, true, true);
            break;
        case GameItemId.Bathroom_Sponge:
            // Parks the foam particle back at y -100, out of view.
            mShampooParticle.transform.position = Vector3.down * 100;
            
            if (mCurAnimName != mData.mCharaterStandby.AnimName)
            {
                PlayCharacterAnim(mData.mCharaterShowerEnd);
                StartCoroutine("PlayNextAnimation", mData.mCharaterStandby);
            }
            PlayTargetEffectAudio(GameAudioClipType.Shower_ShampooMoveAudio, true, true);
            break;
        case GameItemId.Bathroom_Showers:
            pItem.GetComponentInChildren<UISprite>().spriteName = "puppy_bath_btn_shower";
            // Stops the water and shake particles that the drag and PlayUpdate started.
            waterParticle.GetComponent<ParticleSystem>().Stop();
            mShakeWaterParticle.GetComponent<ParticleSystem>().Stop();
            
            if (mCurAnimName != mData.mCharaterStandby.AnimName)
            {
                PlayCharacterAnim(mData.mCharaterWater);
                StartCoroutine("PlayNextAnimation", mData.mCharaterStandby);
            }
            PlayTargetEffectAudio(GameAudioClipType.Shower_ShowerWorkAudio, true, true);
            break;
        case GameItemId.Bathroom_Tower:
            if (mCurAnimName != mData.mCharaterStandby.AnimName)
            {
                PlayCharacterAnim(mData.mCharaterShowerEnd);
                StartCoroutine("PlayNextAnimation", mData.mCharaterStandby);
            }
            
            PlayTargetEffectAudio(GameAudioClipType.Shower_TowelWorkAudio, true, true);
            break;
        case GameItemId.Bathroom_Perfume:
            pItem.GetComponentInChildren<ParticleSystem>().Stop();
            // Once all five tools are done, the perfume release leaves the current animation
            // alone.
            if (showerAllToolCompleteNum < 5 && mCurAnimName != mData.mCharaterStandby.AnimName)
            {
                PlayCharacterAnim(mData.mCharaterShowerEnd);
                StartCoroutine("PlayNextAnimation", mData.mCharaterStandby);
            }
            break;
        }
        
        if(pItem.mItemId == GameItemId.Bathroom_Showers)
        {
            pItem.GetComponentInChildren<UISprite>().depth = resumeUIDepths;
            pItem.GetComponent<UIWidget>().depth = resumeUIDepths;
        }
        else
        {
            pItem.GetComponent<UISprite>().depth = resumeUIDepths;
        }
            
        
        // The brush uses its own tip effect, which is stopped only while the brush is unfinished.
        if (pItem.mItemId == GameItemId.Bathroom_Brush)
        {
            if (!BrushCompleteStatus)
            {
                mTipController.StopBrushTipsEffect();
            }
        }
        else
        {
            mTipController.StopTipEffect();
        }
    }
    
    /// <summary>
    /// Each of these four checks returns false unconditionally.
    /// </summary>
    private bool isColliderBrush()
    {
        return false;
    }
    private bool isColliderPerfume()
    {
        return false;
    }
    private bool isColliderShowers()
    {
        return false;
    }
    private bool isColliderSponge()
    {
        return false;
    }
    
    /// <summary>
    /// Per-move handler. It maps the item position to screen space through the UI camera, casts
    /// from the main camera, and reacts to what is hit, for each tool.
    /// </summary>
    protected void OnItemDragDorp(GameUIDragDropItem pItem)
    {
        if (!AllowUITouch)
        {
            return;
        }
        
        if (isDisplayAni)
        {
            return;
        }
        
        // Showing the shield marks that a real drag happened, which OnItemDragDorpRelease checks.
        if (!mUIToolShieldObj.activeSelf)
        {
            mUIToolShieldObj.SetActive(true);
        }
        
        // The UI camera is found again on each move as the last camera tagged "UI_Root".
        Camera[] pCameraArray = Camera.allCameras; 
        foreach (Camera pCamera in pCameraArray)
        {
            if (pCamera.tag == "UI_Root")
            {
                mUICamera = pCamera;
            }
        }
        
        Vector3 pUIPosition = pItem.transform.position;
        Vector3 pScreenPosition = GetUIToScreenPos(mUICamera, pUIPosition);
        Ray pRay = mMainCamera.ScreenPointToRay(pScreenPosition);
        
        switch (pItem.mItemId)
        {
        case GameItemId.Bathroom_Brush:
            RaycastHit pHit;
            if (Physics.Raycast(pRay, out pHit, Mathf.Infinity))
            {
                GameBathroomColliderData gameData = pHit.transform.GetComponent<GameBathroomColliderData>();
                if (gameData != null)
                {
                    // A leaf hit drops the leaf, bursts a small particle and counts it. The fourth
                    // leaf completes the brush and sends it back through ResetButtons.
                    if (gameData.selfBathroomColliderType == BathroomColliderType.LeafType)
                    {
                        if (!BrushCompleteStatus)
                        {
                            mTipController.StopBrushTipsEffect();
                        }
                        mTipController.StopFingerTip();
                        LeafFallEffect(gameData.transform);
                        PlayMessionCompleteParticleEffect(0, pItem.transform.position);
                        
                        leafMessionCompleteNum++;
                        if (leafMessionCompleteNum == allLeafNumber)
                        {
                            BrushCompleteStatus = true;
                            StartCoroutine(ResetButtons(pItem.transform));
                        }
                        
                        PlayTargetEffectAudio(GameAudioClipType.Shower_BrushDropAudio);
                        
                    }
                    else if (gameData.selfBathroomColliderType == BathroomColliderType.Body)
                    {
                        
                        mTipController.StopFingerTip();
                        // Brush strokes on the body sound at most once every 0.456 seconds.
                        if (mEffectDuration  < Time.time)
                        {
                            mEffectDuration = Time.time + 0.456f;
                            PlayTargetEffectAudio(GameAudioClipType.Shower_BrushMoveAudio);
                        }
                        
                        // From standby, the start animation plays first. The chosen shower
                        // animation is queued behind it unless that animation is already playing.
                        if (mCurAnimName == mData.mCharaterStandby.AnimName)
                        {
                            PlayCharacterAnim(mData.mCharaterShowerStart);
                        }
                        
                        if (playAnimIndex == 0)
                        {
                            if (!mTempPuppyRole.GetComponent<Animation>().IsPlaying(mData.mCharaterShowerFirst.AnimName))
                            {
                                StartCoroutine("PlayNextAnimation", mData.mCharaterShowerFirst);
                            }
                        }
                        else if (playAnimIndex == 1)
                        {
                            if (!mTempPuppyRole.GetComponent<Animation>().IsPlaying(mData.mCharaterShowerSecond.AnimName))
                            {
                                StartCoroutine("PlayNextAnimation", mData.mCharaterShowerSecond);
                            }
                        }
                    }
                }
                
            }
            
            break;
        case GameItemId.Bathroom_Perfume:
            if (Physics.Raycast(pRay, out pHit, Mathf.Infinity))
            {
                GameBathroomColliderData gameData = pHit.transform.GetComponent<GameBathroomColliderData>();
                if (gameData != null)
                {
                    if (gameData.selfBathroomColliderType == BathroomColliderType.Body)
                    {
                        mTipController.StopTipEffect();
                        if (mEffectDuration < Time.time)
                        {
                            // Sprays the perfume particles and sound at a random interval of 0.5
                            // to 0.8 seconds.
                            mEffectDuration = Time.time + Random.Range(0.5f, 0.8f);
                            pItem.GetComponentInChildren<ParticleSystem>().Play();
                            PlayTargetEffectAudio(GameAudioClipType.Shower_PerfumeWorkAudio);
                        }
                        
                        GetBathToolHitDataMessage(pItem, pHit.normal, pHit.point);
                    }
                }
                
            }
            break;
        case GameItemId.Bathroom_Showers:
            if (waterParticle == null)
            {
                waterParticle = GameObject.Find("Particle_water_003");
            }
            // Places the water particle at the pointer's screen position, 1.1 units in front of
            // the main camera.
            waterParticle.GetComponent<ParticleSystem>().Play();
            waterParticle.transform.position = (Camera.main.ScreenToWorldPoint(new Vector3(pScreenPosition.x, pScreenPosition.y, 1.1f)));
            
            // A second cast from the item-local offset decides whether water reaches the body; a
            // hit sets isShower so PlayUpdate keeps going.
            Vector3 pReadyHitPoint = pItem.transform.TransformPoint(new Vector3(-135f, -150, 0));
            Vector3 pReadyScreenPoint = GetUIToScreenPos(mUICamera, pReadyHitPoint);
            Ray pReadyRay = mMainCamera.ScreenPointToRay(pReadyScreenPoint);
            
            RaycastHit pReadyHit;
            if (Physics.SphereCast(pReadyRay, 0.2f, out pReadyHit, Mathf.Infinity))
            {
                GameBathroomColliderData pData = pReadyHit.transform.GetComponent<GameBathroomColliderData>();
                if (pData != null)
                {
                    if (pData.selfBathroomColliderType == BathroomColliderType.Body)
                    {
                        mTipController.StopTipEffect();
                        isShower = true;
                        
                        if (mCurAnimName == mData.mCharaterStandby.AnimName)
                        {
                            PlayCharacterAnim(mData.mCharaterShowerStart);
                        }
                        
                        if (playAnimIndex == 0)
                        {
                            if (!mTempPuppyRole.GetComponent<Animation>().IsPlaying(mData.mCharaterShowerFirst.AnimName))
                            {
                                StartCoroutine("PlayNextAnimation", mData.mCharaterShowerFirst);
                            }
                        }
                        else if (playAnimIndex == 1)
                        {
                            if (!mTempPuppyRole.GetComponent<Animation>().IsPlaying(mData.mCharaterShowerSecond.AnimName))
                            {
                                StartCoroutine("PlayNextAnimation", mData.mCharaterShowerSecond);
                            }
                        }
                    }
                }
            }
            
            // A third cast uses a ray from the UI camera to find bubble objects. A visible bubble
            // with no iTween component attached is shrunk.
            Vector3 pUIPositionTest = pItem.transform.TransformPoint(new Vector3(-135f, -150, 0));
            Vector3 pScreenPositionTest = GetUIToScreenPos(mUICamera, pUIPositionTest);
            Ray pRayTest = mUICamera.ScreenPointToRay(pScreenPositionTest);
            
            RaycastHit pHitTest;
            if (Physics.SphereCast(pRayTest, 0.2f, out pHitTest, Mathf.Infinity))
            {
                GameBathroomColliderData pData = pHitTest.transform.GetComponent<GameBathroomColliderData>();
                if (pHitTest.transform.GetComponent<BathroomBubbleAnimationPlay>() != null)
                {
                    if (pHitTest.transform.localScale.x > 0)
                    {
                        if (pHitTest.transform.gameObject.GetComponent<iTween>() == null)
                        {
                            StartCoroutine(pHitTest.transform.gameObject.GetComponent<BathroomBubbleAnimationPlay>().PlayToSmallAnimation());
                        }
                    }
                }
            }
            break;

		case GameItemId.Bathroom_Sponge:
			// Checks for bubbles near the sponge before the body raycast; see isNearBubble.
			isNearBubble(pItem.transform.position);

		if (Physics.Raycast(pRay, out pHit, Mathf.Infinity))
		{
			GameBathroomColliderData gameData = pHit.transform.GetComponent<GameBathroomColliderData>();
			if (gameData != null)
			{
				if (gameData.selfBathroomColliderType == BathroomColliderType.Body)
				{
					mTipController.StopTipEffect();
					
					// Sponge and towel sounds repeat at most once every 0.626 seconds.
					if (mEffectDuration < Time.time)
					{
						mEffectDuration = Time.time + 0.626f;
						PlayTargetEffectAudio(GameAudioClipType.Shower_ShampooMoveAudio);
					}
					GetBathToolHitDataMessage(pItem, pHit.normal, pHit.point);
					
					if (mCurAnimName == mData.mCharaterStandby.AnimName)
					{
						PlayCharacterAnim(mData.mCharaterShowerStart);
					}
					
					if (playAnimIndex == 0)
					{
						if (!mTempPuppyRole.GetComponent<Animation>().IsPlaying(mData.mCharaterShowerFirst.AnimName))
						{
							StartCoroutine("PlayNextAnimation", mData.mCharaterShowerFirst);
						}
					}
					else if (playAnimIndex == 1)
					{
						if (!mTempPuppyRole.GetComponent<Animation>().IsPlaying(mData.mCharaterShowerSecond.AnimName))
						{
							StartCoroutine("PlayNextAnimation", mData.mCharaterShowerSecond);
						}
					}
				}
			}
			
		}
		break;

        case GameItemId.Bathroom_Tower:
		if (Physics.Raycast(pRay, out pHit, Mathf.Infinity))
		{
			GameBathroomColliderData gameData = pHit.transform.GetComponent<GameBathroomColliderData>();
			if (gameData != null)
			{
				if (gameData.selfBathroomColliderType == BathroomColliderType.Body)
				{
					mTipController.StopTipEffect();
					
					if (mEffectDuration < Time.time)
					{
						mEffectDuration = Time.time + 0.626f;
						PlayTargetEffectAudio(GameAudioClipType.Shower_TowelWorkAudio);
					}
					GetBathToolHitDataMessage(pItem, pHit.normal, pHit.point);
					
					if (mCurAnimName == mData.mCharaterStandby.AnimName)
					{
						PlayCharacterAnim(mData.mCharaterShowerStart);
					}
					
					if (playAnimIndex == 0)
					{
						if (!mTempPuppyRole.GetComponent<Animation>().IsPlaying(mData.mCharaterShowerFirst.AnimName))
						{
							StartCoroutine("PlayNextAnimation", mData.mCharaterShowerFirst);
						}
					}
					else if (playAnimIndex == 1)
					{
						if (!mTempPuppyRole.GetComponent<Animation>().IsPlaying(mData.mCharaterShowerSecond.AnimName))
						{
							StartCoroutine("PlayNextAnimation", mData.mCharaterShowerSecond);
						}
					}
				}
			}
			
		}
		break;
        }
    }
    
    private GameObject InstantiateItemObj(GameObject pObj)
    {
        GameObject pPrefabObj = Instantiate(pObj);
        // Places the new object at the world position of the current touch, as computed through
        // the main camera.
        pPrefabObj.transform.localPosition = TallenorGlobalDefs.GetWorldPos(mMainCamera, UICamera.currentTouch.pos, 0);
        return pPrefabObj;
    }
    #endregion
    
    #region UI
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool pResult = true;
        switch (pButton.ButtonId)
        {
        // Opening the checklist hides the prompt; closing it re-enables the prompt only while
        // fewer than five tools are done.
        case GameButtonId.Bathroom_checklist_Open:
            StartCoroutine(HidePrompt());
            AllowShowPrompt = false;
            mBathroomCheckListData.ShowOrHideCureList(true);
            break;
        case GameButtonId.Bathroom_checklist_Close:
            if (showerAllToolCompleteNum < 5)
            {
                AllowShowPrompt = true;
            }
            mBathroomCheckListData.ShowOrHideCureList(false);
            break;
        case GameButtonId.Map_PaintGame:
            // Records a painting click event, stores this scene as the return target and switches
            // to the paint game.
            Dictionary<string, object> pEvent = new Dictionary<string, object>();
            pEvent.Add("Click", "Click");
            TallenorAdRewardController.SharedController.ActivitiesNumberCount("Bathroom_Click_Painting",pEvent);
            GameData.SharedData.targetSceneIdToPainting = GameSceneId.Bathroom;

            GameMainController.SharedController.WillSwitchNextScene(GameSceneId.PaintGame);
            PlayEnd();
            break;
        default:
            // Unhandled buttons fall through to the base class.
            pResult = false;
            break;
        }
        
        if (!pResult)
        {
            pResult = base.ProcessButtonClick(pButton);
        }
        
        return pResult;
    }
    
    protected void OnItemPressed(GameObject pObj, bool pIsPress)
    {
        
        // Stops any idle rotation tween on the item and zeroes its rotation so it is dragged
        // upright.
        TweenRotation pRotation = pObj.GetComponent<TweenRotation>();
        if (pRotation != null)
        {
            pRotation.enabled = false;
            pRotation.transform.localEulerAngles = Vector3.zero;
        }
        
        GameUIDragDropItem pDragItem = pObj.GetComponent<GameUIDragDropItem>();

        // On press, an unfinished tool shows a finger tip at the item. Every tool except the brush
        // also starts the general tip effect, even when finished. Release stops the tips.
        if (pIsPress)
        {
            if (pDragItem.mItemId == GameItemId.Bathroom_Brush)
            {
                if (!BrushCompleteStatus)
                {
                    mTipController.startBrushTip();
                    mTipController.StartBrushFingerTip(pObj.transform.position);
                }
            }
            else if (pDragItem.mItemId == GameItemId.Bathroom_Perfume)
            {
                if (!PerfumeCompleteStatus)
                {
                    mTipController.StartFingerTip(pObj.transform.position);
                }
                StartCoroutine(mTipController.StartTipEffect());
            }
            else if (pDragItem.mItemId == GameItemId.Bathroom_Showers)
            {
                if (!ShowersCompleteStatus)
                {
                    mTipController.StartFingerTip(pObj.transform.position);
                }
                StartCoroutine(mTipController.StartTipEffect());
            }
            else if (pDragItem.mItemId == GameItemId.Bathroom_Sponge)
            {
                if (!SpongeCompleteStatus)
                {
                    mTipController.StartFingerTip(pObj.transform.position);
                }
                StartCoroutine(mTipController.StartTipEffect());
            }
            else if (pDragItem.mItemId == GameItemId.Bathroom_Tower)
            {
                if (!TowelCompleteStatus)
                {
                    mTipController.StartFingerTip(pObj.transform.position);
                }
                StartCoroutine(mTipController.StartTipEffect());
            }
        }
        else
        {
            if (pDragItem.mItemId == GameItemId.Bathroom_Brush)
            {
                if (!BrushCompleteStatus)
                {
                    mTipController.StopBrushTipsEffect();
                }
            }
            else
            {
                mTipController.StopTipEffect();
            }
        }
    }
    
    public void GetToolCompleteMessage(GameUIDragDropItem pToolItem)
    {
        // Called from ResetButtons after the increment, so the bar includes the tool just
        // finished; for example, a count of 3 gives 3 / 5 = 0.6.
        mCheckListObj.GetComponent<Animation>().Play();
        
        mBathroomCheckListData.ActiveCureStepFinishedObj(pToolItem);
        
        float pCureProgressValue = (showerAllToolCompleteNum / 5f);
        mBathroomCheckListData.SetCureProgressValue(pCureProgressValue);
    }
    
    /// <summary>
    /// Applies one body hit for the given tool. Every tool except the sponge's foam placement is
    /// limited to one step per mOperatDuration interval, and a step may finish the tool through
    /// ResetButtons.
    /// </summary>
    public void GetBathToolHitDataMessage(GameUIDragDropItem pToolItem , Vector3 pNormalVec, Vector3 pHitPos)
    {
        switch (pToolItem.mItemId)
        {
        case GameItemId.Bathroom_Sponge:
            // The foam faces along the surface normal and is then moved 0.1 along its own forward,
            // so it sits just off the skin.
            mShampooParticle.transform.position = pHitPos;
            mShampooParticle.transform.forward = pNormalVec;
            Vector3 pForwardPos = mShampooParticle.transform.TransformPoint(Vector3.forward * 0.1f);
            mShampooParticle.transform.position = pForwardPos;
            
            if (mOperatDuration < Time.time)
            {
                if (!SpongeCompleteStatus)
                {
                    // Each sponge step lowers the stain alpha by 0.15 but never below 0.5; for
                    // example, 1 becomes 0.85, 0.7, 0.55 and then 0.5, which is clamped.
                    Color pTempStainColor = mStainMaterial.color;
                    if (pTempStainColor.a > 0.5f)
                    {
                        pTempStainColor.a -= 0.15f;
                        pTempStainColor.a = Mathf.Clamp(pTempStainColor.a, 0.5f, 1);
                        mStainMaterial.color = pTempStainColor;
                    }
                }
                mOperatDuration = Time.time + 0.2f;
                
                SpongeProgressValue += 0.1f;
                SpongeProgressValue = Mathf.Clamp(SpongeProgressValue, 0, 1);
                // The sponge is done when every small bubble is open. With no small bubbles
                // registered, both counts are 0, so the first step completes it.
                if (OpenBubbleCount() == mbubbles.Count)
                {
                    if (!SpongeCompleteStatus)
                    {
                        StartCoroutine(ResetButtons(pToolItem.transform));
                        SpongeCompleteStatus = true;
                    }
                }
            }
            break;

		case GameItemId.Bathroom_Showers:
			if (mShampooParticle != null)
			{
				// Fades all live foam particles by 0.8 alpha per second of frame time, copying
				// them out, editing them and writing them back.
				int availableParticleCount = mShampooParticle.GetComponentInChildren<ParticleSystem>().particleCount;

				ParticleSystem.Particle[] particlesBuffer = new ParticleSystem.Particle[availableParticleCount];
				mShampooParticle.GetComponentInChildren<ParticleSystem>().GetParticles(particlesBuffer);
                
                for (int i=0; i < particlesBuffer.Length; i++)
                {
                    Color pTempCol = particlesBuffer[i].color;
                    
                    pTempCol.a -= Time.deltaTime * 0.8f;
                    pTempCol.a = Mathf.Clamp(pTempCol.a, 0, 1);
                    particlesBuffer[i].color = pTempCol;
                }
                
				mShampooParticle.GetComponentInChildren<ParticleSystem>().SetParticles(particlesBuffer, availableParticleCount);
			}
            if (mOperatDuration < Time.time)
            {
                // Every 0.27 seconds the water alpha rises by 0.1, so about ten steps make the
                // water fully visible.
                mOperatDuration = Time.time + 0.27f;
                
                Color pTempWaterColor = mWaterMaterial.color;
                pTempWaterColor.a += 0.1f;
                pTempWaterColor.a =  Mathf.Clamp(pTempWaterColor.a, 0, 1);
                mWaterMaterial.color = pTempWaterColor;
                // Once no small bubble is open, all visible bubbles are shrunk.
                if (OpenBubbleCount() == 0)
                {
                    DestoryAllBubble();
                }
                if (!SpongeCompleteStatus)
                {
                    // Leaves the method, so until the sponge is done the showers only wet the
                    // puppy and clear bubbles.
                    return;
                }
                    Color pTempStainColor = mStainMaterial.color;
                    // This only acts after the sponge is done, which leaves the stain at 0.5 to 0.85.
                    // Each step then removes 0.15, down to 0.
                    if (pTempStainColor.a > 0f)
                    {
                        pTempStainColor.a -= 0.15f;
                        pTempStainColor.a = Mathf.Clamp(pTempStainColor.a, 0, 1);
                        mStainMaterial.color = pTempStainColor;
                    }
                // The clamp keeps the value at exactly 1 once the sum passes it, which lets the
                // equality check below succeed.
                ShowersProgressValue += 0.1f;
                
                ShowersProgressValue = Mathf.Clamp(ShowersProgressValue, 0, 1);
                
                if (OpenBubbleCount() == 0) 
                {
                    // The showers finish only when progress is full and no small bubble is open;
                    // any bubbles still visible are then shrunk.
                    if (!ShowersCompleteStatus && ShowersProgressValue == 1)
                    {
                        StartCoroutine(ResetButtons(pToolItem.transform));
                        ShowersCompleteStatus = true;
                        DestoryAllBubble();
                    }
                }
            }
            break;

		case GameItemId.Bathroom_Perfume:
			if (mOperatDuration < Time.time)
			{
				// Perfume has no prerequisite; ten steps of 0.2 seconds each take at least about
				// two seconds.
				mOperatDuration = Time.time + 0.2f;

				PerfumeProgressValue += 0.1f;
				PerfumeProgressValue = Mathf.Clamp(PerfumeProgressValue, 0, 1);
				if (PerfumeProgressValue == 1)
				{
					if (!PerfumeCompleteStatus)
					{
						StartCoroutine(ResetButtons(pToolItem.transform));
						PerfumeCompleteStatus = true;
					}
				}

			}
			break;

        case GameItemId.Bathroom_Tower:

		if (mOperatDuration < Time.time)
		{
			mOperatDuration = Time.time + 0.2f;

			// The towel always dries the water by 0.15 per step, but its progress advances only
			// after the showers are complete.
			Color pTempTowelColor = mWaterMaterial.color;
			pTempTowelColor.a -= 0.15f;
			pTempTowelColor.a =  Mathf.Clamp(pTempTowelColor.a, 0, 1);
			mWaterMaterial.color = pTempTowelColor;
			if (!ShowersCompleteStatus)
			{
				return;
			}
			TowelProgressValue += 0.1f;
			
			TowelProgressValue = Mathf.Clamp(TowelProgressValue, 0, 1);
			if (TowelProgressValue == 1)
			{
				if (!TowelCompleteStatus)
				{
					StartCoroutine(ResetButtons(pToolItem.transform));
					TowelCompleteStatus = true;
				}
			}

		}
		break;
        }
    }
    
    /// <summary>
    /// Completion sequence for one tool: count it, update the checklist, send the item home, fly
    /// stars, and after 0.3 seconds mark it completed and show its badge. The fifth completion then
    /// runs the end flow.
    /// </summary>
    private IEnumerator ResetButtons(Transform pTrans)
    {
        mFinishedParitlce.Play();
        PlayTargetEffectAudio(GameAudioClipType.Shower_StarsAudio);
        
        // Incremented before GetToolCompleteMessage so the checklist progress includes this tool.
        showerAllToolCompleteNum++;
        
        GetToolCompleteMessage(pTrans.GetComponent<GameUIDragDropItem>());
        
        // Also runs OnItemDragDorpRelease for the item, which restores its depth and the puppy's
        // standby animation.
        MoveToOriginalPoint(pTrans);
        
        StartCoroutine(PlayStar(pTrans.GetComponent<GameUIDragDropItem>().mItemId));
        
        yield return new WaitForSeconds(0.3f);

        // From here on, GetGameUIDragDropItems leaves this item out.
        pTrans.GetComponent<GameUIDragDropItem>().IsCompleted = true;

        pTrans.parent.FindChild("CompleteParent").gameObject.SetActive(true);
        
        PlayMessionCompleteParticleEffect(1, pTrans.position);
        
        PlayTargetEffectAudio(GameAudioClipType.Shower_ToolFinishedAudio);
        
        if (showerAllToolCompleteNum == 5)
        {
            // Waits for the base class status value to reach 100 before recording the completion
            // event.
            while (mCurStatusValue < 100)
            {
                yield return new WaitForEndOfFrame();
            }
            Dictionary<string,  object > pCompletedEvent = new Dictionary<string,  object >();
            pCompletedEvent.Add("Completed", "Completed");
            TallenorAdRewardController.SharedController.ActivitiesNumberCount(mData.mSceneName[mGameMainController.CurSceneId] + "_Completed", pCompletedEvent);
            
            // Blocks further drags, and sends any tool still held back to its slot under the
            // shield.
            isDisplayAni = true;
            
            if (mCurSelectItem != null)
            {
                mUIToolShieldObj.SetActive(true);
                MoveToOriginalPoint(mCurSelectItem.transform);
            }
            
            AllowShowPrompt = false;
            StartCoroutine(HidePrompt());
            // Holds the end flow until no object named "TextureList" or "Popup - Obj -
            // SelectScene(Clone)" remains in the scene.
            while (GameObject.Find("TextureList") != null || GameObject.Find("Popup - Obj - SelectScene(Clone)") != null)
            {
               yield return new WaitForEndOfFrame();
            }
            
            StartCoroutine(SwitchToEndFlowMode());
        }
    }
    
    /// <summary>
    /// Resets the item's scale, runs the release handler, then tweens the item to local zero over
    /// 0.3 seconds.
    /// </summary>
    public void MoveToOriginalPoint(Transform pTrans)
    {
        pTrans.localScale = new Vector3(1, 1, 1);
        pTrans.GetComponent<GameUIDragDropItem>().IsCollision = true;
        pTrans.GetComponent<GameUIDragDropItem>().ForceResume();
        OnItemDragDorpRelease(pTrans.GetComponent<GameUIDragDropItem>());

        iTween.MoveTo(pTrans.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
    }

    private void LeafFallEffect(Transform pLeafTrans)
    {
        // Removes the tip marker named "tip" plus the leaf's name, if one exists.
        if (GameObject.Find("tip" + pLeafTrans.name) != null)
        {
            Destroy(GameObject.Find("tip" + pLeafTrans.name));
        }
        
        // Detaches the leaf so it no longer follows the bone, and disables its collider so it
        // cannot count twice. A Rigidbody with a 0.8 impulse along its forward then drops it, and
        // it is destroyed after one second.
        pLeafTrans.parent = null;
        pLeafTrans.GetComponent<BoxCollider>().enabled = false;
        
        Rigidbody pRigidbody = pLeafTrans.gameObject.AddComponent<Rigidbody>();
        
        pRigidbody.AddForce(pLeafTrans.forward * 0.8f, ForceMode.Impulse);
        
        Destroy(pLeafTrans.gameObject, 1f);
    }
    #endregion
    
    #region
    protected override bool AllowUITouch
    {
        get
        {
            // Touch needs Play status on top of the base class rules; InitContent, PlayEnd and the
            // end flow all clear Play.
            if (mPlayStatus != PlayStatus.Play)
            {
                return false;
            }
            return base.AllowUITouch;
        }
    }

    /// <summary>
    /// Starts an animation at once and cancels any queued PlayNextAnimation; every such coroutine
    /// here is started by name, so stopping by name reaches it. Asking for the current animation
    /// does nothing.
    /// </summary>
    public void PlayCharacterAnim(TallenorRoleIdleAnimData pCharacterAnimType, WrapMode pCharacterAnimWrapMode = WrapMode.Once)
    {
        StopCoroutine("PlayNextAnimation");
        mCharacterAnimPlayerController.StopLoopAnimAndAudio();
        
        Animation pTempAni = mTempPuppyRole.GetComponent<Animation>();
        if (pTempAni == null)
        {
            return;
        }
        
        string pTempAnimName = pCharacterAnimType.AnimName;
        if (mCurAnimName != pTempAnimName)
        {
            mCurAnimName = pTempAnimName;
            // "Standby" goes through the controller's idle loop; any other name is cross-faded
            // over 0.1 seconds with the given wrap mode, Once by default.
            if(mCurAnimName == "Standby")
            {
                mCharacterAnimPlayerController.PlayCharacterAnimLoop(GameCharacterAnimType.Common_Idle);                
            }
            else
            {
                pTempAni[pTempAnimName].wrapMode = pCharacterAnimWrapMode;
                pTempAni.CrossFade(pTempAnimName, 0.1f);
            }
        }
    }
    
    /// <summary>
    /// Queues an animation: it waits until the current one stops playing, then switches to the
    /// given one, using the idle loop for "Standby".
    /// </summary>
    private IEnumerator PlayNextAnimation(TallenorRoleIdleAnimData pAnimData)
    {
        mCharacterAnimPlayerController.StopLoopAnimAndAudio();
        
        while (mTempPuppyRole.GetComponent<Animation>().IsPlaying(mCurAnimName))
        {
            yield return new WaitForEndOfFrame();
        }
        
        Animation pTempAni = mTempPuppyRole.GetComponent<Animation>();
        if (pTempAni == null)
        {
            yield break;
        }
        
        mCurAnimName = pAnimData.AnimName;
        if (mCurAnimName == "Standby")
        {
            mCharacterAnimPlayerController.PlayCharacterAnimLoop(GameCharacterAnimType.Common_Idle);
        }
        else
        {
            pTempAni.CrossFade(pAnimData.AnimName, 0.1f);
        }
    }
    #endregion
    
	#region
    private IEnumerator SwitchToEndFlowMode()
    {
        // Clearing Play blocks all touch input for the rest of the scene.
        mPlayStatus = PlayStatus.None;
        
        yield return new WaitForEndOfFrame();
        
        GameObject pGiftParentObj = GameObject.Find("Center");
        
        PlayCharacterAnim(mData.mCharaterSpaHappy);
        PlayAudio(new TallenorRoleIdleAnimAudioData("2.34", false));
        
        // The happy animation plays first and standby follows once it ends.
        StartCoroutine("PlayNextAnimation", mData.mCharaterStandby);
        
        GameObject pFireWorkObj = TallenorGlobalDefs.AddChild(pGiftParentObj, null, mFireWorkPrefab);
        
        // Fireworks spawn 100 units above the "Center" object, and the gift follows 4.3 seconds
        // later.
        pFireWorkObj.transform.localPosition = Vector3.up * 100;
        PlayTargetEffectAudio(GameAudioClipType.FireWork_Audio);
        
        yield return new WaitForSeconds(4.3f);

        mData.GiftAdd(1);
        
        GameObject giftEffectObj = TallenorGlobalDefs.AddChild(pGiftParentObj, null, mGetGiftPrefab);
        giftEffectObj.transform.localPosition = Vector3.zero;
        
        // The gift effect is given the Home button as its target. The scene goes to the map once
        // the effect reports that it is hidden.
        giftEffectObj.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Home").transform;
        PlayTargetEffectAudio(GameAudioClipType.common_GetGiftAudio);
        
        yield return new WaitForSeconds(1f);
        
        PlayTargetEffectAudio(GameAudioClipType.common_GiftEffectAudio);
        
        GameGiftEffect giftEffect = giftEffectObj.GetComponent<GameGiftEffect>();
        while (!giftEffect.IsGiftEffectHide)
        {
            yield return new WaitForEndOfFrame();
        }

        EnterGameScene(GameSceneId.Map);
    }

	public void PlayTargetEffectAudio(GameAudioClipType pTargetType, bool pIsLoop = false, bool pIsStop = false)
	{

		// Does nothing when music is off or the audio type has no clip path.
		if (!mGameMainController.MusicIsOn)
		{
			return;
		}
		string pClipPath = mData.GameSceneAudioClipData(pTargetType);
		if (pClipPath == string.Empty)
		{
			return;
		}
		if (GetComponent<AudioSource>() == null)
		{
			gameObject.AddComponent<AudioSource>();
		}
		// Stop mode only clears the clip on this object's AudioSource and loads nothing.
		if (pIsStop)
		{
			GetComponent<AudioSource>().clip = null;
			return;
		}


		AudioClip pAudioClip = Resources.Load(pClipPath, typeof(AudioClip)) as AudioClip;
		if (pAudioClip == null)
		{
			return;
		}
		// Loop mode starts the clip only when it is not already the current clip, so repeated
		// calls on every drag move do not restart it. One-shot sounds go through
		// NGUITools.PlaySound.
		if (pIsLoop)
		{
			if (GetComponent<AudioSource>().clip != pAudioClip)
			{
				GetComponent<AudioSource>().loop = true;
				GetComponent<AudioSource>().clip = pAudioClip;
				GetComponent<AudioSource>().Play();
			}
			return;
		}
		NGUITools.PlaySound(pAudioClip);
	}
	#endregion
    
	#region
    protected virtual void OnSpriteButtonDragStart(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        // Apart from the AllowUITouch check, this handler and the two below it have no effect.
        if (!AllowUITouch)
        {
            return;
        }
        Vector2 pPos = UICamera.currentTouch.pos;
    }
    
    protected virtual void OnSpriteButtonDrag(GameObject[] pObjs, Dictionary<GameObject, String[]> pAnis)
    {
        if (!AllowUITouch)
        {
            return;
        }
        int n = 0;
    }
    
    protected virtual void OnSpriteButtonDragEnd(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (!AllowUITouch)
        {
            return;
        }
    }
    
    private void PlayAniStartEvent(GameObject pItem, String pAniName)
    {
        
    }
    
    private void PlayAniFinshEvent(GameObject pItem, String pAniName)
    {
    }

	private Vector3 GetUIToScreenPos(Camera pCamera, Vector3 pPos)
	{
		// Gives the screen position of a world point as seen by the given camera; this links UI
		// item positions to main camera rays.
		return pCamera.WorldToScreenPoint(pPos);
	}
	
	private GameObject GetMainCameraScreenRay(Vector3 pScreenPos)
	{
		// Returns the object first hit by a main camera ray through the screen point, or null when
		// nothing is hit.
		Ray pRay = mMainCamera.ScreenPointToRay(pScreenPos);
		RaycastHit pHit;
		if (Physics.Raycast(pRay, out pHit, Mathf.Infinity))
		{
			return pHit.transform.gameObject;
		}
		return null;
	}
	
#endregion
	
	private Vector3 GetScreenToUIWorldPos(Vector3 pPos)
	{
		return mUICamera.ScreenToWorldPoint(pPos);
	}

#region
    /// <summary>
    /// Plays the next particle in a pool at the target position, wrapping the index before use;
    /// with three small particles, successive calls use 0, 1, 2, 0. Group 1 also plays the
    /// single-complete sound, and other group numbers do nothing.
    /// </summary>
    public void PlayMessionCompleteParticleEffect(int pGroupIndex, Vector3 pTargetPosition)
    {
        switch (pGroupIndex)
        {
		case 0:
			if (mSmallIndex == mSmallParticles.Length)
			{
				mSmallIndex = 0;
			}

			mSmallParticles[mSmallIndex].transform.position = pTargetPosition;
			mSmallParticles[mSmallIndex].Play();
			mSmallIndex++;
			break;

		case 1:
			if (mBigIndex == mBigParticles.Length)
			{
				mBigIndex = 0;
			}
			PlayTargetEffectAudio(GameAudioClipType.Clinic_SingleCompleteAudioClip);
			
			mBigParticles[mBigIndex].transform.position = pTargetPosition;
			mBigParticles[mBigIndex].Play();
			mBigIndex++;
			break;
        }
    }
#endregion
	
#region
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        // After the base class declines a tap, it raycasts at the mouse position. The method
        // always returns false, so taps are never marked as consumed here.
        if (base.ProcessSceneTapAfterBase(pTapGesture))
        {
            return true;
        }
        Ray pRay = mMainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit pHit;
        if (Physics.Raycast(pRay, out pHit))
        {
            GameObjectLookAtMainCamera pBubble = pHit.transform.GetComponent<GameObjectLookAtMainCamera>();
            
            // A tapped bubble plays a sound and receives the tap message.
            if (pBubble != null)
            {
                PlayTargetEffectAudio(GameAudioClipType.Shower_TapBubbleAudio);
                pBubble.GetTapMessage();
            }
            
            if (pHit.transform.name == "character_body_001")
            {
                // Tapping the body plays "interaction01" only from standby, then queues standby
                // again.
                if (mCurAnimName != "interaction01" && mCurAnimName == "Standby")
                {
                    mCurAnimName = "interaction01";
                    mTempPuppyRole.GetComponent<Animation>().CrossFade("interaction01", 0.1f);
                    StartCoroutine("PlayNextAnimation", mData.mCharaterStandby);
                    
                    PlayTargetEffectAudio(GameAudioClipType.Park_TapHeadAudio);
                }
            }
        }
        return false;
    }
#endregion


	/// <summary>
	/// Draws a star count for the tool from its budget and subtracts the draw when positive.
	/// Unknown tools, and draws of zero or less, return that value without changing any budget.
	/// </summary>
	private int GetStarCount(GameItemId pItemId)
	{
		int itemCount = 0;
		switch (pItemId)
		{
			case GameItemId.Bathroom_Brush:
				itemCount = RandomOneStarValue(BrushValue);
				if (itemCount > 0)
				{
					BrushValue -= itemCount;
					return itemCount;
				}
				return itemCount;
			case GameItemId.Bathroom_Perfume:
				itemCount = RandomOneStarValue(PerfumeValue);
				if (itemCount > 0)
				{
					PerfumeValue -= itemCount;
					return itemCount;
				}
				return itemCount;
			case GameItemId.Bathroom_Showers:
				itemCount = RandomOneStarValue(ShowersValue);
				if (itemCount > 0)
				{
					ShowersValue -= itemCount;
					return itemCount;
				}
				return itemCount;
			case GameItemId.Bathroom_Sponge:
				itemCount = RandomOneStarValue(SpongValue);
				if (itemCount > 0)
				{
					SpongValue -= itemCount;
					return itemCount;
				}
				return itemCount;
			case GameItemId.Bathroom_Tower:
				itemCount = RandomOneStarValue(TowerVaule);
				if (itemCount > 0)
				{
					TowerVaule -= itemCount;
					return itemCount;
				}
				return itemCount;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Keeps drawing star counts until one is zero or less. Each positive count starts a star
	/// flight from (0, 300, 0) to the status icon, 0.4 seconds apart.
	/// </summary>
	private IEnumerator PlayStar(GameItemId pItem)
	{
		int itemCount = GetStarCount(pItem);
		while (itemCount > 0)
		{
			StartCoroutine(ItemStatusSingleFinished(new Vector3(0,50 + 250), GameObject.FindWithTag("Scene_StatusIcon").transform.position, itemCount));
			itemCount = GetStarCount(pItem);
			yield return new WaitForSeconds(0.4f);
		};
	}

	/// <summary>
	/// Compares only the x and y of the sponge with each bubble, within 0.2 units. A near hidden
	/// bubble is shown with its start animation, and the loop continues. A near visible bubble
	/// grows if it has reached its target scale, and the loop then stops.
	/// </summary>
	public void isNearBubble(Vector3 pItemPosition )
	{
		if (BubbleParent != null)
		{
			foreach (Transform child in BubbleParent.transform)
			{
				if (Mathf.Abs(pItemPosition.x - child.position.x) < 0.2f && Mathf.Abs(pItemPosition.y - child.position.y) < 0.2f)
				{		
					if (!child.gameObject.activeSelf)
					{
						child.gameObject.SetActive(true);
						child.GetComponent<BathroomBubbleAnimationPlay>().PlayStartAnimation();
					}
					else
					{
						if (child.gameObject.transform.localScale.x >= child.GetComponent<BathroomBubbleAnimationPlay>().targetScale.x)
						{
							StartCoroutine(child.GetComponent<BathroomBubbleAnimationPlay>().PlayToBigAnimation());
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Counts small bubbles wider than 0.7 in local scale; freshly reset bubbles at 0.01 are not
	/// counted.
	/// </summary>
	public int OpenBubbleCount()
	{
		int count = 0;
		if (mbubbles.Count>0)
		{
			foreach (Transform child in mbubbles)
			{
				if (child.localScale.x > 0.7f)
				{
					count++;
				}
			}
		}
		return count;

	}

	/// <summary>
	/// Shrinks every active child of the bubble parent, both small and other bubbles.
	/// </summary>
	public void DestoryAllBubble()
	{
		if (BubbleParent != null)
		{
			foreach (Transform child in BubbleParent.transform)
			{
				if (child.gameObject.activeSelf)
				{
					StartCoroutine(child.GetComponent<BathroomBubbleAnimationPlay>().PlayToSmallAnimation());
				}
			}
		}
	}


	/// <summary>
	/// Leaves out items already marked IsCompleted in ResetButtons, so only unfinished tools are
	/// returned.
	/// </summary>
	protected override List<GameUIDragDropItem> GetGameUIDragDropItems()
	{
		var pDragDropItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
	    var pResult = new List<GameUIDragDropItem>();
	    foreach (var pItem in pDragDropItems)
	    {
	        if (!pItem.IsCompleted)
	        {
	            pResult.Add(pItem);
	        }
	    }
	    return pResult;
	}

	/// <summary>
	/// AllowUITouch accepts input only in the Play state.
	/// </summary>
	private enum PlayStatus
	{
		None = 0,
		Play = 1,
		PlayingAni = 2,
	}
}
