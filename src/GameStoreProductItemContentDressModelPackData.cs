/*
 * Store content item covering one or more dress model packs. It counts as obtained only when the
 * dress asset manager reports none of its packs locked. Obtain hands the whole name array and the
 * new-purchase flag to that manager to unlock.
 */
using UnityEngine;

using TallenorCommon.GlobalCommon;
using TallenorCommon.DressOrganization;

public class GameStoreProductItemContentDressModelPackData : TallenorStoreProductItemContentBaseData
{
    private string[] mModelPacks;

    public GameStoreProductItemContentDressModelPackData(params string[] pModelPacks)
    {
        mModelPacks = pModelPacks;
    }

    public override bool IsObtained()
    {
        // A null array skips the check and reports obtained; an empty array does the same because
        // the loop never runs.
        if (mModelPacks != null)
        {
            TallenorDressAssetManager _DressAssetManager = TallenorDressAssetManager.SharedManager;

            foreach (string _ModelPackName in mModelPacks)
            {
                // Stops at the first locked pack: with packs A and B, a locked B alone makes the
                // result false.
                if (_DressAssetManager.DressModelPackIsLocked(_ModelPackName))
                {
                    // 該 DressModelPack 還沒有解鎖
                    return false;
                }
            }
        }

        return true;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        TallenorDressAssetManager.SharedManager.UnlockDressModelPack(mModelPacks, pIsPurchasedNew);
    }
}
