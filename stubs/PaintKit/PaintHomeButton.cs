// Stand-in for the paint kit's home button (part of the outside paint asset): a uGUI click on it calls the kit's
// GameManager.OnHomeButtonClicked, which raises buttonClickEvent.
using UnityEngine;
using UnityEngine.EventSystems;

public class PaintHomeButton : MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick (PointerEventData eventData)
	{
		GameManager tManager = GetComponentInParent<GameManager> ();
		if (tManager == null)
			tManager = FindObjectOfType<GameManager> ();
		if (tManager != null)
			tManager.OnHomeButtonClicked ();
	}
}
