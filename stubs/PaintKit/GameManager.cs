// Stand-in for the paint kit's GameManager (an outside asset that runs the PaintGame level): a small working
// replacement written for this project from its callers. It keeps the tool the player chose and the UI shield,
// and raises buttonClickEvent when the kit's home button is clicked.
using System;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	#region Fields

	/// <summary>The kit's UI events (tool buttons report their clicks here).</summary>
	public static PaintUIEvents uiEvents = new PaintUIEvents ();

	/// <summary>Blocks the kit's UI while scaled to one (the game does so while a video or the store is open).</summary>
	public Transform uguiShieldTrans;

	/// <summary>Raised when the kit's home button is clicked.</summary>
	public event Action buttonClickEvent;

	#endregion

	private void Awake ()
	{
		if (uguiShieldTrans == null) {
			GameObject tShield = new GameObject ("UGUIShield");
			tShield.transform.SetParent (transform, false);
			tShield.transform.localScale = Vector3.zero;
			uguiShieldTrans = tShield.transform;
		}
	}

	/// <summary>The kit's home button calls this: buttonClickEvent is raised.</summary>
	public void OnHomeButtonClicked ()
	{
		Action tHandler = buttonClickEvent;
		if (tHandler != null)
			tHandler ();
	}

	/// <summary>Clears the chosen tool.</summary>
	public void CleanGameManager ()
	{
		uiEvents.ClearSelection ();
	}

	/// <summary>The kit opens no panel of its own here, so it takes no back key.</summary>
	public bool ProcessBackEvent ()
	{
		return false;
	}
}
