using UnityEngine;

/// <summary>
/// The bathroom: its UI (room tabs, the five tools in their slots, the check list, the tool shield, the sponge's
/// bubbles, the tip controller, the pooled finish particles, the star layer), the puppy that it clones, and its
/// level (the leaves on their anchors, the water and finish particles, the floating bubble emitter). UI objects
/// are laid out in pixels (the UI camera sees 1024 x 768 at one unit a pixel), away from the puppy at the origin. The
/// room has its home popup.
/// </summary>
public static class BathroomObjects
{
	public static readonly GameItemId[] Tools = {
		GameItemId.Bathroom_Brush, GameItemId.Bathroom_Sponge, GameItemId.Bathroom_Showers, GameItemId.Bathroom_Tower, GameItemId.Bathroom_Perfume
	};
	static readonly string[] LeafAnchors = { "Leaf_Parent_Ribcage", "Leaf_Parent_Pelvis", "Leaf_Parent_Head", "Leaf_Parent_Back" };
	static readonly string[] Bones = { "puppy Head", "puppy R UpperArm", "puppy Neck1", "bizi" };
	/// <summary>The sponge's bubbles, in UI pixels, over the puppy's middle on screen.</summary>
	static readonly Vector3[] BubblePositions = { new Vector3 (-80f, -40f), new Vector3 (0f, -40f), new Vector3 (80f, -40f) };

	public static void Register ()
	{
		GameObject tUi = SceneObjects.RoomUI ("Bathroom UI");
		tUi.transform.Find (GameButtonId.Map_Home.ToString ()).name = "UI - Sprite Button (Id) - Home";
		tUi.GetComponentInChildren<UISlider> ().value = 0f;
		int tY = 330;
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Scene_Feed, GameButtonId.Common_Scene_Bedroom, GameButtonId.Common_Scene_Bathroom })
			SceneObjects.SceneTab (tUi, tId);
		foreach (GameUISpriteIDButton tButton in tUi.GetComponentsInChildren<GameUISpriteIDButton> ()) {
			tButton.transform.localPosition = new Vector3 (-460f, tY);
			tY -= 90;
		}
		GameObject tOpen = MapObjects.Button (tUi, GameButtonId.Bathroom_checklist_Open).gameObject;
		tOpen.name = "BathroomUI - Sprite Button (Id) - Checklist";
		tOpen.transform.localPosition = new Vector3 (460f, 330f);
		tOpen.AddComponent<Animation> ();
		CheckList (tUi);
		MapObjects.Child (tUi, "Bath_Sprite_ToolShield");
		MapObjects.Child (tUi, "Center");
		MapObjects.Child (tUi, "Stars").tag = "Scene_Feed_StatusValueObjs";
		foreach (string tPool in new string[] { "BigCompleteParticles", "SmallCompleteParticles" }) {
			GameObject tParticles = MapObjects.Child (tUi, tPool);
			for (int i = 0; i < 2; i++)
				MapObjects.Child (tParticles, "Particle").AddComponent<ParticleSystem> ();
		}
		GameObject tBubbles = MapObjects.Child (tUi, "Bubbles");
		foreach (Vector3 tPosition in BubblePositions) {
			GameObject tBubble = MapObjects.Child (tBubbles, "SamllBubble");
			tBubble.transform.localPosition = tPosition;
			tBubble.AddComponent<BoxCollider> ().size = new Vector3 (60f, 60f, 1f);
			tBubble.AddComponent<BathroomBubbleAnimationPlay> ().targetScale = Vector3.one;
		}
		Tip (tUi);
		for (int i = 0; i < Tools.Length; i++)
			Tool (tUi, Tools [i], new Vector3 (440f, 200f - 110f * i));
		SceneObjects.SetLayer (tUi.transform, LayerMask.NameToLayer ("UI"));

		GameBathroomSceneManager tBathroom = SceneObjects.Room<GameBathroomSceneManager> (GameSceneId.Bathroom, tUi, "Bathroom", Level);
		tBathroom.StatusItemObjName = SceneObjects.Star ("Bathroom");
		tBathroom.mPuppyPrefab = Puppy ();
		tBathroom.stainMaterialResName = new Material ();
		tBathroom.waterMaterialResName = new Material ();
		tBathroom.mShakeWaterParticlePerfab = Particle ("Shake Water");
		tBathroom.mShampooParticlePerfab = Particle ("Shampoo");
		tBathroom.mFireWorkPrefab = Particle ("FireWork");
		tBathroom.mGetGiftPrefab = SceneObjects.Gift ("Bathroom");
		tBathroom.BubblePromptPrefab = SceneObjects.Prompt ("Bathroom");
		tBathroom.mHomePopupPrefabName = SceneObjects.HomePopup ("Popup - Obj - SelectScene");
	}

	/// <summary>The level: the leaf anchors with a leaf each (and its tip mark), the water and finish particles, the bubble emitter.</summary>
	static void Level ()
	{
		foreach (string tAnchor in LeafAnchors) {
			GameObject tLeaf = MapObjects.Child (new GameObject (tAnchor), "Leaf" + tAnchor.Substring ("Leaf_Parent_".Length));
			tLeaf.AddComponent<BoxCollider> ().size = Vector3.one * 0.2f;
			tLeaf.AddComponent<GameBathroomColliderData> ().selfBathroomColliderType = BathroomColliderType.LeafType;
			new GameObject ("tip" + tLeaf.name);
		}
		new GameObject ("Particle_water_003").AddComponent<ParticleSystem> ();
		new GameObject ("FinishedParticle").AddComponent<ParticleSystem> ();
		BathroomBubbleEmitController tEmitter = new GameObject ("Bubble Emitter").AddComponent<BathroomBubbleEmitController> ();
		GameObject tBubble = MapObjects.Asset ("Floating Bubble");
		tBubble.AddComponent<BoxCollider> ();
		tBubble.AddComponent<GameObjectLookAtMainCamera> ().selfExplosionPrefab = Particle ("Bubble Burst");
		tEmitter.targetBubblePrefab = tBubble;
		tEmitter.targetCreatArea = new Vector4 (-1.4f, -1.2f, 0f, 0f);
	}

	/// <summary>The puppy: Animation on its root, the body (a skinned mesh) and the bones, in front of the body.</summary>
	static GameObject Puppy ()
	{
		GameObject tPuppy = MapObjects.Asset ("Puppy");
		tPuppy.AddComponent<Animation> ();
		MapObjects.Child (tPuppy, "character_body_001").AddComponent<SkinnedMeshRenderer> ();
		for (int i = 0; i < Bones.Length; i++)
			MapObjects.Child (tPuppy, Bones [i]).transform.localPosition = new Vector3 (-0.3f + 0.2f * i, -0.15f, 0.75f);
		return tPuppy;
	}

	static void CheckList (GameObject pUi)
	{
		GameUIBathroomCheckListData tData = MapObjects.Child (pUi, "Check List").AddComponent<GameUIBathroomCheckListData> ();
		tData.cureListObj = MapObjects.Child (tData.gameObject, "List");
		MapObjects.Button (tData.cureListObj, GameButtonId.Bathroom_checklist_Close).transform.localPosition = new Vector3 (200f, 200f);
		tData.cureProgressBar = MapObjects.Child (tData.cureListObj, "Progress").AddComponent<UIProgressBar> ();
		tData.cureStepItemIds = Tools;
		tData.cureStepFinishedObjs = new GameObject[Tools.Length];
		for (int i = 0; i < Tools.Length; i++) {
			tData.cureStepFinishedObjs [i] = MapObjects.Child (tData.cureListObj, "Done " + Tools [i]);
			tData.cureStepFinishedObjs [i].SetActive (false);
		}
	}

	static void Tip (GameObject pUi)
	{
		GameBathroomTipController tTip = MapObjects.Child (pUi, "Tip").AddComponent<GameBathroomTipController> ();
		tTip.targetTipObj = MapObjects.Child (tTip.gameObject, "Target");
		tTip.fingerObj = MapObjects.Child (tTip.gameObject, "Finger");
		tTip.targetBrushTipObjs = new GameObject[] { MapObjects.Child (tTip.gameObject, "Leaf Tip") };
		tTip.BrushArrowTipSprite = new GameObject[] { MapObjects.Child (tTip.gameObject, "Arrow") };
		tTip.initArrowPos = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero };
		foreach (Transform tChild in tTip.transform)
			tChild.gameObject.SetActive (false);
	}

	/// <summary>A tool in its slot, with the slot's completion mark; the shower carries its sprite, the perfume its spray.</summary>
	static void Tool (GameObject pUi, GameItemId pId, Vector3 pSlot)
	{
		GameObject tSlot = MapObjects.Child (pUi, "Slot " + pId);
		GameObject tTool = MapObjects.Child (tSlot, pId.ToString ());
		tTool.AddComponent<UISprite> ().spriteName = pId.ToString ();
		tTool.AddComponent<GameUIDragDropItem> ().mItemId = pId;
		if (pId == GameItemId.Bathroom_Perfume)
			MapObjects.Child (tTool, "Spray").AddComponent<ParticleSystem> ();
		MapObjects.Child (tSlot, "CompleteParent").SetActive (false);
		tSlot.transform.localPosition = pSlot;
	}

	static GameObject Particle (string pName)
	{
		GameObject tParticle = MapObjects.Asset (pName);
		tParticle.AddComponent<ParticleSystem> ();
		return tParticle;
	}
}
