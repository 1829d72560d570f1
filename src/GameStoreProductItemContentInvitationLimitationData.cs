/*
 * Store content item for the invitation limit. It reads a release flag from the shared game data
 * and, on Obtain, asks that object to release the remaining invitation times, ignoring
 * pIsPurchasedNew.
 */
using UnityEngine;

using TallenorCommon.GlobalCommon;

public class GameStoreProductItemContentInvitationLimitationData : TallenorStoreProductItemContentBaseData
{
    public GameStoreProductItemContentInvitationLimitationData()
    {
    }

    public override bool IsObtained()
    {
        return GameData.SharedData.InvitationTimesLimitationIsReleased;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        GameData.SharedData.InvitationReleaseRemainingTimesLimitation();
    }
}
