/*
 * Immutable record that pairs a consume category with a profit value, a display mode and a
 * free-acquisition flag. Every setter is private, so values are fixed at construction.
 */
using UnityEngine;

public class ConsumeItemData
{
	public int Profit { get; private set; }
	public bool AllowGetfree { get; private set; } // 是否允許免費獲得
    public GameConsumeCategory Category { get; private set; }

	public ConsumeShowType ShowType { get; private set; } // 显示类型

    /// <summary>
    /// Callers that omit the last two arguments get a shown count, with free acquisition allowed.
    /// </summary>
    public ConsumeItemData(GameConsumeCategory pCategory, int pProfit, ConsumeShowType pShowType = ConsumeShowType.HasShowCount, bool pAllowGetfree = true)
    {
        Category = pCategory;
        Profit = pProfit;
        ShowType = pShowType;
        AllowGetfree = pAllowGetfree;
    }
}
