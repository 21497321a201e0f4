/*
 * Holds references to each gameplay panel and exposes itself through a static instance set in
 * Awake, so other gameplay scripts can reach the panels through it. InitGameplayUI fills the HUD
 * distance from the player's stored total distance.
 */
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_GameplayUI_Manager : UIGO_BaseMainUI_Manager
    {
        /// <summary>
        /// Null until Awake runs, then holds the most recently awakened instance.
        /// </summary>
        public static UIGO_GameplayUI_Manager instance = null;

        public UIGO_GP_VehicleController_Manager UIGO_GP_VehicleController_Manager = null;
        public UIGO_GP_Pause_Manager UIGO_GP_Pause_Manager = null;
        public UIGO_GP_MiniChallengeAsk_Manager UIGO_GP_MiniChallengeAsk_Manager = null;
        public UIGO_GP_MCFailContinue_Manager UIGO_GP_MCFailContinue_Manager = null;
        public UIGO_GP_Level_Complete UIGO_GP_Level_Complete = null;
        public UIGO_GP_Level_Fail UIGO_GP_Level_Fail = null;
        public UIGO_GP_Ads_Manager UIGO_GP_Ads_Manager = null;

        private void Awake()
        {
            instance = this;
        }

        public void InitGameplayUI()
        {
            UIGO_GP_VehicleController_Manager.UpdateKM((float)(Game_Common.PlayerDataSystemManager.PlayerDataTable.TotalDis));
        }
    }
}
