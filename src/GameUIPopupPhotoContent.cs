using UnityEngine;

/// <summary>
/// The picture area of the photo preview popup: shows the screenshot it is given.
/// </summary>
[AddComponentMenu("Game/UI/Popup Photo Content")]
public class GameUIPopupPhotoContent : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// Where the photo shows; when not set, the UITexture on or under this object.
	/// </summary>
	public UITexture photoTexture;

	#endregion

	#region Content

	public Texture2D TextureContent
	{
		get
		{
			UITexture tTexture = PhotoTexture;
			return tTexture != null ? tTexture.mainTexture as Texture2D : null;
		}
		set
		{
			UITexture tTexture = PhotoTexture;
			if (tTexture == null)
			{
				Debug.LogWarning("GameUIPopupPhotoContent: no UITexture to show the photo in.");
				return;
			}
			tTexture.mainTexture = value;
			tTexture.uvRect = new Rect(0f, 0f, 1f, 1f);
		}
	}

	private UITexture PhotoTexture
	{
		get
		{
			if (photoTexture == null)
			{
				photoTexture = GetComponentInChildren<UITexture>(true);
			}
			return photoTexture;
		}
	}

	#endregion
}
