using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Binds one UITexture to one asset node and loads that node's texture into it; the asset is marked
/// used on load and unused on clean, so the two must stay paired.
/// </summary>
class SceneImageBackground
{
	private UITexture mUiBackground = null;
	private LinkedListNode<CocoAssetRefData> mLinkedAssetDataNode = null;
	private bool mIsCleaned = false;
	private Coroutine mLoadCoroutine = null;
	
	private GamePhotoSceneBgController mPhotoBgController = null;
	
 	public SceneImageBackground(GamePhotoSceneBgController pPhotoBgController, UITexture pUiBackground, LinkedListNode<CocoAssetRefData> pLinkedAssetDataNode)
	{
		mUiBackground = pUiBackground;
		mLinkedAssetDataNode = pLinkedAssetDataNode;
		mIsCleaned = false;
		
		mPhotoBgController = pPhotoBgController;
		// Loading starts at construction and runs on the controller, so this object needs no
		// MonoBehaviour of its own.
		mLoadCoroutine = mPhotoBgController.StartCoroutine(LoadBackgroundTexture());
	}
	
	public void CleanBackground()
	{
		// An empty texture means nothing was used yet, so there is nothing to release; this also
		// keeps a second clean from releasing twice. A load still waiting for its download is
		// marked cleaned too, so it never applies a texture that would not be released.
		if (mUiBackground.mainTexture == null)
		{
			mIsCleaned = true;
			return;
		}
		
		//Clean Background
		mUiBackground.mainTexture = null;
		//Cleann Assets
		CocoAssetRefData refData = mLinkedAssetDataNode.Value;
		if (refData != null)
		{
			if (refData is CocoAssetBundleAssetRefData<Texture2D>)
			{
                CocoAssetBundleAssetRefData<Texture2D> bundleRefData = (CocoAssetBundleAssetRefData<Texture2D>)refData;
                bundleRefData.UnuseAsset();
			}
			else if (refData is CocoTextureRefData)
			{
                CocoTextureRefData textureRefData = (CocoTextureRefData)refData;
				textureRefData.UnuseTexture();
			}
			refData.CleanAllUnusedDatas();
		}
		
		// Set after releasing so a load still waiting for its download skips applying a texture it
		// would never release.
		mIsCleaned = true;
	}
	
	public UITexture UiBackground
	{
		get
		{
			return mUiBackground;
		}
	}
	
	public LinkedListNode<CocoAssetRefData> LinkedAssetDataNode
	{
		get
		{
			return mLinkedAssetDataNode;
		}
	}
	
	public bool BackgroundIsUpdated
	{
		get
		{
			return (mUiBackground.mainTexture != null);
		}
	}
	
    public void SwitchLinkedAssetDataNode(LinkedListNode<CocoAssetRefData> pAssetDataNode)
	{
		// Re-assigning the same node would release and then reload the same texture for nothing.
		if (pAssetDataNode == mLinkedAssetDataNode)
		{
			return;
		}
		
		CleanBackground();
		
		// The previous load may still wait for its download; stopped so it never applies to the new node.
		if (mLoadCoroutine != null)
		{
			mPhotoBgController.StopCoroutine(mLoadCoroutine);
		}
		// Cleared after CleanBackground so the new load is allowed to apply its texture.
		mIsCleaned = false;
		mLinkedAssetDataNode = pAssetDataNode;
		mLoadCoroutine = mPhotoBgController.StartCoroutine(LoadBackgroundTexture());
	}
	
	private IEnumerator LoadBackgroundTexture()
    {
		if (mLinkedAssetDataNode == null)
		{
			yield break;
		}
		CocoAssetRefData assetData = mLinkedAssetDataNode.Value;
		if (assetData == null)
		{
			yield break;
		}
		
		// Plain textures are ready at once; only bundle assets must wait for their download.
		if (assetData is CocoTextureRefData)
		{
		}
		else
		{
			//Wait for bundle downloaded
			while (!assetData.IsDownloaded)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		//If texture is cleaned, needless update
		if (!mIsCleaned)
		{
			UpdateBackgroundTexture();
		}
		// Requested even when the load was skipped, so released assets can still be freed.
		GameMainController.SharedController.RequestCleanAssets();
    }
	
	private void UpdateBackgroundTexture()
    {
        Texture2D loadedTexture = null;
        if (mLinkedAssetDataNode.Value is CocoAssetBundleAssetRefData<Texture2D>)
        {
            CocoAssetBundleAssetRefData<Texture2D> bundleRefData = (CocoAssetBundleAssetRefData<Texture2D>)mLinkedAssetDataNode.Value;
            loadedTexture = bundleRefData.UseAsset();
        }
        else if (mLinkedAssetDataNode.Value is CocoTextureRefData)
        {
            CocoTextureRefData textureRefData = (CocoTextureRefData)mLinkedAssetDataNode.Value;
            loadedTexture = textureRefData.UseTexture();
        }			
		
		if (loadedTexture != null && mUiBackground != null)
		{
			mUiBackground.mainTexture = loadedTexture;
			mUiBackground.name = loadedTexture.name;
		
            // Normalize background texture for background scale
            CocoCommon.GlobalCommon.CocoGlobalDefs.NormalizeUITextureUVRect(mUiBackground, false);

			
		}
    }
}
