using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// Helpers shared by the scenes: adding prefab copies under a parent, screen to world positions, fitting
	/// a texture into a UITexture, and the music setting.
	/// </summary>
	public static class TallenorGlobalDefs
	{
		#region Children

		/// <summary>A copy of prefab under parent (see the 3-argument form), named as the prefab.</summary>
		public static GameObject AddChild (GameObject parent, GameObject prefab)
		{
			return AddChild (parent, null, prefab);
		}

		/// <summary>
		/// A copy of prefab under parent at local zero, with no rotation and unit scale, the whole copy on the
		/// parent's layer; named name, or as the engine names a copy ("&lt;prefab&gt;(Clone)", which the scenes look
		/// up) when name is null. Null when there is no prefab.
		/// </summary>
		public static GameObject AddChild (GameObject parent, string name, GameObject prefab)
		{
			if (prefab == null) {
				Debug.LogWarning ("TallenorGlobalDefs.AddChild: no prefab to add" + (parent != null ? " under '" + parent.name + "'" : string.Empty) + ".");
				return null;
			}
			GameObject tChild = NGUITools.AddChild (parent, prefab);
			if (name != null)
				tChild.name = name;
			if (parent != null)
				SetLayer (tChild.transform, parent.layer);
			return tChild;
		}

		private static void SetLayer (Transform pTrans, int pLayer)
		{
			pTrans.gameObject.layer = pLayer;
			foreach (Transform tChild in pTrans)
				SetLayer (tChild, pLayer);
		}

		#endregion

		#region Positions

		/// <summary>The world point at depth z (world z) under a screen position seen by camera.</summary>
		public static Vector3 GetWorldPos (Camera camera, Vector2 screenPos, float z)
		{
			Ray tRay = camera.ScreenPointToRay (new Vector3 (screenPos.x, screenPos.y, 0f));
			return PointOnPlaneZ (camera, tRay, z);
		}

		private static Vector3 PointOnPlaneZ (Camera pCamera, Ray pRay, float pZ)
		{
			Vector3 tDirection = pRay.direction;
			// A ray along the plane has no crossing: keep its x and y, at depth z.
			if (Mathf.Abs (tDirection.z) < 0.000001f) {
				Vector3 tOnRay = pRay.origin;
				return new Vector3 (tOnRay.x, tOnRay.y, pZ);
			}
			float tDistance = (pZ - pRay.origin.z) / tDirection.z;
			return pRay.origin + tDirection * tDistance;
		}

		#endregion

		#region Textures

		/// <summary>
		/// Fits texture's picture to the shape of the UITexture as it shows on screen (its size times its
		/// scale). pResizeWidget false: the uvRect crops the picture, centred, to the widget's aspect ratio, so
		/// it fills the widget undistorted. pResizeWidget true: the whole picture shows (uvRect 0,0,1,1) and the
		/// widget's height is set to the picture's aspect ratio. A texture of no size is left as it is.
		/// </summary>
		public static void NormalizeUITextureUVRect (UITexture texture, bool pResizeWidget)
		{
			if (texture == null || texture.mainTexture == null)
				return;
			Texture tPicture = texture.mainTexture;
			if (tPicture.width <= 0 || tPicture.height <= 0)
				return;
			float tPictureAspect = (float)tPicture.width / tPicture.height;

			if (pResizeWidget) {
				texture.uvRect = new Rect (0f, 0f, 1f, 1f);
				texture.height = Mathf.Max (1, Mathf.RoundToInt (texture.width / tPictureAspect));
				return;
			}

			Vector3 tScale = texture.transform.localScale;
			float tShownWidth = texture.width * Mathf.Abs (tScale.x);
			float tShownHeight = texture.height * Mathf.Abs (tScale.y);
			if (tShownWidth <= 0f || tShownHeight <= 0f)
				return;
			float tWidgetAspect = tShownWidth / tShownHeight;
			if (tWidgetAspect < tPictureAspect) {
				// The widget is narrower than the picture: show the middle part of its width.
				float tWidth = tWidgetAspect / tPictureAspect;
				texture.uvRect = new Rect ((1f - tWidth) * 0.5f, 0f, tWidth, 1f);
			} else {
				float tHeight = tPictureAspect / tWidgetAspect;
				texture.uvRect = new Rect (0f, (1f - tHeight) * 0.5f, 1f, tHeight);
			}
		}

		#endregion

		#region Settings

		private const string MusicIsOnKey = "Settings_MusicIsOn";

		/// <summary>Music and sounds on or off, kept in PlayerPrefs; on until set off.</summary>
		public static bool Settings_MusicIsOn {
			get { return PlayerPrefs.GetInt (MusicIsOnKey, 1) != 0; }
			set {
				PlayerPrefs.SetInt (MusicIsOnKey, value ? 1 : 0);
				PlayerPrefs.Save ();
			}
		}

		#endregion
	}
}
