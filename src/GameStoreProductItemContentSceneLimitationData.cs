/*
 * Store content item that releases entry to a set of scenes. It counts as obtained only if the
 * shared game data allows entry to every listed scene, and Obtain releases them all in one call.
 */
using UnityEngine;

using TallenorCommon.GlobalCommon;

public class GameStoreProductItemContentSceneLimitationData : TallenorStoreProductItemContentBaseData
{
    private GameSceneId[] mSceneIds;

    public GameStoreProductItemContentSceneLimitationData(params GameSceneId[] sceneIds)
    {
        mSceneIds = sceneIds;
    }

    public override bool IsObtained()
    {
        // A null or empty scene list reports obtained, since nothing is left to check.
        if (mSceneIds != null)
        {
            foreach (GameSceneId _SceneId in mSceneIds)
            {
                if (!GameData.SharedData.IsSceneReleasedAllowEnter(_SceneId))
                {
                    // 該場景的使用次數限制制還沒有解開
                    return false;
                }
            }
        }

        return true;
    }

    public override void Obtain(bool pIsPurchasedNew)
    {
        // Passes true as the second argument whatever pIsPurchasedNew holds.
        GameData.SharedData.ReleaseSceneAllowEnter(mSceneIds, true);
    }
}
