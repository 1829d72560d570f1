using System;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// Base of the data a UI widget shows (its sprites); a store product keeps one for its button.
	/// </summary>
	[Serializable]
	public class TallenorUIWidgetData
	{
	}
}
