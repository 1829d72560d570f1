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

		// The positions are in the same virtual units as the sizes above, so they are set as local
		// positions: the lines sit at a sixth of the screen either side of the centre, in thirds.
		Vector3 temPos = mLineLeft.transform.localPosition;
		temPos.x = - (Screen.width*parentRoot.manualHeight/Screen.height)/6;
		mLineLeft.transform.localPosition = temPos;
		
		temPos = mLineRight.transform.localPosition;
		temPos.x = (Screen.width*parentRoot.manualHeight/Screen.height)/6;
		mLineRight.transform.localPosition = temPos;
		
		temPos = mLineTop.transform.localPosition;
		temPos.y = - (Screen.height*parentRoot.manualHeight/Screen.height)/6;
		mLineTop.transform.localPosition = temPos;
		
		temPos = mLineBottom.transform.localPosition;
		temPos.y = (Screen.height*parentRoot.manualHeight/Screen.height)/6;
		mLineBottom.transform.localPosition = temPos;

	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
