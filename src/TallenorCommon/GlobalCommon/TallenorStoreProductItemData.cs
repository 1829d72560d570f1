namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// A product of the store: its store identifier, title, button data, preview picture and the contents it
	/// gives. The store layer sets the price with SetPriceInfo once the store has answered, and calls
	/// ObtainContents when a purchase or a restore succeeds.
	/// </summary>
	public class TallenorStoreProductItemData
	{
		#region Fields

		private readonly string mPrefix;
		private readonly string mName;
		private readonly string mTitle;
		private readonly TallenorUIWidgetData mUIData;
		private readonly string mUIPreviewTexture;
		private readonly TallenorStoreProductItemContentBaseData[] mContents;
		private string mPrice;
		private string mCurrencySymbol;

		#endregion

		/// <param name="pPrefix">Start of the store identifier shared by the app's products (e.g. "com.company.app.").</param>
		/// <param name="pBundleId">The product's own part of the identifier; also its Name.</param>
		public TallenorStoreProductItemData (string pPrefix, string pBundleId, string pTitle, TallenorUIWidgetData pUiData, string pUiPreviewTexture, TallenorStoreProductItemContentBaseData[] pContents)
		{
			mPrefix = pPrefix ?? string.Empty;
			mName = pBundleId ?? string.Empty;
			mTitle = pTitle;
			mUIData = pUiData;
			mUIPreviewTexture = pUiPreviewTexture;
			mContents = pContents ?? new TallenorStoreProductItemContentBaseData[0];
		}

		#region Properties

		/// <summary>The store identifier: prefix + the product's own id.</summary>
		public string BundleId {
			get { return mPrefix + mName; }
		}

		/// <summary>The product's own id, without the prefix.</summary>
		public string Name {
			get { return mName; }
		}

		/// <summary>The title's localization key.</summary>
		public string Title {
			get { return mTitle; }
		}

		public TallenorUIWidgetData UIData {
			get { return mUIData; }
		}

		/// <summary>Resources path of the preview picture; may be empty.</summary>
		public string UIPreviewTexture {
			get { return mUIPreviewTexture; }
		}

		/// <summary>The price text from the store, without the currency symbol; null until known.</summary>
		public string Price {
			get { return mPrice; }
		}

		public string CurrencySymbol {
			get { return mCurrencySymbol; }
		}

		/// <summary>True when every content is obtained (so also for a product with no contents).</summary>
		public bool IsContentsObtained {
			get {
				foreach (TallenorStoreProductItemContentBaseData tContent in mContents)
					if (tContent != null && !tContent.IsObtained ())
						return false;
				return true;
			}
		}

		#endregion

		#region Store

		public void SetPriceInfo (string pPrice, string pCurrencySymbol)
		{
			mPrice = pPrice;
			mCurrencySymbol = pCurrencySymbol;
		}

		/// <summary>Obtains each content; pIsPurchasedNew: true for a new purchase, false for a restore.</summary>
		public void ObtainContents (bool pIsPurchasedNew)
		{
			foreach (TallenorStoreProductItemContentBaseData tContent in mContents)
				if (tContent != null)
					tContent.Obtain (pIsPurchasedNew);
		}

		#endregion
	}
}
