// "New" badges: cars the player can claim and the current car's possible upgrades and installs.
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    /// <summary>
    /// Keeps three lists behind the "new" badges: locked cars the player can claim, and, for one
    /// car, the part slots that can level up and the material slots that can be installed. Each
    /// rebuild clears its lists first, so they always hold the result of the last call.
    /// </summary>
    public class AnyNewSystemManager : MonoBehaviour
    {
        // 可以领取的载具
        public List<int> CanGetVehicleIDList = new List<int>();

        // 可以升级的部件
        public List<VehicleUnitUPInfo> CanVehicleUnitUPList = new List<VehicleUnitUPInfo>();

        // 可以安装的材料
        public List<VehicleUnitMaterialInstallInfo> CanVehicleUnitMaterialInstallList = new List<VehicleUnitMaterialInstallInfo>();

        /// <summary>
        /// Builds both sets at start; the upgrade and install lists cover only the car that is
        /// current when this runs.
        /// </summary>
        public void Init()
        {
            NewVehicleGet();
            NewVehicleUpgrade(Game_Common.PlayerDataSystemManager.GetCurrentVehicleID());
        }

        // Locked cars that their conditions or their parts let the player claim.
        public void NewVehicleGet()
        {
            // Clearing first keeps a car from being listed twice when this is called again.
            CanGetVehicleIDList.Clear();
            List<int> LockList = Game_Common.VehicleSystemManager.GetAllLockVehicleIDList();
            for (int Index = 0; Index < LockList.Count; Index++)
            {
                // Either check alone is enough: met unlock conditions, or enough collected parts
                // for that car.
                if (Game_Common.VehicleSystemManager.IsVehicleUnlockInUC(LockList[Index]) || Game_Common.VehiclePartSystemManager.IsVehiclePartEnough(LockList[Index]))
                {
                    CanGetVehicleIDList.Add(LockList[Index]);
                }
            }
        }

        /// <summary>
        /// Parts below max level: upgradable once every material is installed; each slot that is
        /// not fully installed and whose material the player owns enough of is installable.
        /// </summary>
        public void NewVehicleUpgrade(int theVehicleID)
        {
            CanVehicleUnitUPList.Clear();
            CanVehicleUnitMaterialInstallList.Clear();

            VehicleUpgradeSystemManager UpgradeManager = Game_Common.VehicleUpgradeSystemManager;
            DataManager.PZB_VehicleInitUnitConfig UnitConfig = UpgradeManager.GetPZB_VehicleInitUnitConfig(theVehicleID);
            // Slot positions run from 1 through DEF_VehicleUnitCount inclusive, not from 0.
            for (int UnitPos = 1; UnitPos <= VehicleUpgradeSystemManager.DEF_VehicleUnitCount; UnitPos++)
            {
                VehicleUpgradeSystemManager.VehicleUnitInfo UnitInfo = UpgradeManager.GetVehicleUnitInfoByPos(theVehicleID, UnitPos);
                // A part at or above its configured max level adds nothing to either list, so a
                // maxed part shows no upgrade or install badge.
                if (UnitConfig.GetPosUnitMaxLv(UnitPos) <= UnitInfo.UnitLv)
                {
                    continue;
                }

                // Whether the part can level up is decided by IsCanVehicleUnitUpgrade; the
                // material loop below runs for this part either way.
                if (UpgradeManager.IsCanVehicleUnitUpgrade(theVehicleID, UnitPos))
                {
                    VehicleUnitUPInfo UPInfo = new VehicleUnitUPInfo();
                    UPInfo.VehicleID = theVehicleID;
                    UPInfo.UnitPos = UnitPos;
                    CanVehicleUnitUPList.Add(UPInfo);
                }

                // The cost row is reached through the UpCostID of the unit installed in this slot.
                DataManager.DataSetPZB_UnitUpgradeCost Cost = UpgradeManager.GetDataSetPZB_UnitUpgradeCost(UpgradeManager.GetPZB_VehicleUnit(UnitInfo.UnitID).UpCostID);
                for (int MaterialPos = 1; MaterialPos <= VehicleUpgradeSystemManager.DEF_VehicleUnitMaterialCount; MaterialPos++)
                {
                    int MaterialID;
                    int MaterialNum;
                    Cost.GetMaterialIDAndNum(MaterialPos, out MaterialID, out MaterialNum);
                    // A material slot counts when it names a real material, is not fully installed
                    // yet, and the player holds at least the cost count; with a cost of 5, holding
                    // 5 qualifies and holding 4 does not.
                    if (GameMaterialSystemManager.DEF_InvalidMaterialID != MaterialID
                        && !UpgradeManager.IsVehicleUnitSingleMaterialFullInstall(theVehicleID, UnitPos, UnitInfo.UnitID, MaterialPos)
                        && MaterialNum <= Game_Common.GameMaterialSystemManager.GetMaterialHave(MaterialID))
                    {
                        VehicleUnitMaterialInstallInfo InstallInfo = new VehicleUnitMaterialInstallInfo();
                        InstallInfo.VehicleID = theVehicleID;
                        InstallInfo.UnitPos = UnitPos;
                        InstallInfo.MaterialPos = MaterialPos;
                        CanVehicleUnitMaterialInstallList.Add(InstallInfo);
                    }
                }
            }
        }

        // ============== class ============== //

        public class VehicleUnitUPInfo
        {
            public int VehicleID;
            public int UnitPos;
        }

        public class VehicleUnitMaterialInstallInfo
        {
            public int VehicleID;
            public int UnitPos;
            public int MaterialPos;
        }
    }
}
