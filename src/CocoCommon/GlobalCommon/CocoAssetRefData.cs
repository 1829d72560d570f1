/// <summary>
/// A counted reference to one asset: users take it (Use) and give it back (Unuse); CleanAllUnusedDatas then
/// unloads what nobody uses any more. IsDownloaded tells whether the asset can be taken now.
/// </summary>
public abstract class CocoAssetRefData
{
	#region Fields

	private int mUseCount;

	#endregion

	/// <summary>True when the asset is where it can be loaded from.</summary>
	public abstract bool IsDownloaded { get; }

	/// <summary>How many users hold the asset.</summary>
	protected int UseCount {
		get { return mUseCount; }
	}

	protected void AddUse ()
	{
		mUseCount++;
	}

	/// <summary>One user less; more gives back than takes are ignored.</summary>
	protected void RemoveUse ()
	{
		if (mUseCount > 0)
			mUseCount--;
	}

	/// <summary>Unloads the loaded data of this reference that nobody uses (use count 0).</summary>
	public void CleanAllUnusedDatas ()
	{
		if (mUseCount == 0)
			UnloadData ();
	}

	/// <summary>Unloads the loaded asset, if any.</summary>
	protected abstract void UnloadData ();
}
