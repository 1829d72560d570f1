using UnityEngine;

public class GamePhotoGrid : MonoBehaviour {

	public UISprite mShadowLeft;
	public UISprite mShadowRight;
	public UISprite mShadowTop;
	public UISprite mShadowBottom;
	public UISprite mLineLeft;
	public UISprite mLineRight;
	public UISprite mLineTop;
	public UISprite mLineBottom;
	// Use this for initialization
	void Start ()
	{
		UIRoot parentRoot = NGUITools.FindInParents <UIRoot>(gameObject);

		// Widths are in UIRoot virtual units, where screen height maps to manualHeight. For
		// example, 2048x1536 with manualHeight 768 gives 2048*768/1536 = 1024. The integer math
		// truncates.
		mShadowTop.width = Screen.width*parentRoot.manualHeight/Screen.height;
		
		mShadowBottom.width = Screen.width*parentRoot.manualHeight/Screen.height;

		// Because screen height cancels out, the vertical sizes always equal manualHeight.
		mShadowLeft.height = Screen.height*parentRoot.manualHeight/Screen.height;

		mShadowRight.height = Screen.height*parentRoot.manualHeight/Screen.height;


		mLineTop.width = Screen.width*parentRoot.manualHeight/Screen.height;
		
		mLineBottom.width = Screen.width*parentRoot.manualHeight/Screen.height;
		
		mLineLeft.height = Screen.height*parentRoot.manualHeight/Screen.height;
		
		mLineRight.height = Screen.height*parentRoot.manualHeight/Screen.height;

		// These lines only set a local copy of the position; the transforms themselves are never
		// moved.
		Vector3 temPos = mLineLeft.transform.position;
		temPos.x = - (Screen.width*parentRoot.manualHeight/Screen.height)/6;
		
		temPos = mLineRight.transform.position;
		temPos.x = (Screen.width*parentRoot.manualHeight/Screen.height)/6;
		
		temPos = mLineTop.transform.position;
		temPos.y = - (Screen.height*parentRoot.manualHeight/Screen.height)/6;
		
		temPos = mLineBottom.transform.position;
		temPos.y = (Screen.height*parentRoot.manualHeight/Screen.height)/6;

	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
