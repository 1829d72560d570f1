using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// Settings that depend on the device. Resources may have a variant per device class, named after the
	/// plain path with a suffix: "_pad" for tablet-shaped screens (aspect ratio under 1.5, e.g. 4:3) and
	/// "_phone" for the wider ones.
	/// </summary>
	public static class TallenorPlatformSpecialSettings
	{
		#region Resources

		private const float TabletMaxAspect = 1.5f;

		private static string DeviceResourceSuffix {
			get {
				float tLong = Mathf.Max (Screen.width, Screen.height);
				float tShort = Mathf.Max (1, Mathf.Min (Screen.width, Screen.height));
				return tLong / tShort < TabletMaxAspect ? "_pad" : "_phone";
			}
		}

		/// <summary>
		/// Resources.Load of the device's variant of path (path + suffix), else of path itself. A texture of no
		/// size counts as no variant.
		/// </summary>
		public static T LoadResourceMatchDevice<T> (string path) where T : Object
		{
			if (string.IsNullOrEmpty (path))
				return null;
			T tVariant = Resources.Load<T> (path + DeviceResourceSuffix);
			if (tVariant != null && !IsEmptyTexture (tVariant))
				return tVariant;
			return Resources.Load<T> (path);
		}

		private static bool IsEmptyTexture (Object pAsset)
		{
			Texture tTexture = pAsset as Texture;
			return tTexture != null && (tTexture.width <= 0 || tTexture.height <= 0);
		}

		#endregion
	}
}
