using UnityEngine;
using UnityEngine.Advertisements;

namespace BrinoTia
{
    /// <summary>
    /// Rewarded video through Unity Ads; an ad watched to its end pays RewardCoin and saves.
    /// </summary>
    public static class QY_UnityAdsManager
    {
        const string RewardPlacementID = "rewardedVideo";

        // Coins paid for one finished rewarded video.
        public const int RewardCoin = 100;

        public static bool IsReady()
        {
            return Advertisement.IsReady(RewardPlacementID);
        }

        public static void ShowRewardAd()
        {
            ShowOptions tOptions = new ShowOptions();
            tOptions.resultCallback = HandleShowResult;
            Advertisement.Show(RewardPlacementID, tOptions);
        }

        // Skipped or failed ads pay nothing.
        static void HandleShowResult(ShowResult theResult)
        {
            if (ShowResult.Finished != theResult)
            {
                Debug.Log("reward ad not finished: " + theResult);
                return;
            }

            Game_Common.PlayerDataSystemManager.AddCoin(RewardCoin);
            Game_Common.SaveLoadSystemManager.SaveGame();
        }
    }
}
