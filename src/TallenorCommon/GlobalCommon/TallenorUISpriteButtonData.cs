using System;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// The sprites of a sprite button: normalSprite when up, pressedSprite when pressed. With no pressedSprite
	/// the button shows a press by scaling its sprite by pressedScale.
	/// </summary>
	[Serializable]
	public class TallenorUISpriteButtonData : TallenorUIWidgetData
	{
		public string normalSprite;
		public string pressedSprite;
		public float pressedScale = 0.9f;
	}
}
