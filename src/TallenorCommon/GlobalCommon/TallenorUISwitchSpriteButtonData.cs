using System;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// The sprites of a two-state (on/off) sprite button, up and pressed in each state. An empty pressed
	/// sprite shows the state's up sprite.
	/// </summary>
	[Serializable]
	public class TallenorUISwitchSpriteButtonData : TallenorUIWidgetData
	{
		public string onSprite;
		public string onPressedSprite;
		public string offSprite;
		public string offPressedSprite;
	}
}
