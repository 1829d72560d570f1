// Stand-in for the paint kit's UI event hub (GameManager.uiEvents; its own name is not known): a small working
// replacement. A tool button's click records the chosen tool, moves the selection mark to it (the "DisableSelection"
// and "EnableSelection" messages).
using UnityEngine;

public class PaintUIEvents
{
	/// <summary>The tool button chosen last (the game's ToolContent component); null when none.</summary>
	public Component SelectedToolContent { get; private set; }

	public void ToolContentClickEvent (Component content)
	{
		if (content == null)
			return;
		if (SelectedToolContent != null && SelectedToolContent != content)
			SelectedToolContent.SendMessage ("DisableSelection", null, SendMessageOptions.DontRequireReceiver);
		SelectedToolContent = content;
		content.SendMessage ("EnableSelection", null, SendMessageOptions.DontRequireReceiver);
	}

	internal void ClearSelection ()
	{
		if (SelectedToolContent != null)
			SelectedToolContent.SendMessage ("DisableSelection", null, SendMessageOptions.DontRequireReceiver);
		SelectedToolContent = null;
	}
}
