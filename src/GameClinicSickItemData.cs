using UnityEngine;

/// <summary>
/// A sick spot on the clinic's puppy (a thorn, a scar, the heart, a bug, a broken bone...) or the plate that
/// takes the thorns: the kind of check a tool must make on it, the sprite under it (a scar's fades as it is
/// sprayed) and, for thorns, which thorn picture the clip shows. A spot that is shown again goes back to its
/// first place, unless the clinic has cleared isNeedResetPosition (a thorn carried off on the plate).
/// </summary>
[AddComponentMenu("Game/Clinic/Clinic Sick Item Data")]
public class GameClinicSickItemData : MonoBehaviour
{
	#region Inspector

	public PlayCheckItemType selfItemType = PlayCheckItemType.Clinic_ThornCheck;

	/// <summary>
	/// The sprite under the spot; when not set, the first UISprite under it.
	/// </summary>
	public UISprite selfChildUISprite;

	/// <summary>
	/// The thorn's picture number on the clip ("puppy_clinic_btn_clip_0" + this).
	/// </summary>
	public int targetSpriteIndex = 1;

	/// <summary>
	/// Whether the spot goes back to its first place when it is shown again.
	/// </summary>
	public bool isNeedResetPosition = true;

	#endregion

	private bool mHasFirstPlace;
	private Transform mFirstParent;
	private Vector3 mFirstLocalPosition;
	private Quaternion mFirstLocalRotation;
	private Vector3 mFirstLocalScale;
	private bool mIsResetPending;

	#region Life cycle

	private void Awake()
	{
		if (selfChildUISprite == null)
		{
			foreach (UISprite tSprite in GetComponentsInChildren<UISprite>(true))
			{
				if (tSprite.transform != transform)
				{
					selfChildUISprite = tSprite;
					break;
				}
			}
		}
	}

	private void Start()
	{
		RecordFirstPlace();
	}

	/// <summary>
	/// The reset waits for the end of the frame, so whoever showed the spot can still take it elsewhere (and
	/// clear isNeedResetPosition) first.
	/// </summary>
	private void OnEnable()
	{
		mIsResetPending = mHasFirstPlace;
	}

	private void LateUpdate()
	{
		if (!mIsResetPending)
		{
			return;
		}
		mIsResetPending = false;
		if (isNeedResetPosition)
		{
			ResetToFirstPlace();
		}
	}

	#endregion

	#region Place

	private void RecordFirstPlace()
	{
		if (mHasFirstPlace)
		{
			return;
		}
		mHasFirstPlace = true;
		mFirstParent = transform.parent;
		mFirstLocalPosition = transform.localPosition;
		mFirstLocalRotation = transform.localRotation;
		mFirstLocalScale = transform.localScale;
	}

	private void ResetToFirstPlace()
	{
		if (transform.parent != mFirstParent && mFirstParent != null)
		{
			transform.parent = mFirstParent;
		}
		transform.localPosition = mFirstLocalPosition;
		transform.localRotation = mFirstLocalRotation;
		transform.localScale = mFirstLocalScale;
	}

	#endregion
}
