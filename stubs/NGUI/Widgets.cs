// Stand-in for the NGUI-style UI toolkit (third-party): the widgets - rect, widget, sprite, label, texture,
// panel, root, atlas, grid and progress bar/slider. Nothing is drawn: each keeps the state its callers set
// and read, and the grid lays out its children. Written for this project from its callers.
using UnityEngine;

#region Rects and widgets

/// <summary>Base of everything that has an alpha: widgets and panels.</summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

/// <summary>A rectangle of width x height centred on its transform, with a colour and a draw depth.</summary>
public class UIWidget : UIRect
{
	[SerializeField] private Color mColor = Color.white;
	[SerializeField] private int mDepth;
	[SerializeField] private int mWidth = 100;
	[SerializeField] private int mHeight = 100;

	public Color color {
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha {
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth {
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width {
		get { return mWidth; }
		set { mWidth = Mathf.Max (0, value); }
	}

	public int height {
		get { return mHeight; }
		set { mHeight = Mathf.Max (0, value); }
	}

	public void SetDimensions (int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>No art sizes here: the size stays; the local position is put on whole pixels.</summary>
	public virtual void MakePixelPerfect ()
	{
		Vector3 tPosition = transform.localPosition;
		transform.localPosition = new Vector3 (Mathf.Round (tPosition.x), Mathf.Round (tPosition.y), Mathf.Round (tPosition.z));
	}
}

public abstract class UIBasicSprite : UIWidget
{
}

public class UISprite : UIBasicSprite
{
	[SerializeField] private UIAtlas mAtlas;
	[SerializeField] private string mSpriteName;

	public UIAtlas atlas {
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName {
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UILabel : UIWidget
{
	[SerializeField] private string mText = string.Empty;
	[SerializeField] private int mFontSize = 16;
	[SerializeField] private int mSpacingX;

	public string text {
		get { return mText; }
		set { mText = value ?? string.Empty; }
	}

	public int fontSize {
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	public int spacingX {
		get { return mSpacingX; }
		set { mSpacingX = value; }
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] private Texture mTexture;
	[SerializeField] private Rect mRect = new Rect (0f, 0f, 1f, 1f);

	public Texture mainTexture {
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Rect uvRect {
		get { return mRect; }
		set { mRect = value; }
	}
}

#endregion

#region Panel, root and atlas

public class UIPanel : UIRect
{
	[SerializeField] private float mAlpha = 1f;
	[SerializeField] private Vector2 mClipOffset = Vector2.zero;

	public override float alpha {
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01 (value); }
	}

	public Vector2 clipOffset {
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}
}

/// <summary>The top of a UI: the screen's height maps to manualHeight virtual pixels.</summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 768;

	public int activeHeight {
		get { return manualHeight; }
	}

	/// <summary>As the toolkit does: the root is scaled so that activeHeight pixels span the height (2 units) of its orthographic camera.</summary>
	void Awake ()
	{
		transform.localScale = Vector3.one * (2f / activeHeight);
	}
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] private Texture mTexture;

	/// <summary>The atlas picture; a blank placeholder when none was set.</summary>
	public Texture texture {
		get {
			if (mTexture == null)
				mTexture = new Texture2D (0, 0) { name = name + " (placeholder)" };
			return mTexture;
		}
		set { mTexture = value; }
	}
}

#endregion

#region Containers

public class UIWidgetContainer : MonoBehaviour
{
}

/// <summary>Lays its active children out in cells, row by row (Horizontal) or column by column (Vertical).</summary>
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	private void Update ()
	{
		if (!repositionNow)
			return;
		repositionNow = false;
		Reposition ();
	}

	private void Reposition ()
	{
		int tIndex = 0;
		foreach (Transform tChild in transform) {
			if (!tChild.gameObject.activeSelf)
				continue;
			int tAlong = maxPerLine > 0 ? tIndex % maxPerLine : tIndex;
			int tAcross = maxPerLine > 0 ? tIndex / maxPerLine : 0;
			float tZ = tChild.localPosition.z;
			tChild.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3 (cellWidth * tAlong, -cellHeight * tAcross, tZ)
				: new Vector3 (cellWidth * tAcross, -cellHeight * tAlong, tZ);
			tIndex++;
		}
	}
}

public class UIProgressBar : UIWidgetContainer
{
	[SerializeField] private float mValue = 1f;

	/// <summary>0..1; values outside are clamped.</summary>
	public float value {
		get { return mValue; }
		set { mValue = Mathf.Clamp01 (value); }
	}
}

public class UISlider : UIProgressBar
{
}

#endregion
