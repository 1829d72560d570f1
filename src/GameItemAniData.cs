using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bundles a game object with a string array and a position.
/// </summary>
public class GameItemAniData
{
    public GameObject mItem;
    public string[] mItemAnis;
    public Vector3  mItemPos;

    public GameItemAniData(GameObject pItem, string[] pItemAnis, Vector3 pItemPos)
    {
        mItem = pItem;
        // Keeps the caller's array itself, not a copy, so later edits show here.
        mItemAnis = pItemAnis;
        mItemPos = pItemPos;
    }
}
