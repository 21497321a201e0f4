/*
 * In-game HUD that shows distance and pops up overlays for part collection, vehicle unlock,
 * challenge award, messages and HUD info. Each overlay is filled first and then activated; the
 * item components start their own hide timers when enabled (a message only when its VisualTime is
 * positive). Instant messages are spawned fresh from a prefab each time, and the pause button
 * opens the pause panel through the gameplay UI manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_GP_VehicleController_Manager : MonoBehaviour
    {
        public UILabel UILabel_KM = null;
        public UIItem_VehicleUnlock UI_VehicleUnlock = null;
        public UIItem_VehiclePartCollection UI_VehiclePart = null;
        public UIItem_ChallengeAward UI_ChallengeAward = null;
        public UIItem_Message UI_Message = null;
        /// <summary>
        /// Uses the same message component as UI_Message, but HUDInfo shows or hides it as the
        /// caller asks instead of always showing it.
        /// </summary>
        public UIItem_Message UI_HUDInfo = null;

        public GameObject Prefab_InstantMessage = null;

        public UIButton UIBtn_Pause = null;
        
        void Start()
        {
            Init();
        }

        void Init()
        {
            UIEventListener.Get(UIBtn_Pause.gameObject).onClick += Btn_Pause_OnClick;
        }

        public void UpdateKM(float theNum)
        {
            UILabel_KM.text = UI_Utility.DisKMToStr(theNum);
        }

        public void VehiclePartCollection(int theNowPartNum, int theTotalNum, int theVehicleID)
        {
            UI_VehiclePart.SetPart(theNowPartNum, theTotalNum, theVehicleID);
            // Content is set before activation so the item's OnEnable timer starts with it in
            // place. If the item is already active, SetActive(true) does not rerun OnEnable, so
            // the timer is not restarted.
            UI_VehiclePart.gameObject.SetActive(true);
        }

        public void VehicleUnlock(int theVehicleID)
        {
            UI_VehicleUnlock.SetVehicle(theVehicleID);
            UI_VehicleUnlock.gameObject.SetActive(true);
        }

        public void ChallengeAward(int theCoin, Dictionary<int, int> theAllMaterialAwardDict)
        {
            UI_ChallengeAward.SetCoinAward(theCoin);
            UI_ChallengeAward.SetAllMaterialAward(theAllMaterialAwardDict);
            UI_ChallengeAward.gameObject.SetActive(true);
        }

        public void Message(string theTitle, string theInfo)
        {
            UI_Message.SetMessage(theTitle, theInfo);
            UI_Message.gameObject.SetActive(true);
        }

        public void HUDInfo(bool isShow, string theTitle, string theInfo)
        {
            UI_HUDInfo.SetMessage(theTitle, theInfo);
            UI_HUDInfo.gameObject.SetActive(isShow);
        }

        public void ShowInstantMessage(string theInfo)
        {
            GameObject tempMsg = Instantiate(Prefab_InstantMessage);
            tempMsg.GetComponent<UIItem_InstantMessage>().SetMessage(theInfo);
            // Setting transform.parent keeps the world position, so local position and scale are
            // reset afterwards to sit at this object's origin at unit scale.
            tempMsg.transform.parent = this.transform;
            tempMsg.transform.localPosition = Vector3.zero;
            tempMsg.transform.localScale = new Vector3(1, 1, 1);
            tempMsg.SetActive(true);
        }

        public void Btn_Pause_OnClick(GameObject theGO)
        {
            UIGO_GameplayUI_Manager.instance.OpenPanelGO(UIGO_GameplayUI_Manager.instance.UIGO_GP_Pause_Manager.gameObject);
        }
    }
}
