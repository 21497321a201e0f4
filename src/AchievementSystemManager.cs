// Achievements: reaching a distance reward unlocks its car.
using UnityEngine;

namespace BrinoTia
{
    public class AchievementSystemManager : MonoBehaviour
    {
        public enum EAchievementType
        {
            TotalDis,   // 总里程
        }

        public void Init()
        {
            // The rewards are read from config on every check; nothing to prepare.
        }

        /// <summary>
        /// TotalDis: every distance reward reached unlocks its car once and shows the HUD popup.
        /// </summary>
        public void CheckAchievement(EAchievementType theType, int theValue)
        {
            if (EAchievementType.TotalDis != theType)
            {
                return;
            }

            DataManager.PZB_PlayerDisReward[] RewardArray = Game_Common.DataManager.PZB_PlayerDisReward_Array;
            for (int Index = 0; Index < RewardArray.Length; Index++)
            {
                int VehicleID = RewardArray[Index].VehicleID;
                if (RewardArray[Index].Distance <= theValue && !Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(VehicleID))
                {
                    Game_Common.VehicleSystemManager.UnlockVehicle(VehicleID);
                    if (null != UIGO_GameplayUI_Manager.instance)
                    {
                        UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.VehicleUnlock(VehicleID);
                    }
                }
            }
        }
    }
}
