/*
 * Store button that shows a product's sprite, price and title. Setting StoreProductData copies the
 * product's sprite data into the button and refreshes the labels. Init finds the labels among its
 * children by name when they were not assigned, and Depth keeps the labels drawn above the sprite.
 * GameStoreProductItemData adds a title shown once a product's contents are owned.
 */
using UnityEngine;
using TallenorCommon.GlobalCommon;
using System;

public class GameUIStoreProductSpriteButton : TallenorUISpriteButton {
  public UILabel priceLabel;
  public UILabel titleLabel;

  private TallenorStoreProductItemData mProductData;
  
  /// <summary>
  /// Setting the product also applies its sprite and refreshes the price label; mProductData.UIData
  /// must be a TallenorUISpriteButtonData. Setting null (a product not in the list) leaves the sprite and label as they are.
  /// </summary>
  public TallenorStoreProductItemData StoreProductData
  {
    get { return mProductData; }
    set
    {
      mProductData = value;
      if (mProductData == null)
        return;
      contentData = (TallenorUISpriteButtonData)mProductData.UIData;
      target.spriteName = contentData.normalSprite;
            UpdatePriceLabel();
    }
  }

    /// <summary>
    /// Updates the price label.
    /// </summary>
  public void UpdatePriceLabel()
    { 
        if (mProductData == null)
            return;

        if (priceLabel == null)
            return;

      // Owned contents show the localized "unlocked" text with zero letter spacing; an empty price
      // shows nothing; otherwise the currency symbol goes before the price.
      if (mProductData.IsContentsObtained)
      {
        priceLabel.text = Localization.Get("txt_store_product_unlocked");
        priceLabel.spacingX = 0;
      }
      else if (string.IsNullOrEmpty(mProductData.Price))
      {
        priceLabel.text = string.Empty;
      }
      else
      {
        priceLabel.text = mProductData.CurrencySymbol + mProductData.Price;
      }
      priceLabel.MakePixelPerfect();

      if (titleLabel != null) {
        string titleLabelText = Localization.Get(mProductData.Title);
        titleLabel.text = titleLabelText;
        // For owned GameStoreProductItemData with a non-empty localized obtained title, the price
        // label is hidden and the title moves to x 8 on the price label's row, showing the
        // obtained title instead.
        if (mProductData.IsContentsObtained && (mProductData is GameStoreProductItemData)) {
	      GameStoreProductItemData item = (mProductData as GameStoreProductItemData);
	      string itemObtainedTitle = Localization.Get(item.obtainedTitle);
	      if (!string.IsNullOrEmpty(itemObtainedTitle)) {
	        priceLabel.gameObject.SetActive(false);
            titleLabelText = itemObtainedTitle;
	        Vector3 priceLabelPos = priceLabel.transform.localPosition;
	        titleLabel.transform.localPosition = new Vector3(8f, priceLabelPos.y, priceLabelPos.z);
          }
        }
        titleLabel.text = titleLabelText;
      }
    }

    /// <summary>
    /// Labels go one level above the button, so a depth of 5 puts both labels at 6.
    /// </summary>
    public override int Depth {
    get {
      return base.Depth;
    }
    set {
      base.Depth = value;
      if (priceLabel != null) {
        priceLabel.depth = value + 1;
      }
      if (titleLabel != null) {
        titleLabel.depth = value + 1;
      }
    }
  }

  /// <summary>
  /// Write-only: sets the atlas the target sprite draws from.
  /// </summary>
  public UIAtlas UiAtlas
  {
    set { target.atlas = value; }
  }

  protected override void Init()
  {
    base.Init();

    // The search runs only when priceLabel is unassigned, and then also fills an empty titleLabel.
    // The first child whose lowercased name contains "price" becomes the price label. Because of
    // the else-if, a name such as "PriceTitle" is taken as the price label.
    if (priceLabel == null)
    {
      UILabel[] labels = GetComponentsInChildren<UILabel>();
      foreach (UILabel label in labels)
      {
        string labelName = label.name.ToLower();
        if (priceLabel == null && labelName.Contains("price"))
        {
          priceLabel = label;
        }
        else if (titleLabel == null && labelName.Contains("title"))
        {
          titleLabel = label;
        }
      }
    }
  }
}

/// <summary>
/// Product data with obtainedTitle, a localization key that UpdatePriceLabel shows in place of the
/// price once the contents are obtained.
/// </summary>
class GameStoreProductItemData : TallenorStoreProductItemData {
  public string obtainedTitle;

  public GameStoreProductItemData(
    string pPrefix,
    string pBundleId,
    string pTitle,
    TallenorUIWidgetData pUiData,
    string pUiPreviewTexture,
    TallenorStoreProductItemContentBaseData[] pContents,
    string pObtainedTitle
  ) : base (pPrefix, pBundleId, pTitle, pUiData, pUiPreviewTexture, pContents) {
    obtainedTitle = pObtainedTitle;
  }
}
