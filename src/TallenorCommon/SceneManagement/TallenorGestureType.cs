using System;

namespace TallenorCommon.SceneManagement
{
	/// <summary>
	/// The gestures a scene takes; a scene lists the ones it wants in mValidGestureTypes.
	/// </summary>
	[Flags]
	public enum TallenorGestureType
	{
		None = 0,
		Tap = 1,
		Drag = 2,
		Pinch = 4,
		TwoFingerDrag = 8,
		Down = 16,
		Up = 32
	}
}
