/*
 * Store content item whose ownership means every consume count limit is released. Both the check
 * and the grant go through the shared game data object, so this class keeps no state of its own.
 */
using UnityEngine;

using TallenorCommon.GlobalCommon;

/// <summary>
/// 檢查所有消費次數是否無限
/// </summary>
public class GameStoreProductItemConsumeCategoryData : TallenorStoreProductItemContentBaseData
{
    public GameStoreProductItemConsumeCategoryData()
    {
    }

    public override bool IsObtained()
    {
        return GameData.SharedData.ConsumeAllCountsLimitationIsReleased();
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        // pIsPurchasedNew is not used, so a new purchase and any other call release the limit the
        // same way.
        GameData.SharedData.ConsumeReleaseAllRemainingCountsLimitation();
    }
}
