/*
 * Runs the garage screen. It lists every vehicle from the data manager as a grid item; clicking
 * one selects it, shows it in the view scene and picks one of three info states. An unlocked
 * vehicle shows the unlocked content. One whose unlock condition is met, or whose parts suffice,
 * shows a To Get button. Otherwise the lock content lists its unlock conditions and coin cost. A
 * successful Unlock or To Get changes the vehicle's state, re-shows it and saves. New badges are
 * recomputed in Init and on every later enable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_VehicleGarage_Manager : MonoBehaviour
    {
        public GameObject SVItem_Vehicle_Prefab;
        public UIButton UIBtn_LeftArrow;
        public UIButton UIBtn_RightArrow;
        public UIWidget Container_Lock;
        public UIGrid UIGrid_UnlockCondition;
        public GameObject SVItem_UnlockCondition_Prefab;
        public UIButton UIBtn_Unlock;
        public UIButton UIBtn_ToGet;
        public UIWidget Container_Unlock;
        public UIButton UIBtn_Select;
        public UIButton UIBtn_Upgrade;
        public UIGrid UIGrid_AllVehicle;

        /// <summary>
        /// OnEnable runs before Start on the first activation. This flag keeps SetAnyNew from
        /// running until Init has built the grid and wired the buttons; Init itself calls SetAnyNew
        /// once.
        /// </summary>
        private bool IsInited = false;
        /// <summary>
        /// The vehicle whose info is shown. The Unlock, To Get and Select buttons and the upgrade
        /// badge check all act on it.
        /// </summary>
        private int selectVehicleID;
        // Use this for initialization
        private void OnEnable()
        {
            if (IsInited)
            {
                SetAnyNew();
            }
        }
        void Start()
        {
            Init();
        }
        private void Init()
        {
            // Starts on the player's current vehicle; SetAnyNew below may move the selection to an
            // obtainable vehicle.
            selectVehicleID = Game_Common.PlayerDataSystemManager.GetCurrentVehicleID();
            InitVehicleSV();
            CheckLockStats(selectVehicleID);
            UIEventListener.Get(UIBtn_Unlock.gameObject).onClick += Btn_Unlock_OnClick;
            UIEventListener.Get(UIBtn_ToGet.gameObject).onClick += Btn_ToGet_OnClick;
            UIEventListener.Get(UIBtn_Select.gameObject).onClick += Btn_Select_OnClick;
            UIEventListener.Get(UIBtn_Upgrade.gameObject).onClick += Btn_Upgrade_OnClick;
            SetAnyNew();
            IsInited = true;
        }

        private void InitVehicleSV()
        {
            // Removes any earlier items so a rebuild does not duplicate the list.
            QY_Utility.DestroyAllChildren(UIGrid_AllVehicle.gameObject);
            List<DataManager.PZB_VehicleData> tPZB_VDList = new List<DataManager.PZB_VehicleData>(Game_Common.DataManager.PZB_VehicleData_Array);
            // The lambda names its parameters in reverse, so this sorts by ShowNo descending, and
            // the Reverse call below makes it ascending. For example, ShowNo 3, 1, 2 becomes 3, 2,
            // 1 and then 1, 2, 3. The list is a copy, so the data array's order is untouched.
            tPZB_VDList.Sort((DataManager.PZB_VehicleData e2, DataManager.PZB_VehicleData e1) => { return e1.ShowNo.CompareTo(e2.ShowNo); });
            tPZB_VDList.Reverse();
            for (int i = 0; i < tPZB_VDList.Count; i++)
            {
                // Each item stores its vehicle ID as text in UIGO_Param so SVItem_Vehicle_OnClick
                // can parse it back.
                GameObject tVItem = UI_Utility.AddUIGridItemByPrefab(UIGrid_AllVehicle, SVItem_Vehicle_Prefab);
                SetVehicleSVItem(tVItem, tPZB_VDList[i]);
                UIEventListener.Get(tVItem).onClick += SVItem_Vehicle_OnClick;
            }
        }

        private void CheckLockStats(int theVehicleID)
        {
            // States are checked in order: unlocked in the saved data wins, then a met unlock
            // condition or enough parts, and only then the locked view. The upgrade badge is
            // refreshed only for an unlocked vehicle.
            if (Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(theVehicleID))
            {
                SetUnlockContent(theVehicleID);
                SetNew_Upgrade();
            }
            else if (Game_Common.VehicleSystemManager.IsVehicleUnlockInUC(theVehicleID) || Game_Common.VehiclePartSystemManager.IsVehiclePartEnough(theVehicleID))
            {
                SetToGetContent(theVehicleID);
            }
            else
            {
                SetLockContent(theVehicleID);
            }
        }

        #region 添加载具Item
        private void SetVehicleSVItem(GameObject theGO, DataManager.PZB_VehicleData thePZB_VD)
        {
            theGO.GetComponent<UIGO_Param>().ParamArray = new string[] { thePZB_VD.ID.ToString() };
            theGO.transform.Find("Sprite").GetComponent<UISprite>().spriteName = thePZB_VD.ImagePath;
        }
        #endregion

        private void CloseAllInfoContent()
        {
            // Hides all three info states so each Set*Content method shows exactly one.
            Container_Unlock.gameObject.SetActive(false);
            Container_Lock.gameObject.SetActive(false);
            UIBtn_ToGet.gameObject.SetActive(false);
        }
        /// <summary>
        /// 设置已经解锁的载具信息内容
        /// </summary>
        /// <param name="theVehicleID"></param>
        private void SetUnlockContent(int theVehicleID)
        {
            CloseAllInfoContent();
            Container_Unlock.gameObject.SetActive(true);
        }

        private void SetToGetContent(int theVehicleID)
        {
            CloseAllInfoContent();
            UIBtn_ToGet.gameObject.SetActive(true);
        }

        /// <summary>
        /// 设置未解锁的载具信息内容
        /// </summary>
        /// <param name="theVehicleID"></param>
        private void SetLockContent(int theVehicleID)
        {
            DataManager.PZB_VehicleData tPZB_VD = Game_Common.VehicleSystemManager.Get_PZB_VehicleData(theVehicleID);

            List<UnlockConditionSystemManager.UnlockConditionInfo> tUCIList = Game_Common.UnlockConditionSystemManager.GetUnlockConditionInfoList(tPZB_VD.UnlockCoditionID);
            CloseAllInfoContent();
            Container_Lock.gameObject.SetActive(true);
            // The coin cost label sits under the Unlock button and shows the price
            // Btn_Unlock_OnClick will spend.
            UIBtn_Unlock.transform.Find("Label_CoinCost").GetComponent<UILabel>().text = tPZB_VD.CoinCost.ToString();
            // Old condition items are removed each time so switching vehicles does not accumulate
            // rows.
            QY_Utility.DestroyAllChildren(UIGrid_UnlockCondition.gameObject);
            UIGrid_UnlockCondition.Reposition();
            for (int i = 0; i < tUCIList.Count; i++)
            {
                GameObject tUCItem = UI_Utility.AddUIGridItemByPrefab(UIGrid_UnlockCondition, SVItem_UnlockCondition_Prefab);
                SetUnlockConditionSVItem(tUCItem, tUCIList[i]);
            }
            UIGrid_UnlockCondition.Reposition();
        }

        private void SetUnlockConditionSVItem(GameObject theGO, UnlockConditionSystemManager.UnlockConditionInfo theUCInfo)
        {
            // Base conditions count as complete and keep the prefab's label text. PlayerDis shows
            // its value with a KM suffix and is checked against the player's distance. Every other
            // type is checked as a mini challenge of that type and value.
            bool tIsComplete = false;
            if (UnlockConditionSystemManager.EUnlockCondition.Base == theUCInfo.UnlockConditionType)
            {
                tIsComplete = true;
            }
            else if (UnlockConditionSystemManager.EUnlockCondition.PlayerDis == theUCInfo.UnlockConditionType)
            {
                theGO.transform.Find("Label").GetComponent<UILabel>().text = Game_Common.UnlockConditionSystemManager.GetUnlockConditionDescName(theUCInfo.UnlockConditionType) + " " + theUCInfo.Value + "KM";
                tIsComplete = Game_Common.UnlockConditionSystemManager.IsPlayerDisComplete(theUCInfo.Value);
            }
            else
            {
                theGO.transform.Find("Label").GetComponent<UILabel>().text = Game_Common.UnlockConditionSystemManager.GetUnlockConditionDescName(theUCInfo.UnlockConditionType) + " " + theUCInfo.Value;
                tIsComplete = Game_Common.UnlockConditionSystemManager.IsMiniChallengeComplete(theUCInfo.UnlockConditionType, theUCInfo.Value);
            }
            theGO.transform.Find("Sprite_Complete").gameObject.SetActive(tIsComplete);
        }

        /// <summary>
        /// 展示载具信息
        /// </summary>
        /// <param name="theVehicleID"></param>
        private void ShowVehicleInfo(int theVehicleID)
        {
            // Stores the ID before CheckLockStats so the upgrade badge check and later button
            // clicks use the new vehicle.
            selectVehicleID = theVehicleID;
            CheckLockStats(theVehicleID);
            UIGO_MainScene_Manager.instance.UIGO_ViewScene_Manager.SetVehicle(theVehicleID);
        }

        private void SVItem_Vehicle_OnClick(GameObject theGO)
        {
            // Parses the ID stored by InitVehicleSV.
            int lVehicleID = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[0]);
            ShowVehicleInfo(lVehicleID);
        }

        private void Btn_LeftArrow_OnClick(GameObject theGO)
        {

        }

        private void Btn_Unlock_OnClick(GameObject theGO)
        {
            var tTempPZBVD = Game_Common.VehicleSystemManager.Get_PZB_VehicleData(selectVehicleID);
            // An unknown ID leaves the panel unchanged.
            if (null == tTempPZBVD)
            {
                return;
            }
            // SpendCoin returns whether the coins were taken. Only then is the vehicle unlocked,
            // shown as unlocked and saved; otherwise the no-money panel opens on top of the garage
            // without closing it.
            if (Game_Common.PlayerDataSystemManager.SpendCoin(tTempPZBVD.CoinCost))
            {
                Game_Common.VehicleSystemManager.UnlockVehicle(selectVehicleID);
                SetUnlockContent(selectVehicleID);
                Game_Common.SaveLoadSystemManager.SaveGame();
            }
            else//金币不足
            {
                UIGO_MainScene_Manager.instance.OpenPanelGOWithOutClose(UIGO_MainScene_Manager.instance.UIGO_NoMoney_Manager.gameObject);
            }
        }

        private void Btn_ToGet_OnClick(GameObject theGO)
        {
            // Condition unlock is tried before part unlock, and if neither holds the click does
            // nothing. Both paths re-run CheckLockStats so the view moves to the unlocked state.
            if (Game_Common.VehicleSystemManager.IsVehicleUnlockInUC(selectVehicleID)) //手动解锁
            {
                Game_Common.VehicleSystemManager.UnlockVehicle(selectVehicleID);
                CheckLockStats(selectVehicleID);
                Game_Common.SaveLoadSystemManager.SaveGame();
            }
            else if (Game_Common.VehiclePartSystemManager.IsVehiclePartEnough(selectVehicleID)) //碎片解锁
            {
                Game_Common.VehicleSystemManager.UnlockVehicleByPart(selectVehicleID);
                CheckLockStats(selectVehicleID);
                Game_Common.SaveLoadSystemManager.SaveGame();
            }
        }

        private void Btn_Select_OnClick(GameObject theGO)
        {
            // Returning to the play menu runs its OnEnable, which spawns this newly chosen vehicle
            // in the view scene.
            Game_Common.PlayerDataSystemManager.SetCurrentVehicleID(selectVehicleID);
            UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_PlayMenu_Manager.gameObject);
        }

        private void Btn_Upgrade_OnClick(GameObject theGO)
        {
            UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_VehicleUpgrade_Manager.gameObject);
        }
        #region NEW标签相关
        /// <summary>
        /// 计算并设置new标签
        /// </summary>
        private void SetAnyNew()
        {
            // Clears the upgrade badge before the checks. An obtainable vehicle takes precedence:
            // it is selected and shown, and its own state check decides the upgrade badge.
            UIBtn_Upgrade.gameObject.SendMessage("SwitchNewGO", false, SendMessageOptions.DontRequireReceiver);
            if (SetNew_VehicleGet())
            {
                return;
            }
            if (SetNew_Upgrade())
            {
                return;
            }
        }

        private bool SetNew_VehicleGet()
        {
            // Refreshes CanGetVehicleIDList before it is read; the first entry in that list is the
            // car shown.
            Game_Common.AnyNewSystemManager.NewVehicleGet();
            if (0 < Game_Common.AnyNewSystemManager.CanGetVehicleIDList.Count)
            {
                int tVehicleIDGet = Game_Common.AnyNewSystemManager.CanGetVehicleIDList[0];
                ShowVehicleInfo(tVehicleIDGet);
                return true;
            }
            return false;
        }
        private bool SetNew_Upgrade()
        {
            // The badge is cleared before the count so a vehicle with nothing to upgrade or
            // install ends without it. The lists are refreshed for the selected vehicle before
            // being counted.
            UIBtn_Upgrade.gameObject.SendMessage("SwitchNewGO", false, SendMessageOptions.DontRequireReceiver);
            Game_Common.AnyNewSystemManager.NewVehicleUpgrade(selectVehicleID);
            if (0 < Game_Common.AnyNewSystemManager.CanVehicleUnitUPList.Count || 0 < Game_Common.AnyNewSystemManager.CanVehicleUnitMaterialInstallList.Count)
            {
                UIBtn_Upgrade.gameObject.SendMessage("SwitchNewGO", true, SendMessageOptions.DontRequireReceiver);
                return true;
            }
            return false;
        }
        #endregion
    }
}
