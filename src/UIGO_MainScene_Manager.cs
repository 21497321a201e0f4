/*
 * Main-menu counterpart to the gameplay UI manager: a static instance set in Awake, plus
 * references to each menu panel. CloseAllPanel hides seven of those panels, and SwitchWait toggles
 * a waiting overlay and logs the new state.
 */
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_MainScene_Manager : UIGO_BaseMainUI_Manager
    {
        public static UIGO_MainScene_Manager instance;

        public UIGO_ViewScene_Manager UIGO_ViewScene_Manager = null;
        public UIGO_PlayerBar_Manager UIGO_PlayerBar_Manager = null;
        public UIGO_NoMoney_Manager UIGO_NoMoney_Manager = null;
        public UIGO_PlayMenu_Manager UIGO_PlayMenu_Manager = null;
        public UIGO_GameplaySelect_Manager UIGO_GameplaySelect_Manager = null;
        public UIGO_VehicleGarage_Manager UIGO_VehicleGarage_Manager = null;
        public UIGO_VehicleUpgrade_Manager UIGO_VehicleUpgrade_Manager = null;
        public UIGO_VehicleUnitUpgrade_Manager UIGO_VehicleUnitUpgrade_Manager = null;
        public UIGO_GameLevel_Manager UIGO_GameLevel_Manager = null;
        public UIGO_PlayMode_Manager UIGO_PlayMode_Manager = null;
        public GameObject UIGO_Wait = null;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// The view scene, player bar, no-money panel and wait overlay are left untouched. The shop
        /// opened with OpenPanelGOWithOutClose therefore stays as it is.
        /// </summary>
        public override void CloseAllPanel()
        {
            UIGO_PlayMenu_Manager.gameObject.SetActive(false);
            UIGO_GameplaySelect_Manager.gameObject.SetActive(false);
            UIGO_VehicleGarage_Manager.gameObject.SetActive(false);
            UIGO_VehicleUpgrade_Manager.gameObject.SetActive(false);
            UIGO_VehicleUnitUpgrade_Manager.gameObject.SetActive(false);
            UIGO_GameLevel_Manager.gameObject.SetActive(false);
            UIGO_PlayMode_Manager.gameObject.SetActive(false);
        }

        public void SwitchWait(bool theIsShow)
        {
            UIGO_Wait.gameObject.SetActive(theIsShow);
            Debug.Log(theIsShow);
        }
    }
}
