/*
 * Runs the play menu. Each time it is enabled, it asks the view scene to spawn the player's
 * current vehicle, but only when the main scene manager and its view scene manager exist. It then
 * recomputes the garage button's new badge. Start wires the Drive button to the play mode panel
 * and the Garage button to the garage panel.
 */
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_PlayMenu_Manager : MonoBehaviour
    {
        public UIButton UIBtn_Drive;
        public UIButton UIBtn_Garage;

        private void OnEnable()
        {
            if (null != UIGO_MainScene_Manager.instance && null != UIGO_MainScene_Manager.instance.UIGO_ViewScene_Manager)
            {
                UIGO_MainScene_Manager.instance.UIGO_ViewScene_Manager.SpawnPlayerCurrentVehicle();
            }
            SetAnyNew();
        }
        // Use this for initialization
        void Start()
        {
            Init();
        }
        private void Init()
        {
            UIEventListener.Get(UIBtn_Drive.gameObject).onClick += Btn_Drive_OnClick;
            UIEventListener.Get(UIBtn_Garage.gameObject).onClick += Btn_Garage_OnClick;
        }
        private void Btn_Drive_OnClick(GameObject theGO)
        {
            UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_PlayMode_Manager.gameObject);
        }

        private void Btn_Garage_OnClick(GameObject theGO)
        {
            UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_VehicleGarage_Manager.gameObject);
        }

        private void SetAnyNew()
        {
            // The badge is cleared first, and each later check can only turn it on. It ends on
            // when either an obtainable vehicle exists or the current vehicle has an upgrade or a
            // material install available.
            UIBtn_Garage.gameObject.SendMessage("SwitchNewGO", false, SendMessageOptions.DontRequireReceiver);
            Game_Common.AnyNewSystemManager.NewVehicleGet();
            // NewVehicleGet refreshes CanGetVehicleIDList so the count below is current.
            if (0 < Game_Common.AnyNewSystemManager.CanGetVehicleIDList.Count)
            {
                UIBtn_Garage.gameObject.SendMessage("SwitchNewGO", true, SendMessageOptions.DontRequireReceiver);
            }
            // Refreshes the upgrade and install lists for the current vehicle before they are
            // counted.
            Game_Common.AnyNewSystemManager.NewVehicleUpgrade(Game_Common.PlayerDataSystemManager.GetCurrentVehicleID());
            if (0 < Game_Common.AnyNewSystemManager.CanVehicleUnitUPList.Count || 0 < Game_Common.AnyNewSystemManager.CanVehicleUnitMaterialInstallList.Count)
            {
                UIBtn_Garage.gameObject.SendMessage("SwitchNewGO", true, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
