/*
 * Shows a chosen subset of gesture icons in one row. Visible icons are packed from x = 0 to the
 * right, gestureIconSpacing apart, and each slides into place over about a second. Icons are
 * matched to gesture types by position in the two inspector arrays. Hiding one icon re-packs the
 * rest, so gaps close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.SceneManagement;

public class GameGesturePanel : MonoBehaviour
{
	public TallenorGestureType[] gestureTypes;
	public Transform[] gestureIconTranses;
	public float gestureIconSpacing = 110.0f ;
	
	/// <summary>
	/// Built on first use by GestureIconMaps; holds only pairs present in both arrays.
	/// </summary>
	private Dictionary<TallenorGestureType,Transform> mGestureIconMaps;

	public void ResetShowedGestureTypes(TallenorGestureType[] pGestureTypes)
	{
		// Every icon is hidden first. A null or empty request therefore leaves all icons hidden,
		// and their positions are not reset.
		foreach(Transform gestureTrans in this.gestureIconTranses)
		{
			gestureTrans.gameObject.SetActive(false);
		}
		
		if (pGestureTypes != null && pGestureTypes.Length > 0)
		{
			foreach(TallenorGestureType pGestureType in pGestureTypes)
			{
				// Types with no matching icon are skipped.
				if (this.GestureIconMaps.ContainsKey (pGestureType))
				{
					this.GestureIconMaps[pGestureType].gameObject.SetActive (true);	
				}
			}
			
			this.ResetGestureIconPositions ();
		}
	}

	public void HideGestureIcon(TallenorGestureType pGestureType)
	{
		if (!this.GestureIconMaps.ContainsKey (pGestureType)) return;
		// An icon that is already hidden causes no re-layout.
		if (!this.GestureIconMaps[pGestureType].gameObject.activeInHierarchy) return;

		this.GestureIconMaps[pGestureType].gameObject.SetActive (false);
		this.ResetGestureIconPositions ();
	}
	
	private Dictionary<TallenorGestureType,Transform> GestureIconMaps
	{
		get
		{
			if (this.mGestureIconMaps == null)
			{
				// Pairs stop at the shorter array, so extra types or icons are ignored. A
				// duplicate type in gestureTypes makes Dictionary.Add throw.
				int iconCount = (this.gestureTypes.Length <= this.gestureIconTranses.Length) ? this.gestureTypes.Length : this.gestureIconTranses.Length;
				this.mGestureIconMaps = new Dictionary<TallenorGestureType, Transform>(iconCount);
				for (int i = 0; i < iconCount; i++)
				{
					this.mGestureIconMaps.Add(this.gestureTypes[i], this.gestureIconTranses[i]);
				}
			}
			return this.mGestureIconMaps;
		}
	}
	
	private void ResetGestureIconPositions ()
	{
		Vector3 pos = Vector3.zero;
		foreach( Transform gestureTrans in this.gestureIconTranses)
		{
			// Order follows gestureIconTranses, not the requested order. For example, with spacing
			// 110 and three active icons, the targets are x = 0, 110 and 220.
			if (!gestureTrans.gameObject.activeInHierarchy) continue;

			base.StartCoroutine(this.MoveGestureIcon(gestureTrans, pos));
			pos.x += this.gestureIconSpacing ;
		}
	}
	
	private IEnumerator MoveGestureIcon(Transform pGestureIconTrans, Vector3 pPos)
	{
		float duration = 1.0f;
		float time = 0.0f;
		while (time < duration && pGestureIconTrans.localPosition != pPos)
		{
			yield return new WaitForEndOfFrame ();
			time += Time.deltaTime;
			// The lerp starts from the current position and its fraction, time / duration, grows
			// each frame. The icon eases in and arrives once time reaches 1 second; the assignment
			// after the loop snaps it exactly.
			pGestureIconTrans.localPosition =  Vector3.Lerp(pGestureIconTrans.localPosition, pPos, time/duration);
		}
		pGestureIconTrans.localPosition = pPos;
	}
}
