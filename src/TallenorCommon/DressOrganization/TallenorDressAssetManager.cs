using UnityEngine;

namespace TallenorCommon.DressOrganization
{
	/// <summary>
	/// Which dress model packs (sets of dress items sold in the store) are unlocked; a pack is locked until
	/// unlocked, and the unlocks are kept in PlayerPrefs.
	/// </summary>
	public class TallenorDressAssetManager
	{
		#region Singleton

		private static TallenorDressAssetManager sSharedManager;

		public static TallenorDressAssetManager SharedManager {
			get {
				if (sSharedManager == null)
					sSharedManager = new TallenorDressAssetManager ();
				return sSharedManager;
			}
		}

		#endregion

		#region Model packs

		private const string UnlockedKeyPrefix = "DressModelPackUnlocked_";

		public bool DressModelPackIsLocked (string modelPackName)
		{
			if (string.IsNullOrEmpty (modelPackName))
				return false;
			return PlayerPrefs.GetInt (UnlockedKeyPrefix + modelPackName, 0) == 0;
		}

		/// <summary>Unlocks each pack of modelPacks (null: none); isPurchasedNew only tells the log a purchase from a restore.</summary>
		public void UnlockDressModelPack (string[] modelPacks, bool isPurchasedNew)
		{
			if (modelPacks == null)
				return;
			foreach (string tPack in modelPacks) {
				if (string.IsNullOrEmpty (tPack))
					continue;
				PlayerPrefs.SetInt (UnlockedKeyPrefix + tPack, 1);
				Debug.Log ("TallenorDressAssetManager: dress model pack '" + tPack + "' unlocked (" + (isPurchasedNew ? "purchased" : "restored") + ")");
			}
			PlayerPrefs.Save ();
		}

		#endregion
	}
}
