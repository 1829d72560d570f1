// Stand-in for the paint kit's GameManager (an outside asset that runs the PaintGame level): a small working
// replacement written for this project from its callers. It keeps the tool the player chose, the character chosen
// in the characters dialog (it takes each SelectCharacterItemButton's selectCharacterEvent) and the UI shield, closes
// the open characters dialog on Back, and raises buttonClickEvent when the kit's home button is clicked. Built here
// before the game, it reaches the game's SelectCharacterItemButton and SelectCharacterDialog by their type names.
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

	/// <summary>The painting's character: its index in CharactersCanvas.allCharacterIcons, as chosen in the dialog.</summary>
	public int characterIndex;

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

	private void Start ()
	{
		foreach (Component tItem in FindObjectsOfType (Type.GetType ("SelectCharacterItemButton, Game")))
			tItem.GetType ().GetField ("selectCharacterEvent").SetValue (tItem, new Action<int> (OnSelectCharacter));
	}

	private void OnSelectCharacter (int pIndex)
	{
		characterIndex = pIndex;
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

	/// <summary>Back with the characters dialog open hides it and is taken; otherwise the kit takes no back key.</summary>
	public bool ProcessBackEvent ()
	{
		Component tDialog = (Component)FindObjectOfType (Type.GetType ("SelectCharacterDialog, Game"));
		if (tDialog == null || !(bool)tDialog.GetType ().GetProperty ("visible").GetValue (tDialog))
			return false;
		tDialog.SendMessage ("Hide");
		return true;
	}
}
