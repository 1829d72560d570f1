using UnityEngine;

/// <summary>
/// Lifts a UI item's widgets (its sprite and everything under it) above the other buttons while it is dragged,
/// and puts them back after (GameUIDragDropItem.SelfChangeUIDepth). The depths are shifted by depthOffset, so
/// the widgets keep their order among themselves.
/// </summary>
[AddComponentMenu("Game/UI/Change UI Depth")]
public class GameChangeUIDepth : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// How far the widgets are lifted.
	/// </summary>
	public int depthOffset = 10;

	#endregion

	private UIWidget[] mRaisedWidgets;
	private int mRaisedOffset;

	#region Depth

	/// <summary>
	/// True lifts the widgets (once, however often it is asked); false puts them back.
	/// </summary>
	public void ChangeUIDepth(bool pIsRaise)
	{
		if (pIsRaise)
		{
			if (mRaisedWidgets != null)
			{
				return;
			}
			mRaisedOffset = depthOffset;
			mRaisedWidgets = GetComponentsInChildren<UIWidget>(true);
			foreach (UIWidget tWidget in mRaisedWidgets)
			{
				tWidget.depth += mRaisedOffset;
			}
		}
		else
		{
			if (mRaisedWidgets == null)
			{
				return;
			}
			foreach (UIWidget tWidget in mRaisedWidgets)
			{
				if (tWidget != null)
				{
					tWidget.depth -= mRaisedOffset;
				}
			}
			mRaisedWidgets = null;
		}
	}

	#endregion
}
