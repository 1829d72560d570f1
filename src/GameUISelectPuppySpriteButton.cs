/*
 * One puppy tile in the picker popup: it swaps background and name-plate sprites between normal
 * and selected looks, and on Start shows a lock overlay when GameData says the puppy is not
 * obtained.
 */
using UnityEngine;
using TallenorCommon.GlobalCommon;

public class GameUISelectPuppySpriteButton : MonoBehaviour {
  bool mIsSelect;
  public UISprite mPuppyBG;
  public UISprite mPuppyNameBG;
  public string mPuppyBStr;
  public string mPuppyBGSelectStr;
  public string mPuppyNameBGStr;
  public string mPuppyNameBGSelectStr;
  public GameObject mLockGameObject;
  public ParticleSystem mSelectParticle;
  public GamePuppyId mPuppyId;
  /// <summary>
  /// Cached by setLockEnable; isLock answers from this value until setLockEnable runs again.
  /// </summary>
  bool mObtained;

  // Use this for initialization
  void Start() {
    setLockEnable();
  }

  public bool IsSlect
  {
    get
    {
      return mIsSelect;
    }
    set
    {
      mIsSelect = value;
      if (mIsSelect)
      {
        mPuppyBG.spriteName = mPuppyBGSelectStr;
        Debug.LogWarning(mPuppyBG.spriteName);
        mPuppyNameBG.spriteName = mPuppyNameBGSelectStr;
      }
      else
      {
        mPuppyBG.spriteName = mPuppyBStr;
        mPuppyNameBG.spriteName = mPuppyNameBGStr;
      }
    }
  }

  /// <summary>
  /// Applies the selected sprites without setting mIsSelect, so IsSlect still reads false
  /// afterwards.
  /// </summary>
  public void setSelectState()
  {
    mPuppyBG.spriteName = mPuppyBGSelectStr;
    Debug.LogWarning(mPuppyBG.spriteName);
    mPuppyNameBG.spriteName = mPuppyNameBGSelectStr;
  }

  public void setLockEnable()
  {
    mObtained = GameData.SharedData.isPuppyObtained (mPuppyId);

    if (mObtained == true)
    {
      mLockGameObject.SetActive(false);
    } else
    {
      mLockGameObject.SetActive(true);
    }
  }

  public bool isLock(){
    return !mObtained;
  }
}
