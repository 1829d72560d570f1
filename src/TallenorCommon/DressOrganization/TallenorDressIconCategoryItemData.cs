using System;

namespace TallenorCommon.DressOrganization
{
	/// <summary>An entry of a dress category's icon list: the item it puts on.</summary>
	[Serializable]
	public class TallenorDressIconCategoryItemData
	{
		public TallenorDressItemInfo itemInfo;
	}
}
