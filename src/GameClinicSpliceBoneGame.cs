using UnityEngine;
using System;

/// <summary>
/// The X-ray's splice game, on the Resources prefab "SpliceBonesParent_&lt;i&gt;" that the clinic shows for the broken
/// bone i: the player drags its bone pieces to their places. A piece let go on its place stays there, plays the
/// clinic's splice particle there and raises the clinic's xRayCompleteCompleteNum; the third ends the X-ray's task.
/// A piece let go elsewhere goes back (the drag item sends it home).
/// </summary>
[AddComponentMenu("Game/Clinic/Clinic Splice Bone Game")]
public class GameClinicSpliceBoneGame : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// The bone pieces the player drags.
	/// </summary>
	public GameUIDragDropItem[] bonePieces;

	/// <summary>
	/// The place of each piece, in the same order.
	/// </summary>
	public Transform[] bonePlaces;

	/// <summary>
	/// How near its place, in this game's own units, a piece must be let go to stay there.
	/// </summary>
	public float placeDistance = 40;

	#endregion

	#region Life cycle

	private void Awake()
	{
		foreach (GameUIDragDropItem tPiece in bonePieces)
		{
			tPiece.onDragDorpItemRelease += OnBonePieceRelease;
		}
	}

	#endregion

	#region Splice

	private void OnBonePieceRelease(GameUIDragDropItem pPiece)
	{
		Transform tPlace = bonePlaces[Array.IndexOf(bonePieces, pPiece)];
		if (Vector3.Distance(transform.InverseTransformPoint(pPiece.transform.position), transform.InverseTransformPoint(tPlace.position)) > placeDistance)
		{
			return;
		}
		// The drag item keeps a piece that is marked IsCollision where it is; a set piece is not dragged again.
		pPiece.IsCollision = true;
		pPiece.IsCanMove = false;
		pPiece.transform.position = tPlace.position;
		GameClinicSceneManager tClinic = GameClinicSceneManager.ClinicSharedController;
		tClinic.PlayMessionCompleteParticleEffect(2, tPlace.position);
		tClinic.xRayCompleteCompleteNum++;
		if (tClinic.xRayCompleteCompleteNum == 3)
		{
			tClinic.XRayMessionCompleteEvent();
		}
	}

	#endregion
}
