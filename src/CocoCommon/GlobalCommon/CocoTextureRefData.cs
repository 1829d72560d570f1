using UnityEngine;

/// <summary>A counted reference to a Texture2D in Resources, loaded on first use.</summary>
public class CocoTextureRefData : CocoAssetRefData
{
	#region Fields

	private readonly string mTextureName;
	private Texture2D mTexture;

	#endregion

	/// <param name="pTextureName">Resources path of the texture.</param>
	public CocoTextureRefData (string pTextureName)
	{
		mTextureName = pTextureName;
	}

	/// <summary>Resources are in the app: always there.</summary>
	public override bool IsDownloaded {
		get { return true; }
	}

	/// <summary>The texture (loaded if needed), counted as used; null when Resources has none.</summary>
	public Texture2D UseTexture ()
	{
		if (mTexture == null)
			mTexture = Resources.Load<Texture2D> (mTextureName);
		if (mTexture != null)
			AddUse ();
		return mTexture;
	}

	public void UnuseTexture ()
	{
		RemoveUse ();
	}

	protected override void UnloadData ()
	{
		if (mTexture == null)
			return;
		Resources.UnloadAsset (mTexture);
		mTexture = null;
	}
}
