/*
 * Switches this object's UISprite between a normal and a selected sprite name through Select,
 * looking up the UISprite on each set; it also holds a button id.
 */
using UnityEngine;

public class GameUISlectSceneButton : MonoBehaviour {
  private bool mSelect;
  public string mNormalSpriteName;
  public string mSelectSpriteName;
  public GameButtonId mButtonId;

  // Use this for initialization
  void Start() {
  
  }

  // Update is called once per frame
  void Update() {
  
  }

  public bool Select
  {
    get
    {
      return mSelect;
    }
    set
    {
      mSelect = value;
      if (mSelect)
      {
        GetComponent<UISprite>().spriteName = mSelectSpriteName;
      } else
      {
        GetComponent<UISprite>().spriteName = mNormalSpriteName;
      }
    }
  }
  
}
