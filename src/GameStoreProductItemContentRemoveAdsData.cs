/*
 * Store content item for ad removal. It reports the shared game data's ads-removed flag and calls
 * RemoveAds there when obtained.
 */
using UnityEngine;

using TallenorCommon.GlobalCommon;

public class GameStoreProductItemContentRemoveAdsData : TallenorStoreProductItemContentBaseData
{
    public GameStoreProductItemContentRemoveAdsData()
    {
    }

    public override bool IsObtained()
    {
        return GameData.SharedData.AdsIsRemoved;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        GameData.SharedData.RemoveAds();
    }
}
