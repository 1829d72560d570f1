/*
 * Captures one screenshot of a camera view, stamps a watermark into it, writes it as a PNG and
 * shows it in a preview popup where the player can save it to the photo album or close it. Start
 * launches the CaptureScreenshot coroutine. That coroutine renders through CaptureScreen, plays
 * the flash and sound, then waits on flags that the popup callbacks, the iTween completion and
 * LateUpdate clear. Saving may first need Android storage permission, and HandlePermissionRequest
 * passes the answer to LateUpdate through lock-guarded flags. When the wait ends, the popup, the
 * texture and this object are destroyed, and onScreenshotProcessFinished reports whether a save
 * was chosen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using TallenorCommon.GlobalCommon;

using UnityEngine;

/// <summary>
/// RequireComponent guarantees the Animation and AudioSource that CaptureScreenshot fetches with
/// GetComponent for the flash clip and the shutter sound.
/// </summary>
[AddComponentMenu("Game/Common/Screenshot Capture")]
[RequireComponent(typeof (Animation), typeof(AudioSource))]
public class GameScreenshotCapture : MonoBehaviour
{
	/// <summary>
	/// Receives true only when the player chose Save in the preview; false if the storage
	/// permission was then refused.
	/// </summary>
	public delegate void OnScreenshotProcessFinished(bool bSaveNewPhoto);
	/// <summary>
	/// Invoked once, at the very end of CaptureScreenshot, after the popup and this object have
	/// been queued for destruction; with no listener it is skipped.
	/// </summary>
	public OnScreenshotProcessFinished onScreenshotProcessFinished;
	
	///Camera flash clip.
	public AudioClip	captureSound;
	/// <summary>
	/// Drawn over the whole screen, tinted by flashColor, by OnGUI for as long as the flash
	/// animation clip plays.
	/// </summary>
	public Texture2D	flashTexture;
	/// <summary>
	/// Used as a localization key: Localization.Get resolves it first, so each language can load a
	/// different watermark asset.
	/// </summary>
	public String 		watermarkTextureName = "texture_photo_watermark";
	public Color 		flashColor = Color.white;
	
	// private
	bool				mFlashIsShowing;
	 
	// preview panel
	public GameObject	previewPopupObjectPrefab;
	/// <summary>
	/// Transition player on the instantiated preview prefab; its disappear event and the save
	/// shrink tween both end the preview wait.
	/// </summary>
	TallenorUITransitionPlayer mPreviewPopup;
	public bool			mPreviewPopupIsShowing;
	bool				mContentIsShareing;
	
	GameMainController	mMainController;
	GamePluginManager	mPluginManager;
	
	bool isAppear = false;
	bool isSavePhoto = false;
	bool mNeedSaveToAlbum = false;
	Camera targetCamera;
	
	/// <summary>
	/// Start resets the backing field to false, so a value assigned before Start does not survive.
	/// </summary>
	public bool IsSaveToAlbum
	{
		get { return mNeedSaveToAlbum; }
		set { mNeedSaveToAlbum = value; }
	}
	
	bool isProcessSave = false;
	bool mIsWaitingPermission = false;
	
	void  Start ()
	{
		mPluginManager = GamePluginManager.ShareManager;
		mMainController = GameMainController.SharedController;
		
		mNeedSaveToAlbum = false;
		
		// The whole capture and preview flow starts as soon as the component starts, so
		// SetTargetCamera has to be called before the coroutine passes its first end-of-frame
		// wait.
		StartCoroutine(CaptureScreenshot());
	}
	
	void  OnGUI ()
	{
		if (mFlashIsShowing)
		{
			GUI.color = flashColor;
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), flashTexture);
		}
		
		if (isAppear)
		{
			mPreviewPopupIsShowing = false;
		}
	}
	
	public void SetTargetCamera(Camera pCam)
	{
		targetCamera = pCam;
	}
	
	System.Collections.IEnumerator CaptureScreenshot()
	{
		// The main screen mask's collider stays enabled for the whole flow and is turned off only
		// at the end of this coroutine.
		mMainController.MainScreenMask.ColliderEnabled = true;
		
		// We should only read the screen after all rendering is complete
		yield return new WaitForEndOfFrame();
		
		// Without an explicit camera the scene's main camera is used.
		targetCamera = (targetCamera == null ? mMainController.SceneMainCamera : targetCamera);
		
		float ratio = mPluginManager.ScreenshotScaleRatio;
		// The size is scaled and then truncated, e.g. 1920x1080 with ratio 0.5 gives a 960x540
		// capture.
		Texture2D screenshot = CaptureScreen(targetCamera, (int)(Screen.width * ratio), (int)(Screen.height * ratio));
		
		byte[] bytes = screenshot.EncodeToPNG();
		// The PNG overwrites the same path on each capture; SavePhoto and LateUpdate later pass
		// this path to the album plugin.
		File.WriteAllBytes(mMainController.ScreenshotPath, bytes);
		Debug.Log("GameScreenshotCapture->CaptureScreenshot: save screenshot to " + mMainController.ScreenshotPath);
		
		if(mMainController.MusicIsOn){
			GetComponent<AudioSource>().PlayOneShot(captureSound);
		}
		
		mFlashIsShowing = true;
		// The flash flag stays set for exactly the clip's length, and OnGUI draws the flash
		// texture during that time.
		AnimationClip clip = GetComponent<Animation>().GetClip("ScreenshotCapture_Flash");
		GetComponent<Animation>().Play(clip.name);
		yield return new WaitForSeconds(clip.length);
		mFlashIsShowing = false;
		
		// ScreenPopupIsShowing is a slot shared with other popups: the preview waits until it is
		// free, then claims it on the next line.
		while (mMainController.ScreenPopupIsShowing)
		{
			yield return new WaitForEndOfFrame();
		}
		
		mMainController.ScreenPopupIsShowing = true;
		
		// show preview window
		GameObject previewPopupObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, previewPopupObjectPrefab);
		// Tilts the preview 6 degrees around the view axis.
		previewPopupObj.transform.localEulerAngles = new Vector3(0f, 0f, -6f);
		mPreviewPopup = previewPopupObj.GetComponent<TallenorUITransitionPlayer>();
		mPreviewPopup.onUIAppeared += OnPreviewPopupAppeared;
		mPreviewPopup.onUIDisappeared += OnPreviewPopupDisappeared;
		
		GameUIPopupPhotoContent previewPhotoContent = mPreviewPopup.GetComponentInChildren<GameUIPopupPhotoContent>();
		// The popup displays this same texture, so it may only be destroyed after the popup is
		// gone.
		previewPhotoContent.TextureContent = screenshot;
		
		GameUISpriteIDButton[] buttons = mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton button in buttons)
		{
			button.onWidgetClicked += OnPreviewPopupButtonClicked;
			button.onWidgetPressed += OnPreviewPopupButtonPressed;
		}
		
		// Fades to 75% opaque black over 0.3 seconds; OnPopupOutsideClicked fades it back to
		// clear.
		mMainController.ScreenFadeMask(new Color(0f, 0f, 0f, 0.75f), 0.3f);
		mPreviewPopupIsShowing = true;
		mPreviewPopup.Appear();
		
		// Both OnPreviewPopupDisappeared (close) and OnPopupDisappear (save tween finished) clear
		// this flag to end the wait. A save that asked for storage permission also waits for the
		// answer, so LateUpdate can still save the photo.
		while (mPreviewPopupIsShowing || mIsWaitingPermission)
		{
			yield return new WaitForEndOfFrame();
		}
		
		mPreviewPopup.onUIAppeared -= OnPreviewPopupAppeared;
		mPreviewPopup.onUIDisappeared -= OnPreviewPopupDisappeared;
		
		// Destroying the popup before releasing the slot keeps another popup from showing while
		// this one still exists.
		UnityEngine.Object.Destroy(previewPopupObj);
		mMainController.ScreenPopupIsShowing = false;
		
		UnityEngine.Object.Destroy(screenshot);
		// Unity defers destruction to the end of the frame, so the remaining lines of this
		// coroutine still run.
		UnityEngine.Object.Destroy(gameObject);
		
		mMainController.MainScreenMask.ColliderEnabled = false;
		
		if (onScreenshotProcessFinished != null)
		{
			// true only if Save was chosen and storage permission was not refused.
			onScreenshotProcessFinished(isSavePhoto);
		}
	}
		
	System.Collections.IEnumerator CaptureScreenWP8(Camera pCamera, int pWidth, int pHeight)
	{
		Application.CaptureScreenshot(Application.temporaryCachePath + "/tempScreenshot.png");
		Texture2D screenshotTexture = new Texture2D(pWidth, pHeight, TextureFormat.RGB24, false);
		WWW www = new WWW("file://" + Application.persistentDataPath + "/tempScreenshot.png"); 
		
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			screenshotTexture = www.texture;
		}
		
		Texture2D watermarkTexture = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture2D>(Localization.Get(watermarkTextureName));
		// The watermark is stamped only when it fits twice over in both dimensions.
		if (watermarkTexture != null && watermarkTexture.width * 2 <= screenshotTexture.width && watermarkTexture.height * 2 <= screenshotTexture.height)
		{
			int watermarkWidth = watermarkTexture.width;
			int watermarkHeight = watermarkTexture.height;
			// Places the watermark bottom-right, inset by 1/64 of the image size: a 1280x720 image
			// with a 200-wide mark gives X = 1280 - 200 - 20 = 1060 and Y = 11.
			int watermarkX = screenshotTexture.width - watermarkWidth - (screenshotTexture.width / 64);
			int watermarkY = screenshotTexture.height / 64;
			
			Color[] watermarkPixels = watermarkTexture.GetPixels(0, 0, watermarkWidth, watermarkHeight);
			Color[] updatePixels = screenshotTexture.GetPixels(watermarkX, watermarkY, watermarkWidth, watermarkHeight);
			for (int i = 0; i < updatePixels.Length; i++)
			{
				float alpah = watermarkPixels[i].a;
				float bottomAlpah = 1f - alpah;
				
				updatePixels[i].r = watermarkPixels[i].r * alpah + updatePixels[i].r * bottomAlpah;
				updatePixels[i].g = watermarkPixels[i].g * alpah + updatePixels[i].g * bottomAlpah;
				updatePixels[i].b = watermarkPixels[i].b * alpah + updatePixels[i].b * bottomAlpah;
				updatePixels[i].a = alpah + updatePixels[i].a * bottomAlpah;
			}
			
			screenshotTexture.SetPixels(watermarkX, watermarkY, watermarkWidth, watermarkHeight, updatePixels);
		}
		Resources.UnloadAsset(watermarkTexture);
		screenshotTexture.Apply();
	}

	/// <summary>
	/// Renders the camera into a temporary render target of the requested size, copies it into a
	/// CPU-side RGB24 texture, then alpha-blends the watermark into its bottom-right corner.
	/// </summary>
	Texture2D CaptureScreen(Camera pCamera, int pWidth, int pHeight)
	{
		Texture2D screenshotTexture = new Texture2D(pWidth, pHeight,TextureFormat.RGB24,false);
		RenderTexture renderTarget = new RenderTexture(pWidth, pHeight, 24);
		pCamera.targetTexture = renderTarget;
		pCamera.Render();
		
		// ReadPixels copies from the active render target, so the target must be made active
		// first.
		RenderTexture.active = renderTarget;
		screenshotTexture.ReadPixels(new Rect(0, 0, pWidth, pHeight), 0, 0);
		
		// Restoring the camera's target and the active render target before releasing it returns
		// normal rendering to the screen.
		pCamera.targetTexture = null;
		RenderTexture.active = null;
		renderTarget.Release();
		UnityEngine.Object.Destroy(renderTarget);
		
		Texture2D watermarkTexture = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture2D>(Localization.Get(watermarkTextureName));
		if (watermarkTexture != null)
		{
			int watermarkWidth = watermarkTexture.width;
			int watermarkHeight = watermarkTexture.height;
			// Pixel coordinates start at the bottom-left, so this places the watermark 10 pixels
			// in from the right and bottom edges.
			int watermarkX = screenshotTexture.width - watermarkWidth - 10;
			int watermarkY = 10;

			// Both regions have the same size, so index i refers to the same pixel in each array.
			Color[] updatePixels = screenshotTexture.GetPixels(watermarkX, watermarkY, watermarkWidth, watermarkHeight);
			Color[] watermarkPixels = watermarkTexture.GetPixels(0, 0, watermarkWidth, watermarkHeight);
			
			for (int i = 0; i < updatePixels.Length; i++)
			{
				float alpha = watermarkPixels[i].a;
				float bottomAlpha = 1.0f - alpha;
				
				// Standard source-over blend: with watermark alpha 0.5, watermark red 1.0 and
				// screen red 0.2, the result is 1.0 * 0.5 + 0.2 * 0.5 = 0.6.
				updatePixels[i].r = watermarkPixels[i].r * alpha + updatePixels[i].r * bottomAlpha;
				updatePixels[i].g = watermarkPixels[i].g * alpha + updatePixels[i].g * bottomAlpha;
				updatePixels[i].b = watermarkPixels[i].b * alpha + updatePixels[i].b * bottomAlpha;
				updatePixels[i].a = alpha + updatePixels[i].a * bottomAlpha;
			}
			
			screenshotTexture.SetPixels(watermarkX, watermarkY, watermarkWidth, watermarkHeight, updatePixels);
		}
		Resources.UnloadAsset(watermarkTexture);
		// Apply uploads the edited pixels so the preview shows the watermark.
		screenshotTexture.Apply();
		
		return screenshotTexture;
	}

	void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
	{
	}
	
	void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
	{
		// Ends the preview wait in CaptureScreenshot after a normal close transition.
		mPreviewPopupIsShowing = false;
	}
	
	void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		if (!mPreviewPopupIsShowing)
		{
			return;
		}
		
		if (mContentIsShareing)
		{
			return;
		}
		
		OnButtonClicked(pItem);	
		
	}
	
	void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (!mPreviewPopupIsShowing)
		{
			return;
		}
		
		if (mContentIsShareing)
		{
			return;
		}
		
		// Gives press feedback only while the preview is open.
		pItem.Pressed = pIsDown;
		
	}
	
	void OnButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		// Once Save was chosen, taps during the shrink tween change nothing.
		if(isProcessSave)
		{
			return;
		}
		// Cleared on every accepted tap, so only the Save branch leaves it true.
		isSavePhoto = false;
		// The cast holds because CaptureScreenshot subscribes this chain only on
		// GameUISpriteIDButton instances.
		GameUISpriteIDButton btn = (GameUISpriteIDButton)pItem;
		GameButtonId id = btn.buttonId;
		
		switch(id)
		{
		case GameButtonId.Common_Close:
			isSavePhoto = false;
			OnPopupOutsideClicked(false);
			break;
			
		case GameButtonId.Photo_Save:
			
			if(!isProcessSave)
			{
				isProcessSave = true;
				isSavePhoto = true;
				
				OnPopupOutsideClicked(true);
			}
			
		break;
		}
	}
	
	/// <summary>
	/// Shared by the Close button and ProcessBackEvent; for a save it starts the album save and the
	/// shrink tween, otherwise it plays the normal close transition. Either way it fades the screen
	/// mask back to clear.
	/// </summary>
	void OnPopupOutsideClicked(bool pSavePhoto)
	{
		if (!mPreviewPopupIsShowing)
		{
			return;
		}
		
		if (mContentIsShareing)
		{
			return;
		}
		
		// Only the Save button saves; Back during the save shrink tween leaves the shrink to end it.
		if(pSavePhoto)
		{
			// 保存
			SavePhoto(mMainController.ScreenshotPath);
			DisappearMove();

		}
		else if(!isProcessSave)
		{
			mPreviewPopup.Disappear();
		}
		
		mMainController.ScreenFadeMask(Color.clear, 0.3f);
	}
	
	public void ProcessBackEvent()
	{
		OnPopupOutsideClicked(false);
	}
	
	GameObject mScaleToZeroObj;
	
	/// <summary>
	/// Shrinks the preview toward the DisappearTopRight anchor by reparenting it under a new pivot
	/// at that anchor's position and scaling the pivot to 0.01 over 0.4 seconds.
	/// </summary>
	void DisappearMove()
	{
		GameObject disappearAnchor = GameObject.Find("DisappearTopRight");
		Vector3 anchorPos = disappearAnchor.transform.TransformPoint(Vector3.zero);
		GameObject topRight = new GameObject("topRight");
		mScaleToZeroObj = topRight;
		topRight.transform.position = anchorPos;
		mPreviewPopup.transform.parent = topRight.transform;
		// Frees the shared popup slot while the shrink is still running.
		mMainController.ScreenPopupIsShowing = false;
		
		// iTween invokes OnPopupDisappear on this object by name when the tween completes.
		iTween.ScaleTo(topRight, iTween.Hash("scale", new Vector3(0.01f, 0.01f, 0.01f), "time", 0.4f, "easetype", iTween.EaseType.easeInSine,
			"oncomplete", "OnPopupDisappear", "oncompletetarget", this.gameObject));
	}
	
	/// <summary>
	/// Ends the save path: clearing the flag ends the preview wait, and destroying the pivot also
	/// removes the preview parented under it.
	/// </summary>
	void OnPopupDisappear()
	{
		isProcessSave = false;
		mPreviewPopupIsShowing = false;
		
		UnityEngine.Object.Destroy(mScaleToZeroObj);
	}
	
	void OnSaveFailed()
	{
		isSavePhoto = false;
	}
	
	/// <summary>
	/// Saves at once when both storage permissions are already granted; otherwise it requests them
	/// and the save waits for HandlePermissionRequest and LateUpdate.
	/// </summary>
	void SavePhoto(string photoPath)
	{
		Debug.Log("Dev->GameScreenshotCapture->SavePhoto->0");
		if(AndroidPermissionsWrapper.Instance.CheckSelfPermission("android.permission.READ_EXTERNAL_STORAGE")
			&& AndroidPermissionsWrapper.Instance.CheckSelfPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
		{
			Debug.Log("Dev->GameScreenshotCapture->SavePhoto->1");
			StartCoroutine(GamePluginManager.ShareManager.PhotoAlbumSaveImage(photoPath, null));
		}
		else
		{
			Debug.Log("Dev->GameScreenshotCapture->SavePhoto->2");
			RequestCameraPermissions();
		}
	}
	
	private void RequestCameraPermissions()
	{
		Debug.Log("Dev->GameScreenshotCapture->RequestCameraPermissions->0");
		// Set before the request goes out, so the preview wait in CaptureScreenshot cannot end
		// before the answer arrives.
		mIsWaitingPermission = true;
        AndroidPermissionsWrapper.Instance.OnRequestPermissionsResultEvent += HandlePermissionRequest;
        Debug.Log("Dev->GameScreenshotCapture->RequestCameraPermissions->1");
        AndroidPermissionsWrapper.Instance.RequestPermissions(new string[]
                                    {                                      
                                        "android.permission.READ_EXTERNAL_STORAGE",
        								"android.permission.WRITE_EXTERNAL_STORAGE"
                                    });
        Debug.Log("Dev->GameScreenshotCapture->RequestCameraPermissions->2");
	}
	
	/// <summary>
	/// Handles a single answer: it unsubscribes first and sets _permissionAnswered last. The save
	/// itself is deferred to LateUpdate, so StartCoroutine runs from this component's update loop
	/// rather than inside the callback.
	/// </summary>
	private void HandlePermissionRequest(string[] permissions, bool[] isGranted)
    {
        Debug.Log("Dev->GameScreenshotCapture->HandlePermissionRequest->0");
        //stop handling the event
        AndroidPermissionsWrapper.Instance.OnRequestPermissionsResultEvent -= HandlePermissionRequest;
        if (WasPermissionGranted("android.permission.READ_EXTERNAL_STORAGE", permissions, isGranted)
        	&& WasPermissionGranted("android.permission.WRITE_EXTERNAL_STORAGE", permissions, isGranted))
        {
        	Debug.Log("Dev->GameScreenshotCapture->HandlePermissionRequest->1");
            lock (this)
            {
	            _savePhotoOnNextUpdate = true;
            }
        }
        else
        {
            // Refusal turns isSavePhoto false, so the finish callback reports no save.
            OnSaveFailed();
        }
        lock (this)
        {
            _permissionAnswered = true;
        }
    }
    
    /// <summary>
    /// Takes and clears the pending-save flag under the lock, so each grant starts exactly one
    /// save. It also drops the permission wait once an answer has arrived.
    /// </summary>
    void LateUpdate()
	{
		bool savePhoto = false;
		
		lock (this)
		{
			savePhoto = _savePhotoOnNextUpdate;
			_savePhotoOnNextUpdate = false;
			mIsWaitingPermission = mIsWaitingPermission && !_permissionAnswered;
		}
		
		if (savePhoto)
		{
			StartCoroutine(GamePluginManager.ShareManager.PhotoAlbumSaveImage(mMainController.ScreenshotPath, null));
		}
	}
    
    /// <summary>
    /// Linear search returning the result of the first matching entry; a permission absent from the
    /// answer, or an empty answer, counts as not granted.
    /// </summary>
    private bool WasPermissionGranted(string permission, string[] permissions, bool[] isGranted)
    {
    	Debug.Log("Dev->GameScreenshotCapture->WasPermissionGranted->0");
        for (int i = 0; i < permissions.Length; ++i)
        {
            if (permissions[i] == permission)
            {
                return isGranted[i];
            }
        }
        Debug.Log("Dev->GameScreenshotCapture->WasPermissionGranted->1");
        return false;
    }

    /// <summary>
    /// Written by HandlePermissionRequest and consumed by LateUpdate; both accesses take the lock
    /// on this object.
    /// </summary>
    private bool _savePhotoOnNextUpdate = false;
    private bool _permissionAnswered = false;
}
