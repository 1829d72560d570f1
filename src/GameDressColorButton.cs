/*
 * Drives a colour bar that tints the currently selected dress item through the "_Discolor"
 * material property. It is a lazily created singleton. Init finds the panel tagged "UIPanel_Color"
 * and routes every sprite-ID button's click to one handler. Setting ItemData fetches the item's
 * dressed renderer from TallenorDressController and records, per item name, the first colour it
 * saw as the default and the latest colour as the current one. It then reselects the button that
 * matches. Init must run first, because it creates both dictionaries that ItemData, clicks and
 * UpdateButtonState read.
 */
using UnityEngine;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using System.Collections.Generic;
using CustomEnums;
using System;


public class GameDressColorButton
{
    private GameObject mDressColorObj;
    private Animation mColorBarAnim;
    private SkinnedMeshRenderer mSkinnedMeshRenderer;
    private TallenorDressIconCategoryItemData mItemData;

    /// <summary>
    /// Keyed by item name; filled only the first time an item is assigned and never overwritten, so
    /// it keeps the colour the item had before any tinting.
    /// </summary>
    private Dictionary<string, Color> mStyleItemDefaultColor;
    /// <summary>
    /// Latest colour per item name, written both on assignment and on every click;
    /// UpdateButtonState maps it back to a button.
    /// </summary>
    private Dictionary<string, Color> mStyleItemSetColor;
    private TallenorUIWidget<TallenorUISpriteButtonData> mCurrSelectedColorButton;
    private TallenorUIWidget<TallenorUISpriteButtonData> mDefaultColorButton;

    // static instance
    private static GameDressColorButton mColorController = null;
    /// <summary>
    /// Created on first access without calling Init, so callers must call Init themselves before
    /// using the instance.
    /// </summary>
    public static GameDressColorButton SharedController
    {
        get
        {
            if (mColorController == null)
            {
                mColorController = new GameDressColorButton();
            }
            return mColorController;
        }
    }

    public void Init()
    {
        mStyleItemDefaultColor = new Dictionary<string, Color>();
        mStyleItemSetColor = new Dictionary<string, Color>();
        mDressColorObj = GameObject.FindWithTag("UIPanel_Color");
        if (mDressColorObj)
        {
            mColorBarAnim = mDressColorObj.GetComponentInChildren<Animation>();
        }
        
        foreach (GameUISpriteIDButton button in mDressColorObj.GetComponentsInChildren<GameUISpriteIDButton>())
        {
            button.onWidgetClicked += OnSpriteButtonClicked;
            if (button.buttonId == GameButtonId.Dress_Color_Default)
            {
                // The setter also marks this button as pressed and as the current selection, so the
                // default colour shows as selected until a memory lookup or a click picks another.
                defaultColorButton = button;
            }
        }
    }

    public TallenorDressIconCategoryItemData ItemData
    {
        get { return mItemData; }
        set
        {
            // UpdateSkinnedMeshRenderer only looks up a renderer while this is null, so clearing
            // it forces a fresh lookup for the new item.
            mSkinnedMeshRenderer = null;
            mItemData = value;
            UpdateSkinnedMeshRenderer();

            string name = mItemData.itemInfo.name;

            // store default color
            if (!mStyleItemDefaultColor.ContainsKey(name) && mSkinnedMeshRenderer != null)
            {
                mStyleItemDefaultColor.Add(name, mSkinnedMeshRenderer.material.GetColor("_Discolor"));
            }

            // store current color
            if (mSkinnedMeshRenderer != null)
            {
                // Reads only the first material's colour, while ChangeCurrentItemColor writes to
                // every material on the renderer.
                mStyleItemSetColor[mItemData.itemInfo.name] = mSkinnedMeshRenderer.material.GetColor("_Discolor");
            }

            UpdateButtonState();
        }
    }

    /// <summary>
    /// Last requested visibility; it lets ShowColorBar skip replaying the animation when the state
    /// does not change.
    /// </summary>
    private bool isBarShow { get; set; }

    public void ShowColorBar(bool pShow)
    {
        if (mColorBarAnim == null)
        {
            return;
        }

        // Hiding drops the item, so the UpdateButtonState call below returns false and leaves the
        // button selection as it was.
        if (!pShow)
        {
            mSkinnedMeshRenderer = null;
            mItemData = null;
        }

        // Runs before the unchanged-visibility early return, so buttons resync even when the bar
        // is already in the requested state.
        UpdateButtonState();

        if (isBarShow == pShow)
        {
            return;
        }
        else
        {
            isBarShow = pShow;
        }

        string clipName = isBarShow ? "Panel_DressColorBar_Appear" : "Panel_DressColorBar_Disappear";
        mColorBarAnim.Play(clipName);
    }


    private void ChangeCurrentItemColor(Color pColor)
    {
        UpdateSkinnedMeshRenderer();

        if (mSkinnedMeshRenderer == null)
        {
            Debug.LogWarning("Can't find SkinnedMeshRenderer for ColorSlider");
            return;
        }

        foreach (Material mat in mSkinnedMeshRenderer.materials)
        {
            mat.SetColor("_Discolor", pColor);
        }

        // Recording the colour lets the next ItemData assignment or UpdateButtonState reselect
        // this button.
        mStyleItemSetColor[mItemData.itemInfo.name] = pColor;
    }


    private void UpdateSkinnedMeshRenderer()
    {
        // Only resolves a renderer for an item currently present in the controller's
        // dressed-renderer map; otherwise the field stays null.
        if (mSkinnedMeshRenderer == null && mItemData != null && TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers.ContainsKey(mItemData.itemInfo.name))
        {
            mSkinnedMeshRenderer = TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers[mItemData.itemInfo.name];
        }
    }

    /// <summary>
    /// Unpresses the previous selection and hides its first child sprite, then presses and shows
    /// the same child on pButton; passing null only deselects.
    /// </summary>
    private void SwitchColorButton(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (mCurrSelectedColorButton != null)
        {
            mCurrSelectedColorButton.Pressed = false;
            // Disable Sprite
            Transform spriteTrans = mCurrSelectedColorButton.transform.GetChild(0);
            if (spriteTrans)
            {
                spriteTrans.gameObject.SetActive(false);
            }
        }

        mCurrSelectedColorButton = pButton;

        if (mCurrSelectedColorButton != null)
        {
            mCurrSelectedColorButton.Pressed = true;
            // Enable Sprite
            Transform spriteTrans = mCurrSelectedColorButton.transform.GetChild(0);
            if (spriteTrans)
            {
                spriteTrans.gameObject.SetActive(true);
            }
        }
    }

    protected virtual void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (!isBarShow)
        {
            return;
        }

        // Selection switches before the identifier check, so a button that is not an
        // IGameUIButtonIdentifier still gets highlighted.
        SwitchColorButton(pButton);

        var pItem = pButton as IGameUIButtonIdentifier;
        if (pItem == null)
        {
            return;
        }


        // Analytics label; an unmatched ID keeps "green", changes no colour, and still sends the
        // event.
        string colorType = "green";

        switch (pItem.ButtonId)
        {
            case GameButtonId.Dress_Color_Green:
                colorType = "green";
                ChangeCurrentItemColor(Color.green);
                break;
            case GameButtonId.Dress_Color_Blue:
                colorType = "blue";
                ChangeCurrentItemColor(Color.blue);
                break;
            case GameButtonId.Dress_Color_Yellow:
                colorType = "yellow";
                ChangeCurrentItemColor(Color.yellow);
                break;
            case GameButtonId.Dress_Color_Red:
                colorType = "red";
                ChangeCurrentItemColor(Color.red);
                break;
            case GameButtonId.Dress_Color_Default:
                colorType = "default";
                ChangeCurrentItemColor(GetDefaultColor());
                break;
            default:
                break;
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Click", colorType);
        TallenorAdRewardController.SharedController.ActivitiesNumberCount("Dress_up_colors", parameters);
    }

    private Color GetDefaultColor()
    {
        Color defaultColor = new Color();
        if (mItemData != null && mStyleItemDefaultColor.ContainsKey(mItemData.itemInfo.name))
        {
            defaultColor = mStyleItemDefaultColor[mItemData.itemInfo.name];
            // Alpha is forced to 0; clicking Default stores this alpha-0 colour, so
            // UpdateButtonState's comparison with GetDefaultColor matches it again. Example:
            // recorded (1, 0.5, 0.2, 1) returns (1, 0.5, 0.2, 0); an unknown item returns (0, 0,
            // 0, 0).
            defaultColor.a = 0;
        }

        return defaultColor;
    }

    /// <summary>
    /// Presses the button and makes it current without toggling its child sprite, unlike
    /// SwitchColorButton.
    /// </summary>
    TallenorUIWidget<TallenorUISpriteButtonData> defaultColorButton
    {
        get { return mDefaultColorButton; }
        set 
        {
            mDefaultColorButton = value;
            mDefaultColorButton.Pressed = true;
            mCurrSelectedColorButton = mDefaultColorButton;
        }
    }

    public bool UpdateButtonState()
    {
        if (mItemData == null)
        {
            return false;
        }

        // read saved color
        Color theMemoryColor = new Color();
        if (mStyleItemSetColor.ContainsKey(mItemData.itemInfo.name))
        {
            theMemoryColor = mStyleItemSetColor[mItemData.itemInfo.name];
        }

        // Preset colours are checked by exact equality first; a saved colour that matches none of
        // them falls back to Default, as does an item with nothing saved.
        GameButtonId theMemoryIndex = GameButtonId.Dress_Color_Default;
        if (theMemoryColor.Equals(Color.green))
        {
            theMemoryIndex = GameButtonId.Dress_Color_Green;
        }
        else if (theMemoryColor.Equals(Color.blue))
        {
            theMemoryIndex = GameButtonId.Dress_Color_Blue;
        }
        else if (theMemoryColor.Equals(Color.yellow))
        {
            theMemoryIndex = GameButtonId.Dress_Color_Yellow;
        }
        else if (theMemoryColor.Equals(Color.red))
        {
            theMemoryIndex = GameButtonId.Dress_Color_Red;
        }
        else if (theMemoryColor.Equals(GetDefaultColor()))
        {
            theMemoryIndex = GameButtonId.Dress_Color_Default;
        }

        // Reset SpriteButton status
        foreach (GameUISpriteIDButton button in mDressColorObj.GetComponentsInChildren<GameUISpriteIDButton>())
        {
            // If no button carries the chosen ID, the previous selection stays as it is.
            if (button.buttonId == theMemoryIndex)
            {
                SwitchColorButton(button);
            }
        }

        return true;
    }
}
