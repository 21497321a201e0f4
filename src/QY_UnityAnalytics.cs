/*
 * Sends game events to Unity Analytics, each as a custom event named after its method, with the
 * method's arguments as parameters. The events cover level starts and completions, mini-challenge
 * prompts, starts and completions, interstitial ad shows, car unlocks and part upgrades.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace BrinoTia
{
    /// <summary>
    /// Game events sent to Unity Analytics, one custom event per method, named after it.
    /// </summary>
    public static class QY_UnityAnalytics
    {
        public static void GameLevelStart(int theLevelID, int theVehicleID)
        {
            // Start and complete share the same two keys, so the two events can be paired by level
            // and car.
            Analytics.CustomEvent("GameLevelStart", new Dictionary<string, object> { { "levelID", theLevelID }, { "vehicleID", theVehicleID } });
        }

        public static void GameLevelComplete(int theLevelID, int theVehicleID)
        {
            Analytics.CustomEvent("GameLevelComplete", new Dictionary<string, object> { { "levelID", theLevelID }, { "vehicleID", theVehicleID } });
        }

        public static void MiniChallengeAsk()
        {
            // An empty dictionary sends the event with no parameters.
            Analytics.CustomEvent("MiniChallengeAsk", new Dictionary<string, object>());
        }

        public static void MiniChallengeStart(UnlockConditionSystemManager.EUnlockCondition theMCType)
        {
            // The challenge type goes out as its enum name, such as "MC_RoadBlock", not as its
            // number.
            Analytics.CustomEvent("MiniChallengeStart", new Dictionary<string, object> { { "MCType", theMCType.ToString() } });
        }

        public static void MiniChallengeComplete(UnlockConditionSystemManager.EUnlockCondition theMCType)
        {
            Analytics.CustomEvent("MiniChallengeComplete", new Dictionary<string, object> { { "MCType", theMCType.ToString() } });
        }

        public static void AdmobInterstitialAdsShow()
        {
            Analytics.CustomEvent("AdmobInterstitialAdsShow", new Dictionary<string, object>());
        }

        public static void VehicleUnlock(int theVehicleID)
        {
            Analytics.CustomEvent("VehicleUnlock", new Dictionary<string, object> { { "vehicleID", theVehicleID } });
        }

        public static void VehicleUnitUpgrade(int theVehicleID, int theUnitPos)
        {
            // Keys are vehicleID and unitPos, the slot position of the upgraded part.
            Analytics.CustomEvent("VehicleUnitUpgrade", new Dictionary<string, object> { { "vehicleID", theVehicleID }, { "unitPos", theUnitPos } });
        }
    }
}
