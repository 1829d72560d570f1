using System;
using System.Collections.Generic;
using UnityEngine;
using TallenorCommon.GlobalCommon;

namespace TallenorCommon.DressOrganization
{
	/// <summary>
	/// Dresses a character with style items. Each item is a prefab in Resources named after the item; a copy of
	/// it is put under the character's root bone (the character itself when it has no bone of that name).
	/// The controller keeps the character's dress (the item names it wears); Prepare* sets the items of the
	/// next UpdateStyleItems instead, which puts them on the dress character (SetDressCharacter). An item with no
	/// prefab is skipped. mDressedSytleItemLinkedRenderers gives, by item name, the SkinnedMeshRenderer of each
	/// item on the dress character.
	/// </summary>
	public class TallenorDressController : MonoBehaviour
	{
		#region Fields

		public Dictionary<string, SkinnedMeshRenderer> mDressedSytleItemLinkedRenderers = new Dictionary<string, SkinnedMeshRenderer> ();

		private Transform mDressCharacter;
		private string mRootBoneName;
		private string[] mCurrentStyleItems = new string[0];
		private string[] mWillAddedStyleItems;
		private readonly Dictionary<string, GameObject> mStyleItemPrefabs = new Dictionary<string, GameObject> ();
		private readonly Dictionary<Transform, Dictionary<string, GameObject>> mDressedStyleItems = new Dictionary<Transform, Dictionary<string, GameObject>> ();

		#endregion

		#region Singleton

		public static TallenorDressController SharedController { get; private set; }

		void Awake ()
		{
			SharedController = this;
		}

		void OnDestroy ()
		{
			if (SharedController == this)
				SharedController = null;
		}

		#endregion

		#region Character

		/// <summary>The character that UpdateStyleItems dresses; its items are found under the bone rootBoneName.</summary>
		public void SetDressCharacter (Transform character, string rootBoneName)
		{
			mDressCharacter = character;
			mRootBoneName = rootBoneName;
			LoadStyleItems (StyleItemsToAdd);
			RefreshLinkedRenderers ();
		}

		/// <summary>Takes off every item this controller put on character.</summary>
		public void CleanDressCharacter (Transform character)
		{
			Dictionary<string, GameObject> tDressed;
			if (character != null && mDressedStyleItems.TryGetValue (character, out tDressed)) {
				foreach (GameObject tItem in tDressed.Values)
					if (tItem != null)
						Destroy (tItem);
				mDressedStyleItems.Remove (character);
			}
			ForgetDestroyedCharacters ();
			if (character == mDressCharacter)
				RefreshLinkedRenderers ();
		}

		/// <summary>
		/// Stops the idle animation player of the dress character; pStopAllAnimations also stops whatever else
		/// its Animation plays.
		/// </summary>
		public void StopCharacterIdleAnimation (bool pStopAllAnimations = false)
		{
			if (mDressCharacter == null)
				return;
			TallenorRoleIdleAnimationPlayer tPlayer = mDressCharacter.GetComponent<TallenorRoleIdleAnimationPlayer> ();
			if (tPlayer != null)
				tPlayer.StopAnimation ();
			if (pStopAllAnimations) {
				Animation tAnimation = mDressCharacter.GetComponent<Animation> ();
				if (tAnimation != null)
					tAnimation.Stop ();
			}
		}

		#endregion

		#region Style items

		/// <summary>The items of the next UpdateStyleItems: the prepared ones, else the character's dress.</summary>
		private string[] StyleItemsToAdd {
			get { return mWillAddedStyleItems ?? mCurrentStyleItems; }
		}

		/// <summary>Prepares items (names of item prefabs) for the next UpdateStyleItems.</summary>
		public void PrepareDesignStyleItems (string[] items)
		{
			List<string> tItems = new List<string> ();
			if (items != null)
				foreach (string tItem in items)
					if (!string.IsNullOrEmpty (tItem) && !tItems.Contains (tItem))
						tItems.Add (tItem);
			mWillAddedStyleItems = tItems.ToArray ();
			LoadStyleItems (mWillAddedStyleItems);
		}

		/// <summary>
		/// Prepares a random choice (each with even chance) among the items whose prefabs this controller has
		/// loaded; pKeepPrepared adds them to the items already prepared instead of replacing them.
		/// </summary>
		public void PrepareRandomStyleItems (bool pKeepPrepared)
		{
			List<string> tItems = new List<string> ();
			if (pKeepPrepared && mWillAddedStyleItems != null)
				tItems.AddRange (mWillAddedStyleItems);
			foreach (KeyValuePair<string, GameObject> tPrefab in mStyleItemPrefabs)
				if (tPrefab.Value != null && !tItems.Contains (tPrefab.Key) && UnityEngine.Random.value < 0.5f)
					tItems.Add (tPrefab.Key);
			mWillAddedStyleItems = tItems.ToArray ();
		}

		/// <summary>Forgets the item prefabs loaded so far and loads those of the next UpdateStyleItems again.</summary>
		public void ResetStyleItemDatas ()
		{
			mStyleItemPrefabs.Clear ();
			LoadStyleItems (StyleItemsToAdd);
		}

		/// <summary>True when the prefab of every item of the next UpdateStyleItems has been looked up.</summary>
		public bool AllWillAddedStyleItemsIsReady {
			get {
				foreach (string tItem in StyleItemsToAdd)
					if (!mStyleItemPrefabs.ContainsKey (tItem))
						return false;
				return true;
			}
		}

		/// <summary>
		/// Puts the prepared items (none prepared: the character's dress) on the dress character, and the
		/// preparation ends. pPlayIdleAnimation: the character then plays an idle animation. pKeepCurrentDress:
		/// the items are worn for now and the character's dress stays as it was (else they become its dress).
		/// pTakeOffOtherItems: the items on the character that are not among them are taken off.
		/// </summary>
		public void UpdateStyleItems (bool pPlayIdleAnimation, bool pKeepCurrentDress = false, bool pTakeOffOtherItems = false)
		{
			string[] tItems = StyleItemsToAdd;
			mWillAddedStyleItems = null;
			if (!pKeepCurrentDress)
				mCurrentStyleItems = tItems;
			if (mDressCharacter == null) {
				Debug.LogWarning ("TallenorDressController.UpdateStyleItems: no dress character is set.");
				return;
			}
			LoadStyleItems (tItems);

			Dictionary<string, GameObject> tDressed;
			if (!mDressedStyleItems.TryGetValue (mDressCharacter, out tDressed)) {
				tDressed = new Dictionary<string, GameObject> ();
				mDressedStyleItems [mDressCharacter] = tDressed;
			}
			foreach (string tName in new List<string> (tDressed.Keys)) {
				GameObject tItem = tDressed [tName];
				if (tItem != null && (!pTakeOffOtherItems || Array.IndexOf (tItems, tName) >= 0))
					continue;
				if (tItem != null)
					Destroy (tItem);
				tDressed.Remove (tName);
			}

			Transform tParent = FindChildRecursively (mDressCharacter, mRootBoneName) ?? mDressCharacter;
			foreach (string tName in tItems) {
				GameObject tPrefab;
				if (tDressed.ContainsKey (tName) || !mStyleItemPrefabs.TryGetValue (tName, out tPrefab) || tPrefab == null)
					continue;
				tDressed [tName] = TallenorGlobalDefs.AddChild (tParent.gameObject, tName, tPrefab);
			}
			RefreshLinkedRenderers ();

			if (pPlayIdleAnimation) {
				TallenorRoleIdleAnimationPlayer tPlayer = mDressCharacter.GetComponent<TallenorRoleIdleAnimationPlayer> ();
				if (tPlayer != null && tPlayer.enabled)
					tPlayer.PlayAnimation ();
			}
		}

		#endregion

		#region Helpers

		/// <summary>Looks up the prefab of each item not looked up yet; a missing one is remembered as null.</summary>
		private void LoadStyleItems (string[] pItems)
		{
			foreach (string tItem in pItems) {
				if (mStyleItemPrefabs.ContainsKey (tItem))
					continue;
				GameObject tPrefab = Resources.Load (tItem, typeof(GameObject)) as GameObject;
				if (tPrefab == null)
					Debug.LogWarning ("TallenorDressController: no style item prefab '" + tItem + "' in Resources; it is skipped.");
				mStyleItemPrefabs [tItem] = tPrefab;
			}
		}

		private void RefreshLinkedRenderers ()
		{
			mDressedSytleItemLinkedRenderers.Clear ();
			Dictionary<string, GameObject> tDressed;
			if (mDressCharacter == null || !mDressedStyleItems.TryGetValue (mDressCharacter, out tDressed))
				return;
			foreach (KeyValuePair<string, GameObject> tItem in tDressed) {
				if (tItem.Value == null)
					continue;
				SkinnedMeshRenderer tRenderer = tItem.Value.GetComponentInChildren<SkinnedMeshRenderer> (true);
				if (tRenderer != null)
					mDressedSytleItemLinkedRenderers [tItem.Key] = tRenderer;
			}
		}

		private void ForgetDestroyedCharacters ()
		{
			foreach (Transform tCharacter in new List<Transform> (mDressedStyleItems.Keys))
				if (tCharacter == null)
					mDressedStyleItems.Remove (tCharacter);
		}

		private static Transform FindChildRecursively (Transform pParent, string pName)
		{
			if (string.IsNullOrEmpty (pName))
				return null;
			foreach (Transform tChild in pParent) {
				if (tChild.name == pName)
					return tChild;
				Transform tFound = FindChildRecursively (tChild, pName);
				if (tFound != null)
					return tFound;
			}
			return null;
		}

		#endregion
	}
}
