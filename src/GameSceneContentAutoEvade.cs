/*
 * Shifts a root transform by an offset in viewport units, measured from where the root sat on
 * screen when it was assigned. Assigning EvadedRootTrans records the root's world position, the
 * camera for its layer and its viewport point. Update applies the offset again only when
 * evadedOffset changes, turning the shifted viewport point back into world space at the original
 * depth.
 */
using UnityEngine;

using CocoCommon.GlobalCommon;

[AddComponentMenu("Game/Common/Scene Content Auto-Evade")]
public class GameSceneContentAutoEvade : MonoBehaviour
{
	public Transform evadedRootTrans = null;
	
	public Vector2 evadedOffset = Vector2.zero;
	public bool evadedHorizontally = false;
	public bool evadedVertically = false;
	
	private Vector3 mEvadedRootOriginPos = Vector3.zero;
	private Vector3 mEvadedRootOriginViewportPoint = Vector3.zero;
	private Camera mEvadedRootInCamera = null;
	
	private Vector2 mLastOffset = Vector2.zero;
	
	// Use this for initialization
	void Start ()
	{
		// Falls back to this object's own transform when no root is set in the inspector.
		EvadedRootTrans = evadedRootTrans != null ? evadedRootTrans : transform;
	}
	
	public Transform EvadedRootTrans
	{
		set
		{
			evadedRootTrans = value;
			if (evadedRootTrans != null)
			{
				mEvadedRootOriginPos = evadedRootTrans.position;			
				mEvadedRootInCamera = NGUITools.FindCameraForLayer(evadedRootTrans.gameObject.layer);
				mEvadedRootOriginViewportPoint = mEvadedRootInCamera.WorldToViewportPoint(mEvadedRootOriginPos);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (evadedRootTrans == null)
		{
			return;
		}
		
		// mLastOffset starts at zero, so while the offset is zero the root stays where it is.
		if (evadedOffset == mLastOffset)
		{
			return;
		}
		
		// Example: an origin viewport point of (0.5, 0.5) with an offset of (0.1, 0) gives (0.6,
		// 0.5), a tenth of the view width to the right.
		Vector3 finalViewportPos = mEvadedRootOriginViewportPoint + (Vector3)evadedOffset;
		Vector3 finalPos = CocoCommon.GlobalCommon.CocoGlobalDefs.GetWorldPosFromViewport(mEvadedRootInCamera, finalViewportPos, mEvadedRootOriginPos.z);
		if (evadedHorizontally)
		{
			// When the offset goes back to zero, x snaps to the exact stored origin rather than a
			// value converted back from the viewport.
			if (evadedOffset.x == 0)
			{
				finalPos.x = mEvadedRootOriginPos.x;	
			}
		}
		else
		{
			// With horizontal evasion off, x keeps whatever value the root currently has.
			finalPos.x = evadedRootTrans.position.x;	
		}		
		
		if (evadedVertically)
		{
			if (evadedOffset.y == 0)
			{
				finalPos.y = mEvadedRootOriginPos.y;
			}
		}
		else
		{
			finalPos.y = evadedRootTrans.position.y;	
		}
		
		
		evadedRootTrans.position = finalPos;
		mLastOffset = evadedOffset;
	}
}
