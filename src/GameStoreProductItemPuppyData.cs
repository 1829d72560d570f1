/*
 * Store content item for puppies. IsObtained asks the shared game data whether a puppy is
 * obtained, while Obtain unlocks all puppies there and ignores pIsPurchasedNew.
 */
using UnityEngine;

using TallenorCommon.GlobalCommon;

public class GameStoreProductItemPuppyData : TallenorStoreProductItemContentBaseData
{
    public GameStoreProductItemPuppyData()
    {
    }

    public override bool IsObtained()
    {
        return GameData.SharedData.isPuppyObtained();
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        GameData.SharedData.UnlockAllPuppy();
    }
}
