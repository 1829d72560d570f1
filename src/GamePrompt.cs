/*
 * Shows a prompt icon copied from a randomly chosen drag-drop item and passes clicks on its
 * Feed_Prompt button to onFeedPromptClicked. SetPromptSprite picks the item, copies its atlas and
 * sprite name, and routes every child ID button's click through UIEventListener to OnItemClick,
 * which dispatches by button id.
 */
using UnityEngine;
using System.Collections.Generic;


public class GamePrompt : MonoBehaviour
{
	
	public delegate void OnFeedPromptClicked();
	
	public UISprite categorySprite;
	
	public OnFeedPromptClicked onFeedPromptClicked = null;

    public GameUIDragDropItem mCurItem = null;

    public void SetPromptSprite(List<GameUIDragDropItem> Items)
	{
		int count = Items.Count;
		// An empty list leaves the icon and mCurItem unchanged and hooks up no clicks.
		if(count == 0)
			return;
		// The integer overload excludes the upper bound, so the index runs from 0 to count-1.
		int index = Random.Range(0, count);
		
        mCurItem = Items[index];

        UISprite sprite = Items[index].GetComponent<UISprite>();
        categorySprite.atlas = sprite.atlas;
		categorySprite.spriteName = sprite.spriteName;
		categorySprite.MakePixelPerfect();
		categorySprite.transform.localScale = Vector3.one * 1.5f;

        // The child named Sprite is shown only for this one item sprite, so it is set on every
        // call to hide it again for the others.
        if (sprite.spriteName == "puppy_bath_btn_perfume_01")
        {
            categorySprite.transform.FindChild("Sprite").GetComponent<UISprite>().enabled = true;
        }
        else
        {
            categorySprite.transform.FindChild("Sprite").GetComponent<UISprite>().enabled = false;
        }

        GameUISpriteIDButton[] buttons = gameObject.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton button in buttons)
        {
            // Assigning onClick replaces any earlier handler, so repeated calls do not stack click
            // handlers.
            UIEventListener.Get(button.gameObject).onClick = OnItemClick;

            UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
            if (buttonSound != null)
            {
                buttonSound.enabled = GameMainController.SharedController.MusicIsOn;
            }
        }
    }
	
	protected void OnItemClick(GameObject pObj)
	{
		GameUISpriteIDButton targetIdButton = pObj.GetComponent<GameUISpriteIDButton>();
		GameButtonId targetButtonId = targetIdButton.buttonId;
		
		switch(targetButtonId)
		{
            case GameButtonId.Feed_Prompt:
                if (onFeedPromptClicked != null)
                {
                        onFeedPromptClicked();
                }
                break;
		}
	}
}
