using UnityEngine;

/// <summary>
/// The content of a store product's preview popup: the product's picture and its (already localised) title.
/// </summary>
[AddComponentMenu("Game/UI/Popup Store Product Content")]
public class GameUIPopupStoreProductContent : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// Where the picture shows; when not set, the UITexture on or under this object.
	/// </summary>
	public UITexture contentTexture;

	/// <summary>
	/// Where the title shows; when not set, the UILabel on or under this object.
	/// </summary>
	public UILabel contentTitleLabel;

	#endregion

	#region Content

	public Texture2D ContentTexture
	{
		get
		{
			UITexture tTexture = TextureWidget;
			return tTexture != null ? tTexture.mainTexture as Texture2D : null;
		}
		set
		{
			UITexture tTexture = TextureWidget;
			if (tTexture != null)
			{
				tTexture.mainTexture = value;
			}
		}
	}

	public string ContentTitle
	{
		get
		{
			UILabel tLabel = TitleLabel;
			return tLabel != null ? tLabel.text : string.Empty;
		}
		set
		{
			UILabel tLabel = TitleLabel;
			if (tLabel != null)
			{
				tLabel.text = value;
			}
		}
	}

	private UITexture TextureWidget
	{
		get
		{
			if (contentTexture == null)
			{
				contentTexture = GetComponentInChildren<UITexture>(true);
			}
			return contentTexture;
		}
	}

	private UILabel TitleLabel
	{
		get
		{
			if (contentTitleLabel == null)
			{
				contentTitleLabel = GetComponentInChildren<UILabel>(true);
			}
			return contentTitleLabel;
		}
	}

	#endregion
}
