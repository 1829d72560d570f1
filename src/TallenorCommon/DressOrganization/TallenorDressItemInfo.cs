using System;

namespace TallenorCommon.DressOrganization
{
	/// <summary>A dress (style) item: its name is the name of its prefab in Resources.</summary>
	[Serializable]
	public class TallenorDressItemInfo
	{
		public string name;
	}
}
