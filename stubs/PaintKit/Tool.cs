// Stand-in for the paint kit's Tool (an outside asset): only its ToolType enum is used by the game.
using UnityEngine;

public class Tool : MonoBehaviour
{
	public enum ToolType
	{
		Paint,
		PaintingCan,
		PaintRoller,
		Pencil,
		Stamp,
		WaterColor,
		Other
	}
}
