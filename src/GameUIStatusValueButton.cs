/*
 * A collectable star carrying mStatusValue. init places it and starts a drop to mStartPos, after
 * which it bobs now and then. A tap, or an 8-second timeout, sends it along a curved path to the
 * object tagged Scene_StatusIcon. When it arrives, it raises the static sendStatusValue event,
 * spawns a strength-star effect under Scene_StatusObj and destroys itself. mIsCanPress lets taps
 * through only after landing, and mIsFinished makes the flight to the icon start only once.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameUIStatusValueButton : MonoBehaviour {

  public AudioClip starDropAudio;
  public ParticleSystem shineParticle;
  public GameObject mStatusValueSpr;
  public GameObject mPath;
  public GameObject mStrengthStarEffectPerfab;

  public int mStatusValue;

  private Vector3 mInitPos;
  private Vector3 mStartPos;
  Vector3 mKey;
  /// <summary>
  /// Replaced by init before any code reads it.
  /// </summary>
  private Vector3 mFinishPos = new Vector3(100f, 100f);

  private bool mIsFinished;
  private bool mIsCanPress;
  private bool mIsRemoved;

  private GameObject mPathObj;
  private GameObject mEndPathObj;

  /// <summary>
  /// Static, so one subscriber hears every star; it receives the value, the key given to init and
  /// the IsRemoved flag.
  /// </summary>
  public static event Action<int, Vector3, bool> sendStatusValue;

  // Use this for initialization
  void Start() {
    // Presses are listened for on the child sprite object, not on this object.
    UIEventListener.Get(mStatusValueSpr).onPress = onButtonPress;
  }

  /// <summary>
  /// pKey is not used for movement; it is only passed back through sendStatusValue.
  /// </summary>
  public void init(Vector3 pInitPos, Vector3 pKey, Vector3 pStartPos, Vector3 pFinishPos, int starValue) {
    mInitPos = pInitPos;
    mKey = pKey;
    mStartPos = pStartPos;
    mFinishPos = pFinishPos;
    transform.localPosition = mInitPos;
    mStatusValue = starValue;

    mIsFinished = false;
    mIsCanPress = false;

    StartCoroutine(moveStatusValueSpr());
  }
  
  // Update is called once per frame
  void Update() {

  }

  public bool IsRemoved
  {
    get
    {
      return mIsRemoved;
    }
    set
    {
      mIsRemoved = value;
    }
  }

  private IEnumerator moveStatusValueSpr() {
    shineParticle.Play();
    NGUITools.PlaySound(starDropAudio);
    
    // An x of zero at the landing point gives a straight 0.5-second ease there. Any other x builds
    // a three-point spring path over 0.3 seconds: from here, through a midpoint, to a temporary
    // marker placed at mStartPos.
    if (mStartPos.x == 0){
      iTween.MoveTo(this.gameObject, iTween.Hash("position", mStartPos, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
    } else {
      // The midpoint marker is kept and reused later by the flight to the icon; the end marker is
      // made fresh for each drop.
      if (mPathObj == null) {
        mPathObj = (GameObject)Instantiate(mPath);
        mPathObj.transform.SetParent(transform.parent);
      }
      mEndPathObj = (GameObject)Instantiate(mPath);
      mEndPathObj.transform.SetParent(transform.parent);
      
      mEndPathObj.transform.localPosition = mStartPos;
      float pathPosX = 0;

      // Bends the middle path point 0.2 units outward to the side the drop lands on, so the arc
      // curves away from the centre; the side is read from the local landing x (UI units), where
      // 100 or more is the right side.
      if (mEndPathObj.transform.localPosition.x < 100){
        pathPosX = (mEndPathObj.transform.position.x + transform.position.x) / 2 - 0.2f;
      } else {
        pathPosX = (mEndPathObj.transform.position.x + transform.position.x) / 2 + 0.2f;
      }
      
      // The midpoint's world y is fixed at -0.4, whatever the start and end heights are.
      mPathObj.transform.position = new Vector3(pathPosX, -0.4f, transform.position.z);
      Transform[] paths = new Transform[3] { transform, mPathObj.transform, mEndPathObj.transform };
      Hashtable args = new Hashtable();
      args.Add("path", paths);
      args.Add("islocal", false);
      args.Add("easeType", iTween.EaseType.spring);
      args.Add("time", 0.3f);
      iTween.MoveTo(this.gameObject, args);
    }

    // Matches the 0.3-second path tween; in the straight branch the 0.5-second move is still
    // running when the punch starts.
    yield return new WaitForSeconds(0.3f);
     
    iTween.PunchPosition(gameObject, new Vector3(0.0f, 0.05f, 0.0f), 0.5f);
     
    // Taps count only from here on, after the star has landed.
    mIsCanPress = true;

    Destroy(mEndPathObj);

    // Started by name so StopCoroutine("playShakePosition") in the finish coroutine can stop it.
    StartCoroutine("playShakePosition");

    // Auto-collects after 8 seconds; if a tap already started the finish, showFinishAni does
    // nothing.
    yield return new WaitForSeconds(8f);
    showFinishAni(true);
  }
  
  /// <summary>
  /// The first caller, a tap or the timeout, sets mIsFinished and starts the flight; later calls
  /// are ignored.
  /// </summary>
  public void showFinishAni (bool isAutoAdd){
    if (!mIsFinished){
      mIsFinished = true;
      StartCoroutine(moveStatusValueSprFinished());
    }
  }

  private IEnumerator moveStatusValueSprFinished() {
    StopCoroutine("playShakePosition");
    mIsCanPress = false;
     
    // The flight midpoint is halfway between the star and the status icon horizontally, shifted
    // 0.3 to the left, at world y 0.
    float pathPosX = (transform.position.x + GameObject.FindWithTag("Scene_StatusIcon").transform.position.x) / 2;

    if (mPathObj == null) { 
      mPathObj = (GameObject)Instantiate(mPath);
      mPathObj.transform.SetParent(transform.parent);
    } else {
      mPathObj.transform.localPosition = Vector3.zero;
    }

    mPathObj.transform.position = new Vector3(pathPosX - 0.3f, 0.0f, transform.position.z);
    Transform[] paths = new Transform[3] { transform, mPathObj.transform, GameObject.FindWithTag("Scene_StatusIcon").transform };
    Hashtable args = new Hashtable();
    args.Add("path", paths);
    args.Add("islocal", false);
    args.Add("easeType", iTween.EaseType.spring);
    args.Add("time", 0.6f);
    iTween.MoveTo(this.gameObject, args);

    // The value is reported only after the 0.6-second flight ends.
    yield return new WaitForSeconds(0.6f);
    if (sendStatusValue != null) sendStatusValue(mStatusValue, mKey, IsRemoved);

    // The effect is placed at the origin of Scene_StatusObj with unit scale and given the same
    // value.
    GameObject addStrengthStar = (GameObject)Instantiate(mStrengthStarEffectPerfab);
    addStrengthStar.transform.parent = GameObject.FindWithTag("Scene_StatusObj").transform;
    addStrengthStar.transform.localPosition = Vector3.zero;
    addStrengthStar.transform.localScale = Vector3.one;
    addStrengthStar.GetComponent<GameStrengthStarEffect>().init(mStatusValue);

     Destroy(mPathObj);
    Destroy(gameObject);
  }

  private void onButtonPress(GameObject pObj, bool pPressed) {
    Debug.LogWarning("onButtonPress !!!" + pPressed + " mIsCanPress:" + mIsCanPress + " mIsFinished:" + mIsFinished);
    if (pPressed) {
      // Presses before landing or after a tap are ignored, and releases do nothing; clearing
      // mIsCanPress here blocks a second tap.
      if (!mIsCanPress) return;
      mIsCanPress = false;
      showFinishAni(false);
    }
  }

  private IEnumerator playShakePosition() {
    // The integer overload of Random.Range leaves out its upper bound, so the wait is 3 or 4
    // seconds. The coroutine restarts itself by name to loop until stopped.
    int time = UnityEngine.Random.Range(3, 5);
    yield return new WaitForSeconds(time);
    iTween.PunchPosition(gameObject, new Vector3(0f, 0.01f, 0.0f), 0.5f);
    StartCoroutine("playShakePosition");
  }
}
