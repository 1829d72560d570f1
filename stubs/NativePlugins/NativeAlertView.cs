// Stand-in for the native alert view plugin (iOS UIAlertView / Android dialog bridge): a plain stand-in, not
// rebuilt. The alert is written to the log and answered at once as if its first button (OK) was tapped.
using System;
using UnityEngine;

public static class NativeAlertView
{
	public static void Show (string title, string message, string okButton, string cancelButton, Action<bool> onClosed)
	{
		Debug.Log ("[NativeAlertView] " + title + ": " + message + " [" + okButton + "] [" + cancelButton + "] -> " + okButton);
		if (onClosed != null)
			onClosed (true);
	}
}
