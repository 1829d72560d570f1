using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TallenorCommon.SceneManagement
{
	/// <summary>
	/// A scene run by its controller: Init (element and gesture types), then, once the level that Init asked for
	/// has loaded, the owned roots with InitBackground/InitContent/InitUI, ProcessWhenSceneInited and PlayStart;
	/// PlayUpdate each frame while playing; PlayEnd hands the scene back to the controller, which calls Clean.
	/// Gestures reach ProcessScene* only while the scene plays, touch is allowed and the type is valid.
	/// </summary>
	public abstract class TallenorSceneManagerBase : MonoBehaviour
	{
		[Flags]
		public enum SceneElementType
		{
			None = 0,
			UI = 1,
			Content = 2,
			Background = 4
		}

		#region Fields

		public GameObject uiRootObjectPrefab;
		public GameObject contentRootObjectPrefab;
		public GameObject backgroundRootObjectPrefab;

		protected ITallenorSceneManagerController mMainController;
		protected SceneElementType mOwnedSceneElementTypes;
		protected TallenorGestureType mValidGestureTypes;
		protected Dictionary<TallenorGestureType, TallenorGestureType[]> mInferiorityGestureMaps;
		protected Transform mUiRootTrans;
		protected Transform mContentRootTrans;
		protected Transform mBackgroundRootTrans;
		protected Camera mMainCamera;

		private bool mIsPlaying;
		private bool mIsCleaned;
		private readonly List<TallenorGestureType> mGesturesInProgress = new List<TallenorGestureType> ();

		#endregion

		#region Controller entries

		public virtual ITallenorSceneManagerController MainController {
			get { return mMainController; }
			set { mMainController = value; }
		}

		public bool IsPlaying {
			get { return mIsPlaying; }
		}

		/// <summary>Runs the scene from Init to PlayStart.</summary>
		public void StartScene ()
		{
			StartCoroutine (SceneFlow ());
		}

		/// <summary>The controller keeps this scene after its play ended: it plays on.</summary>
		public void ResumePlay ()
		{
			if (!mIsCleaned)
				mIsPlaying = true;
		}

		/// <summary>Called by the controller after PlayEnd: the scene cleans up.</summary>
		public void EndScene ()
		{
			if (mIsCleaned)
				return;
			mIsCleaned = true;
			mIsPlaying = false;
			Clean ();
		}

		private IEnumerator SceneFlow ()
		{
			Init ();
			// Application.LoadLevel takes effect at the end of the frame: the level Init asked for is there after it.
			yield return null;
			if ((mOwnedSceneElementTypes & SceneElementType.Background) != 0)
				mBackgroundRootTrans = CreateRoot (backgroundRootObjectPrefab, mMainController.ScreenRootTrans, "Background Root");
			if ((mOwnedSceneElementTypes & SceneElementType.Content) != 0) {
				mContentRootTrans = CreateRoot (contentRootObjectPrefab, mMainController.SceneContentRootTrans, "Content Root");
				InitContent ();
			}
			if ((mOwnedSceneElementTypes & SceneElementType.UI) != 0) {
				mUiRootTrans = CreateRoot (uiRootObjectPrefab, mMainController.ScreenRootTrans, "UI Root");
				InitUI ();
			}
			ProcessWhenSceneInited ();
			// What the init made gets its Start before the scene plays.
			yield return null;
			mIsPlaying = true;
			PlayStart ();
		}

		private Transform CreateRoot (GameObject pPrefab, Transform pParent, string pName)
		{
			GameObject tRoot = pPrefab != null ? (GameObject)Instantiate (pPrefab) : new GameObject (name + " " + pName);
			tRoot.transform.parent = pParent;
			tRoot.transform.localPosition = Vector3.zero;
			tRoot.transform.localRotation = Quaternion.identity;
			tRoot.transform.localScale = Vector3.one;
			if (pParent != null)
				tRoot.layer = pParent.gameObject.layer;
			return tRoot.transform;
		}

		private void Update ()
		{
			if (mIsPlaying)
				PlayUpdate ();
		}

		#endregion

		#region Lifecycle

		protected virtual void Init ()
		{
			mMainCamera = mMainController.SceneMainCamera;
			mOwnedSceneElementTypes = SceneElementType.None;
			mValidGestureTypes = TallenorGestureType.None;
			mInferiorityGestureMaps = new Dictionary<TallenorGestureType, TallenorGestureType[]> ();
			InitSceneElementTypes ();
			InitSceneGestureTypes ();
			InitSceneGestureMaps ();
			FingerGestures.OnGestureEvent += OnGestureEvent;
			FingerGestures.OnFingerEvent += OnFingerEvent;
		}

		protected virtual void InitSceneElementTypes ()
		{
		}

		protected virtual void InitSceneGestureTypes ()
		{
		}

		protected virtual void InitSceneGestureMaps ()
		{
		}

		protected virtual void InitContent ()
		{
		}

		protected virtual void InitUI ()
		{
		}

		protected virtual void ProcessWhenSceneInited ()
		{
		}

		protected virtual void PlayStart ()
		{
		}

		protected virtual void PlayUpdate ()
		{
		}

		/// <summary>The scene's play ends; the controller takes over (and calls Clean unless it keeps the scene).</summary>
		protected virtual void PlayEnd ()
		{
			if (!mIsPlaying)
				return;
			mIsPlaying = false;
			mMainController.OnScenePlayEnded (this);
		}

		protected virtual void CleanUI ()
		{
		}

		protected virtual void CleanContent ()
		{
		}

		protected virtual void Clean ()
		{
			FingerGestures.OnGestureEvent -= OnGestureEvent;
			FingerGestures.OnFingerEvent -= OnFingerEvent;
			if ((mOwnedSceneElementTypes & SceneElementType.UI) != 0)
				CleanUI ();
			if ((mOwnedSceneElementTypes & SceneElementType.Content) != 0)
				CleanContent ();
			foreach (Transform tRoot in new Transform[] { mUiRootTrans, mContentRootTrans, mBackgroundRootTrans })
				if (tRoot != null)
					Destroy (tRoot.gameObject);
			mUiRootTrans = mContentRootTrans = mBackgroundRootTrans = null;
		}

		/// <summary>Answers whether the back key was taken; the base takes none.</summary>
		public virtual bool ProcessBackEvent ()
		{
			return false;
		}

		#endregion

		#region Gestures

		protected virtual bool AllowSceneTouch {
			get { return mIsPlaying; }
		}

		private void OnGestureEvent (Gesture pGesture)
		{
			TallenorGestureType tType = pGesture is TapGesture ? TallenorGestureType.Tap
				: pGesture is DragGesture ? TallenorGestureType.Drag
				: pGesture is PinchGesture ? TallenorGestureType.Pinch : TallenorGestureType.None;
			ContinuousGesture tContinuous = pGesture as ContinuousGesture;
			if (tContinuous != null && tContinuous.Phase == ContinuousGesturePhase.Ended)
				mGesturesInProgress.Remove (tType);
			else if (tContinuous != null && tContinuous.Phase == ContinuousGesturePhase.Started && !mGesturesInProgress.Contains (tType))
				mGesturesInProgress.Add (tType);
			if (!AcceptsGesture (tType))
				return;
			if (pGesture is TapGesture)
				ProcessSceneTapAfterBase ((TapGesture)pGesture);
			else if (pGesture is DragGesture)
				ProcessSceneDragAfterBase ((DragGesture)pGesture);
			else if (pGesture is PinchGesture)
				ProcessScenePinchAfterBase ((PinchGesture)pGesture);
		}

		private void OnFingerEvent (FingerEvent pEvent)
		{
			if (pEvent is FingerDownEvent && AcceptsGesture (TallenorGestureType.Down))
				ProcessScenePress ((FingerDownEvent)pEvent);
		}

		/// <summary>A valid type, while the scene plays and takes touch, and no gesture it is inferior to runs.</summary>
		private bool AcceptsGesture (TallenorGestureType pType)
		{
			if (pType == TallenorGestureType.None || (mValidGestureTypes & pType) == 0 || !mIsPlaying || !AllowSceneTouch)
				return false;
			foreach (TallenorGestureType tRunning in mGesturesInProgress) {
				TallenorGestureType[] tInferiors;
				if (tRunning != pType && mInferiorityGestureMaps.TryGetValue (tRunning, out tInferiors) && Array.IndexOf (tInferiors, pType) >= 0)
					return false;
			}
			return true;
		}

		protected virtual bool ProcessSceneTapAfterBase (TapGesture pTapGesture)
		{
			return false;
		}

		protected virtual bool ProcessSceneDragAfterBase (DragGesture pDragGesture)
		{
			return false;
		}

		protected virtual bool ProcessScenePinchAfterBase (PinchGesture pPinchGesture)
		{
			return false;
		}

		protected virtual bool ProcessScenePress (FingerDownEvent pDownEvent)
		{
			return false;
		}

		#endregion
	}
}
