/*
 * Store content item for the park toy limit. IsObtained reads from the shared game data whether
 * the limit is released, and Obtain releases it there.
 */
using UnityEngine;

using TallenorCommon.GlobalCommon;

public class GameStoreProductItemConsumeParkData : TallenorStoreProductItemContentBaseData
{
    public GameStoreProductItemConsumeParkData()
    {
    }

    public override bool IsObtained()
    {
        return GameData.SharedData.ConsumeParkToyLimitationIsReleased();
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        GameData.SharedData.ConsumeReleaseParkToyLimitation();
    }
}
