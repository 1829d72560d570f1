using UnityEngine;
using System;

/// <summary>
/// A tool, food or toy button that the player drags out of a room's tool bar. It takes the UI toolkit's
/// OnPress / OnDragStart / OnDrag / OnDragEnd messages, follows the finger while it is dragged and reports the
/// drag through three events: onDragDorpItemStart when the drag begins, onDragDorpItem on every drag step (the
/// scenes test there whether the item is over its target) and onDragDorpItemRelease when the finger lets go.
/// After the release it goes back to its start place, unless a scene marked it IsCollision (the scene then owns
/// the item until it calls ForceResume). A press without a drag reports nothing.
/// </summary>
[AddComponentMenu("Game/UI/Drag Drop Item")]
public class GameUIDragDropItem : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// Which tool, food or toy this item is; the scenes switch on it.
	/// </summary>
	public GameItemId mItemId = GameItemId.None;

	/// <summary>
	/// A child shown while the tool works (the stethoscope's working form); the scenes turn it on and off.
	/// </summary>
	public GameObject childEffectObj;

	// The parts below are found on the item (or under it) when they are not set.
	[SerializeField] private UISprite mSelfUISprite;
	[SerializeField] private UISlider mSelfUISlider;
	[SerializeField] private UIPlayTween mSelfUIPlayTween;
	[SerializeField] private ParticleSystem mSelfParticleSystem;
	[SerializeField] private GameClinicTipController mSelfToolTipController;
	[SerializeField] private GameChangeUIDepth mSelfChangeUIDepth;
	[SerializeField] private GamePlayToolEffect mSelfPlayToolEffect;

	#endregion

	#region Events

	/// <summary>
	/// The item starts to be dragged (the first move of a press).
	/// </summary>
	public event Action<GameUIDragDropItem> onDragDorpItemStart;

	/// <summary>
	/// The dragged item moved one step.
	/// </summary>
	public event Action<GameUIDragDropItem> onDragDorpItem;

	/// <summary>
	/// The finger that dragged the item let go.
	/// </summary>
	public event Action<GameUIDragDropItem> onDragDorpItemRelease;

	#endregion

	#region State

	private bool mIsCanMove = true;
	private bool mIsCollision;
	private bool mIsCompleted;
	private int mSelfMessionStatus;

	// A finger is down on the item.
	private bool mIsPressed;
	// The item follows the finger.
	private bool mIsDragging;
	// A drag began in this touch and its release is still to be reported.
	private bool mIsReleasePending;

	private bool mHasStartPlace;
	private Vector3 mStartLocalPosition;

	#endregion

	#region Status

	/// <summary>
	/// False: the item does not move and starts no drag (a locked item waiting for a video or the store).
	/// </summary>
	public bool IsCanMove
	{
		get { return mIsCanMove; }
		set { mIsCanMove = value; }
	}

	/// <summary>
	/// True once a scene has caught the item on its target: the item stops following the finger and stays
	/// where the scene puts it, also after the release, until ForceResume.
	/// </summary>
	public bool IsCollision
	{
		get { return mIsCollision; }
		set { mIsCollision = value; }
	}

	/// <summary>
	/// The item's task is done (the scenes leave such items out of their idle hints).
	/// </summary>
	public bool IsCompleted
	{
		get { return mIsCompleted; }
		set { mIsCompleted = value; }
	}

	/// <summary>
	/// The task state the scenes keep on the item: 0 not used, 1 in use, 2 used up or locked
	/// (GameMessionStatus.LockedUsed).
	/// </summary>
	public int SelfMessionStatus
	{
		get { return mSelfMessionStatus; }
		set { mSelfMessionStatus = value; }
	}

	#endregion

	#region Parts

	/// <summary>
	/// The item's button sprite.
	/// </summary>
	public UISprite SelfUISprite
	{
		get
		{
			if (mSelfUISprite == null)
			{
				mSelfUISprite = GetComponent<UISprite>();
				if (mSelfUISprite == null)
				{
					mSelfUISprite = GetComponentInChildren<UISprite>(true);
				}
			}
			return mSelfUISprite;
		}
	}

	/// <summary>
	/// The gauge on the tool (the thermometer's level, the syringe's fill).
	/// </summary>
	public UISlider SelfUISlider
	{
		get
		{
			if (mSelfUISlider == null)
			{
				mSelfUISlider = GetComponentInChildren<UISlider>(true);
			}
			return mSelfUISlider;
		}
	}

	/// <summary>
	/// The tween group played when the tool's task is done.
	/// </summary>
	public UIPlayTween SelfUIPlayTween
	{
		get
		{
			if (mSelfUIPlayTween == null)
			{
				mSelfUIPlayTween = GetComponent<UIPlayTween>();
				if (mSelfUIPlayTween == null)
				{
					mSelfUIPlayTween = GetComponentInChildren<UIPlayTween>(true);
				}
			}
			return mSelfUIPlayTween;
		}
	}

	/// <summary>
	/// The particles the tool gives off while it works (the spray).
	/// </summary>
	public ParticleSystem SelfParticleSystem
	{
		get
		{
			if (mSelfParticleSystem == null)
			{
				mSelfParticleSystem = GetComponentInChildren<ParticleSystem>(true);
			}
			return mSelfParticleSystem;
		}
	}

	/// <summary>
	/// The tool's own hint (glow and finger); null when the tool has none.
	/// </summary>
	public GameClinicTipController SelfToolTipController
	{
		get
		{
			if (mSelfToolTipController == null)
			{
				mSelfToolTipController = GetComponentInChildren<GameClinicTipController>(true);
			}
			return mSelfToolTipController;
		}
	}

	/// <summary>
	/// Raises the item's widgets above the tool bar while it is dragged; added when the item has none.
	/// </summary>
	public GameChangeUIDepth SelfChangeUIDepth
	{
		get
		{
			if (mSelfChangeUIDepth == null)
			{
				mSelfChangeUIDepth = GetComponent<GameChangeUIDepth>();
				if (mSelfChangeUIDepth == null)
				{
					mSelfChangeUIDepth = gameObject.AddComponent<GameChangeUIDepth>();
				}
			}
			return mSelfChangeUIDepth;
		}
	}

	/// <summary>
	/// Plays the tool's working effect on its target; added when the item has none.
	/// </summary>
	public GamePlayToolEffect SelfPlayToolEffect
	{
		get
		{
			if (mSelfPlayToolEffect == null)
			{
				mSelfPlayToolEffect = GetComponentInChildren<GamePlayToolEffect>(true);
				if (mSelfPlayToolEffect == null)
				{
					mSelfPlayToolEffect = gameObject.AddComponent<GamePlayToolEffect>();
				}
			}
			return mSelfPlayToolEffect;
		}
	}

	#endregion

	#region Scene requests

	/// <summary>
	/// Cancels the drag under way: the item goes back to its start place and this touch reports nothing more
	/// (no drag steps, no release).
	/// </summary>
	public void StopDraging()
	{
		mIsDragging = false;
		mIsReleasePending = false;
		ReturnToStartPlace();
	}

	/// <summary>
	/// Puts the item back in its resting state: it stops following the finger and goes back to its start place,
	/// unless it is still marked IsCollision (then the scene has already placed it, or tweens it home itself);
	/// the mark is cleared. A finger still down is reported by onDragDorpItemRelease when it lets go.
	/// </summary>
	public void ForceResume()
	{
		mIsDragging = false;
		if (!mIsCollision)
		{
			ReturnToStartPlace();
		}
		mIsCollision = false;
	}

	#endregion

	#region Life cycle

	private void Start()
	{
		RecordStartPlace();
	}

	private void OnDisable()
	{
		// A hidden item reports nothing more of the touch it had.
		mIsPressed = false;
		mIsDragging = false;
		mIsReleasePending = false;
	}

	#endregion

	#region Touch messages

	private void OnPress(bool pIsPressed)
	{
		if (pIsPressed)
		{
			if (!enabled)
			{
				return;
			}
			RecordStartPlace();
			mIsPressed = true;
			mIsDragging = false;
			mIsReleasePending = false;
		}
		else
		{
			mIsPressed = false;
			ReleaseDrag();
		}
	}

	private void OnDragStart()
	{
		if (!enabled || !mIsPressed || !mIsCanMove || mIsDragging || mIsReleasePending)
		{
			return;
		}
		mIsDragging = true;
		mIsReleasePending = true;
		Raise(onDragDorpItemStart);
	}

	private void OnDrag(Vector2 pDelta)
	{
		if (!mIsDragging || !mIsCanMove)
		{
			return;
		}
		if (!mIsCollision)
		{
			MoveByScreenDelta(pDelta);
		}
		Raise(onDragDorpItem);
	}

	private void OnDragEnd()
	{
		ReleaseDrag();
	}

	/// <summary>
	/// Reports the release once per drag (the toolkit sends both OnPress(false) and OnDragEnd), then sends the
	/// item home unless a scene holds it (IsCollision).
	/// </summary>
	private void ReleaseDrag()
	{
		if (!mIsReleasePending)
		{
			return;
		}
		mIsReleasePending = false;
		mIsDragging = false;
		Raise(onDragDorpItemRelease);
		if (!mIsCollision)
		{
			ReturnToStartPlace();
		}
	}

	private void Raise(Action<GameUIDragDropItem> pEvent)
	{
		if (pEvent != null)
		{
			pEvent(this);
		}
	}

	#endregion

	#region Moving

	/// <summary>
	/// Moves the item by the finger's screen movement, through the camera that sees the UI: the item's screen
	/// point is shifted by the delta and turned back into a world point at the same depth. Without a camera the
	/// delta is taken as UI pixels (scaled by the UI root's virtual height).
	/// </summary>
	private void MoveByScreenDelta(Vector2 pDelta)
	{
		Camera tCamera = UICamera.currentCamera;
		if (tCamera == null)
		{
			tCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		if (tCamera != null)
		{
			Vector3 tScreenPos = tCamera.WorldToScreenPoint(transform.position);
			transform.position = tCamera.ScreenToWorldPoint(new Vector3(tScreenPos.x + pDelta.x, tScreenPos.y + pDelta.y, tScreenPos.z));
			return;
		}
		float tPixelAdjustment = 1f;
		UIRoot tRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		if (tRoot != null && Screen.height > 0)
		{
			tPixelAdjustment = (float)tRoot.activeHeight / Screen.height;
		}
		transform.localPosition += new Vector3(pDelta.x, pDelta.y, 0f) * tPixelAdjustment;
	}

	/// <summary>
	/// The start place is where the item sits in its slot when the game first runs it (or is first pressed).
	/// </summary>
	private void RecordStartPlace()
	{
		if (mHasStartPlace)
		{
			return;
		}
		mHasStartPlace = true;
		mStartLocalPosition = transform.localPosition;
	}

	private void ReturnToStartPlace()
	{
		RecordStartPlace();
		transform.localPosition = mStartLocalPosition;
	}

	#endregion
}
