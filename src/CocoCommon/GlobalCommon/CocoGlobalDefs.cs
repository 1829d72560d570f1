using UnityEngine;
using TallenorCommon.GlobalCommon;

namespace CocoCommon.GlobalCommon
{
	/// <summary>The older names of helpers now in TallenorGlobalDefs, kept for the files that still use them.</summary>
	public static class CocoGlobalDefs
	{
		/// <summary>The world point at world z on the ray through viewportPos (x, y in 0..1) of camera.</summary>
		public static Vector3 GetWorldPosFromViewport (Camera camera, Vector3 viewportPos, float z)
		{
			Vector2 tScreenPos = new Vector2 (viewportPos.x * camera.pixelWidth, viewportPos.y * camera.pixelHeight);
			return TallenorGlobalDefs.GetWorldPos (camera, tScreenPos, z);
		}

		/// <summary>TallenorGlobalDefs.NormalizeUITextureUVRect.</summary>
		public static void NormalizeUITextureUVRect (UITexture texture, bool pResizeWidget)
		{
			TallenorGlobalDefs.NormalizeUITextureUVRect (texture, pResizeWidget);
		}
	}
}
