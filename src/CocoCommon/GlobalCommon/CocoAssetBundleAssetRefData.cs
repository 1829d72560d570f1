using UnityEngine;

/// <summary>
/// A counted reference to an asset of a downloadable bundle. There are no asset bundles here: the asset is
/// loaded from Resources by its name, so it counts as downloaded.
/// </summary>
public class CocoAssetBundleAssetRefData<T> : CocoAssetRefData where T : Object
{
	#region Fields

	private readonly string mAssetName;
	private T mAsset;

	#endregion

	/// <param name="pAssetName">Resources path of the asset.</param>
	public CocoAssetBundleAssetRefData (string pAssetName)
	{
		mAssetName = pAssetName;
	}

	public override bool IsDownloaded {
		get { return true; }
	}

	/// <summary>The asset (loaded if needed), counted as used; null when Resources has none.</summary>
	public T UseAsset ()
	{
		if (mAsset == null)
			mAsset = Resources.Load<T> (mAssetName);
		if (mAsset != null)
			AddUse ();
		return mAsset;
	}

	public void UnuseAsset ()
	{
		RemoveUse ();
	}

	protected override void UnloadData ()
	{
		if (mAsset == null)
			return;
		Resources.UnloadAsset (mAsset);
		mAsset = null;
	}
}
