/*
 * Shows the upgrade panel for one unit of one vehicle. OnEnable and every later step read the unit
 * and cost data that ConfigVehicleUnit caches, so that call has to come before the panel is
 * enabled. Each required material slot stays red and clickable until enough is installed. Clicking
 * a slot opens an info box with the owned count, ways to find the material and an Install button;
 * installing spends materials and redraws the panel. When the unit can be upgraded, the upgrade
 * button spends coins, upgrades the unit, returns to the garage and shows the gain.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_VehicleUnitUpgrade_Manager : MonoBehaviour
    {
        public UISprite UISprite_Unit;
        public Transform[] MaterialItemArray;
        public GameObject MaterialInfoGO;

        public UILabel UILabel_MaterialHaveNum;

        public Transform[] MaterialFindArray;
        public UIButton UIBtn_InstallMaterial;

        public UIButton UIBtn_UnitUpgrade;

        /// <summary>
        /// These are set only by ConfigVehicleUnit: VUI gives the unit's ID, PZB_VU its cost ID,
        /// and DSPZB_UUC the material slots and coin cost used across the panel.
        /// </summary>
        private int UpgradeVehicleID;
        private int VehicleUnitPos;
        private VehicleUpgradeSystemManager.VehicleUnitInfo VUI;
        private DataManager.DataSetPZB_UnitUpgradeCost DSPZB_UUC;
        private DataManager.PZB_VehicleUnit PZB_VU;

        private void OnEnable()
        {
            SetPanel();
        }

        public void ConfigVehicleUnit(int theVehicleID, int theUnitPos)
        {
            UpgradeVehicleID = theVehicleID;
            VehicleUnitPos = theUnitPos;
            VUI = Game_Common.VehicleUpgradeSystemManager.GetVehicleUnitInfoByPos(UpgradeVehicleID, VehicleUnitPos);
            PZB_VU = Game_Common.VehicleUpgradeSystemManager.GetPZB_VehicleUnit(VUI.UnitID);
            DSPZB_UUC = Game_Common.VehicleUpgradeSystemManager.GetDataSetPZB_UnitUpgradeCost(PZB_VU.UpCostID);

            // Positions 1 to 3 choose the icon; any other position leaves the sprite as it was.
            switch (theUnitPos)
            {
                case 1://最大车速
                    UISprite_Unit.spriteName = "car_speed";
                    break;
                case 2://加速度
                    UISprite_Unit.spriteName = "acceleration";
                    break;
                case 3://制动力
                    UISprite_Unit.spriteName = "brake";
                    break;
            }
        }

        // Use this for initialization
        void Start()
        {
            Init();
        }
        private void Init()
        {
            InitPanel();
        }

        private void InitPanel()
        {
            // Each slot is filled and tagged with its array index. The Install, Upgrade and
            // find-way click handlers are added only here, and Start runs once, so they are not
            // added twice.
            for (int i = 0; i < MaterialItemArray.Length; i++)
            {
                InitMaterialItem(i);
            }
            if (Game_Common.VehicleUpgradeSystemManager.IsCanVehicleUnitUpgrade(UpgradeVehicleID, VehicleUnitPos))
            {
                MaterialInfoGO.gameObject.SetActive(false);
                SetUnitUpgradeBtn(true);
            }
            else
            {
                SetUnitUpgradeBtn(false);
            }
            UIEventListener.Get(UIBtn_InstallMaterial.gameObject).onClick += Btn_InstallMaterial_OnClick;
            UIEventListener.Get(UIBtn_UnitUpgrade.gameObject).onClick += Btn_UnitUpgrade_OnClick;
            for (int i = 0; i < MaterialFindArray.Length; i++)
            {
                UIEventListener.Get(MaterialFindArray[i].gameObject).onClick += SVItem_MaterialFind_OnClick;
            }
        }

        private void SetPanel()
        {
            // The info box is hidden and all slot badges cleared first, so only slots that
            // SetMaterialItem still finds installable get a badge again.
            MaterialInfoGO.gameObject.SetActive(false);
            SetNew_ClearAll();
            // When the unit can be upgraded the upgrade button shows; otherwise it is hidden,
            // though its coin label is still set.
            if (Game_Common.VehicleUpgradeSystemManager.IsCanVehicleUnitUpgrade(UpgradeVehicleID, VehicleUnitPos))
            {
                MaterialInfoGO.gameObject.SetActive(false);
                SetUnitUpgradeBtn(true);
            }
            else
            {
                SetUnitUpgradeBtn(false);
            }
            for (int i = 0; i < MaterialItemArray.Length; i++)
            {
                SetMaterialItem(i);
            }
        }

        private void InitMaterialItem(int theIndex)
        {
            SetMaterialItem(theIndex);
            // The stored value is the zero-based array index; Btn_MaterialItem_OnClick adds 1 to
            // get the cost-data slot.
            MaterialItemArray[theIndex].GetComponent<UIGO_Param>().ParamArray = new string[] { theIndex.ToString() };
        }

        private void SetMaterialItem(int theIndex)
        {
            int tMaterialID = GameMaterialSystemManager.DEF_InvalidMaterialID;
            int tMaterialNum = 0;
            // Array index i maps to cost-data slot i + 1, so index 0 reads slot 1.
            DSPZB_UUC.GetMaterialIDAndNum(theIndex + 1, out tMaterialID, out tMaterialNum);
            // A slot with no material in the cost data is hidden.
            if (GameMaterialSystemManager.DEF_InvalidMaterialID == tMaterialID)
            {
                MaterialItemArray[theIndex].gameObject.SetActive(false);
            }
            else
            {
                var tUnInstall = MaterialItemArray[theIndex].Find("Sprite_UnInstall").gameObject;
                var tSprite = MaterialItemArray[theIndex].Find("Sprite").GetComponent<UISprite>();
                var tNumLabel = MaterialItemArray[theIndex].Find("Label").GetComponent<UILabel>();

                var tPZB_GM = Game_Common.GameMaterialSystemManager.GetPZB_GameMaterial(tMaterialID);
                // A slot counts as installed once its installed amount reaches the required
                // amount: it turns white, loses the uninstalled mark and has its click handler
                // removed. Otherwise it is red and clickable, and it gets a new badge if the
                // player owns enough material. Assigning rather than adding the handler keeps
                // repeated refreshes from stacking it.
                if (tMaterialNum <= Game_Common.VehicleUpgradeSystemManager.GetVehicleUnitMaterialInstallNum(UpgradeVehicleID, VehicleUnitPos, theIndex + 1))//已安装
                {
                    tNumLabel.color = Color.white;
                    tUnInstall.SetActive(false);
                    UIEventListener.Get(MaterialItemArray[theIndex].gameObject).onClick = null;
                }
                else
                {
                    tNumLabel.color = Color.red;
                    tUnInstall.SetActive(true);
                    UIEventListener.Get(MaterialItemArray[theIndex].gameObject).onClick = Btn_MaterialItem_OnClick;
                    if (tMaterialNum <= Game_Common.GameMaterialSystemManager.GetMaterialHave(tMaterialID))
                    {
                        SetNew_MaterialInstall(theIndex);//NEW标签：安装配件
                    }
                }
                tSprite.spriteName = tPZB_GM.ImageStr;
                tNumLabel.text = "x " + tMaterialNum;
                MaterialItemArray[theIndex].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 设置信息面板
        /// </summary>
        /// <param name="thePos"></param>
        private void SetMaterialInfo(int thePos)
        {
            int tMaterialID = GameMaterialSystemManager.DEF_InvalidMaterialID;
            int tMaterialNum = 0;
            DSPZB_UUC.GetMaterialIDAndNum(thePos, out tMaterialID, out tMaterialNum);
            // The owned count is read even for an invalid ID; the find-way list is rebuilt only
            // for a valid one.
            UILabel_MaterialHaveNum.text = string.Empty + Game_Common.GameMaterialSystemManager.GetMaterialHave(tMaterialID);
            if (GameMaterialSystemManager.DEF_InvalidMaterialID != tMaterialID)
            {
                List<GameMaterialSystemManager.MaterialFindInfo> tMFIList = Game_Common.GameMaterialSystemManager.GetMaterialFindInfoList(tMaterialID);
                // The first Count entries are filled and shown and the rest are hidden. With 2
                // ways and 4 entries, entries 0 and 1 show and entries 2 and 3 hide.
                for (int i = 0; i < tMFIList.Count; i++)
                {
                    SetMaterialFindWay(i, tMFIList[i]);
                    MaterialFindArray[i].gameObject.SetActive(true);
                }
                for (int i = tMFIList.Count; i < MaterialFindArray.Length; i++)
                {
                    MaterialFindArray[i].gameObject.SetActive(false);
                }
            }
            // Install appears only when the player owns at least the required amount.
            if (tMaterialNum <= Game_Common.GameMaterialSystemManager.GetMaterialHave(tMaterialID))
            {
                UIBtn_InstallMaterial.gameObject.SetActive(true);
            }
            else
            {
                UIBtn_InstallMaterial.gameObject.SetActive(false);
            }
            // Stores the slot, material ID and amount as text for Btn_InstallMaterial_OnClick,
            // which parses them back in that order.
            UIBtn_InstallMaterial.transform.GetComponent<UIGO_Param>().ParamArray = new string[] { thePos.ToString(), tMaterialID.ToString(), tMaterialNum.ToString() };
        }

        private void SetMaterialFindWay(int theIndex, GameMaterialSystemManager.MaterialFindInfo theMFI)
        {
            // Unavailable ways stay clickable but are drawn at half opacity;
            // SVItem_MaterialFind_OnClick checks availability before jumping.
            if (theMFI.IsAvailable)
            {
                MaterialFindArray[theIndex].GetComponent<UIWidget>().alpha = 1;
            }
            else
            {
                MaterialFindArray[theIndex].GetComponent<UIWidget>().alpha = 0.5f;
            }
            // The way string is later parsed by SVItem_MaterialFind_OnClick as an EUnlockCondition
            // name.
            MaterialFindArray[theIndex].GetComponent<UIGO_Param>().ParamArray = new string[] { theMFI.FindWayStr, theMFI.SubValue.ToString() };
            MaterialFindArray[theIndex].Find("Label").GetComponent<UILabel>().text = theMFI.Title;
        }

        private void SetUnitUpgradeBtn(bool theIsShow)
        {
            UIBtn_UnitUpgrade.gameObject.SetActive(theIsShow);
            // The coin label is set from the cached cost whether the button is shown or hidden.
            UIBtn_UnitUpgrade.transform.Find("Label_Coin").GetComponent<UILabel>().text = string.Empty + DSPZB_UUC.CoinCost;
        }

        private void Btn_MaterialItem_OnClick(GameObject theGO)
        {
            int tPos = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[0]) + 1;
            SetMaterialInfo(tPos);
            MaterialInfoGO.gameObject.SetActive(true);
        }

        private void Btn_InstallMaterial_OnClick(GameObject theGO)
        {
            int tPos = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[0]);
            int tMaterialID = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[1]);
            int tMaterialNum = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[2]);
            // Materials are spent first. Only if that succeeds is the amount installed, the slot
            // refreshed (slot minus 1 gives the array index), the info box closed, the panel
            // redrawn and the game saved.
            if (Game_Common.GameMaterialSystemManager.SpendMaterialHave(tMaterialID, tMaterialNum))
            {
                Game_Common.VehicleUpgradeSystemManager.InstallVehicleUnitMaterial(UpgradeVehicleID, VehicleUnitPos, tPos, tMaterialNum);
                SetMaterialItem(tPos - 1);
                MaterialInfoGO.gameObject.SetActive(false);
                SetPanel();
                Game_Common.SaveLoadSystemManager.SaveGame();
            }
            else
            {

            }
        }

        private void Btn_UnitUpgrade_OnClick(GameObject theGO)
        {
            if (Game_Common.PlayerDataSystemManager.SpendCoin(DSPZB_UUC.CoinCost))
            {
                Game_Common.VehicleUpgradeSystemManager.UpgradeVehicleUnit(UpgradeVehicleID, VehicleUnitPos);
                // Unit info is read again after the upgrade so the improvement shown is for the
                // upgraded unit ID. The panel then closes itself and opens the garage before the
                // view scene shows the gain. The cached cost data is replaced only by a later
                // ConfigVehicleUnit call.
                VehicleUpgradeSystemManager.VehicleUnitInfo tVUI = Game_Common.VehicleUpgradeSystemManager.GetVehicleUnitInfoByPos(UpgradeVehicleID, VehicleUnitPos);
                DataManager.DataSetPZB_UnitPerformanceImprovement tDSPZB_UPI = Game_Common.VehicleUpgradeSystemManager.GetUnitPerformanceImprovementByID(tVUI.UnitID);
                this.gameObject.SetActive(false);
                UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_VehicleGarage_Manager.gameObject);
                UIGO_MainScene_Manager.instance.UIGO_ViewScene_Manager.ShowVehicleInfoUp(tDSPZB_UPI);
                Game_Common.SaveLoadSystemManager.SaveGame();
                QY_UnityAnalytics.VehicleUnitUpgrade(UpgradeVehicleID, VehicleUnitPos);
            }
            else
            {
                // Too few coins opens the no-money panel over this one without closing it.
                UIGO_MainScene_Manager.instance.OpenPanelGOWithOutClose(UIGO_MainScene_Manager.instance.UIGO_NoMoney_Manager.gameObject);
            }
        }
        //获取关卡道具
        private void SVItem_MaterialFind_OnClick(GameObject theGO)
        {
            string tParam = theGO.GetComponent<UIGO_Param>().ParamArray[0];
            int tValue = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[1]);
            // IsMCAvailablePlay gates the jump, so an unavailable way does nothing; Enum.Parse
            // turns the stored string into the unlock condition type.
            if (Game_Common.GameLevelSystemManager.IsMCAvailablePlay(tParam, tValue))
            {
                Game_Common.GameLevelSystemManager.JumpToLevel((UnlockConditionSystemManager.EUnlockCondition)System.Enum.Parse(typeof(UnlockConditionSystemManager.EUnlockCondition), tParam), tValue);
            }
        }
        #region NEW标签相关
        private void SetNew_ClearAll()
        {
            for (int i = 0; i < MaterialItemArray.Length; i++)
            {
                // DontRequireReceiver lets this pass silently on an item with no SwitchNewGO
                // handler.
                MaterialItemArray[i].gameObject.SendMessage("SwitchNewGO", false, SendMessageOptions.DontRequireReceiver);
            }
        }

        private void SetNew_MaterialInstall(int theIndex)
        {
            // theIndex is the slot's place in MaterialItemArray; the badge goes on that slot.
            MaterialItemArray[theIndex].gameObject.SendMessage("SwitchNewGO", true, SendMessageOptions.DontRequireReceiver);
        }
        #endregion
    }
}
