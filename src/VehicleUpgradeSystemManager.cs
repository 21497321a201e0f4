/*
 * Manages per-vehicle part upgrades and turns them into performance numbers. Each vehicle has
 * DEF_VehicleUnitCount unit positions, and each position has DEF_VehicleUnitMaterialCount material
 * slots, all numbered from 1. Progress is kept in Table_VehicleUnitUpgradeList, which Init loads
 * and which is keyed by Table_VehicleUnitUpgrade.GetPKey(vehicle, position); a position with no
 * row counts as level 1 with no materials installed. Materials are installed slot by slot,
 * IsCanVehicleUnitUpgrade checks every slot against the cost, and UpgradeVehicleUnit raises the
 * level and clears the slots. The performance methods sum the improvements of every level reached
 * and add them to a car controller or to scaled display values.
 */
using UnityEngine;
using System.Collections.Generic;
namespace BrinoTia
{
    /*************************************************/
    // 遊戯系統 - 車両系統 - 車両成長系統 マネージャ
	/* 注
	 * 
     * vehicle upgrade system
     * 3(machine's upgrade part count(region)) per vehicle
	*/
    /*************************************************/
    public class VehicleUpgradeSystemManager : MonoBehaviour
    {
        /******************************************/
        /* 部屋情報(クラス変数)
        /******************************************/
        #region
        public static int DEF_VehicleUnitCount = 3;
        public static int DEF_VehicleUnitMaterialCount = 3;
        /// <summary>
        /// With no initializer, these invalid IDs are 0. Unit IDs from GetPosUnitID and improvement
        /// IDs are compared against them.
        /// </summary>
        public static int DEF_InvalidUnitID;
        public static int DEF_InvalidUpCostID;
        public static int DEF_InvalidImprovementID;
        public static int DEF_InvalidVehicleUnitLv = 0;
        #endregion
        /// <summary>
        /// Upgrade rows loaded by Init. Every read and write below searches this list by PKey, so
        /// Init must run before any other method.
        /// </summary>
        private List<Table_VehicleUnitUpgrade> Table_VehicleUnitUpgradeList;
        /**************************************************************/
        /* 変数の役目
        /**************************************************************/
        #region
        public VehiclePerformanceDisplayParam VPDParam;
        #endregion

        /**************************************************************/
        /* 系統立ち上げ時の処理
        /**************************************************************/
        public void Init()
        {
            // DBよりデータを抜く
            Table_VehicleUnitUpgradeList = Game_Common.DBSystemManager.GetTableList<Table_VehicleUnitUpgrade>();
        }
        #region  ◆アップグレード系システム
        /// <summary>
        /// What sits at one unit position: the unit ID the init config gives for that position at
        /// the current level, and that level.
        /// </summary>
        public class VehicleUnitInfo
        {
            public int UnitID;
            public int UnitLv;
        }

        public VehicleUnitInfo GetVehicleUnitInfoByPos(int theVehicleID, int thePos)
        {
            VehicleUnitInfo tmpInfo = new VehicleUnitInfo();
            // A position outside 1..DEF_VehicleUnitCount yields DEF_InvalidUnitID at level 1
            // without touching the tables.
            if  (   1 > thePos 
                    || DEF_VehicleUnitCount < thePos
                )
            {
                tmpInfo.UnitID = DEF_InvalidUnitID;
                tmpInfo.UnitLv = 1;
                return tmpInfo;
            }
            
            int theKey = Table_VehicleUnitUpgrade.GetPKey(theVehicleID, thePos);
            Table_VehicleUnitUpgrade theTable = Table_VehicleUnitUpgradeList.Find(delegate(Table_VehicleUnitUpgrade data) { return data.PKey == theKey; });
            
            // The vehicle's init unit config maps a position and level to a unit ID, so the same
            // position can hold a different unit at each level.
            DataManager.PZB_VehicleInitUnitConfig theVIUC = GetPZB_VehicleInitUnitConfig(theVehicleID);
            if (theTable == null)
            {
                // No row means the position was never upgraded, so level 1 is used.
                // InstallVehicleUnitMaterial also creates rows at level 1, so both paths agree.
                tmpInfo.UnitLv = 1;
                tmpInfo.UnitID = theVIUC.GetPosUnitID( thePos, tmpInfo.UnitLv );
                return tmpInfo;
            }
            else
	        {
                tmpInfo.UnitLv = theTable.UnitLv;
                tmpInfo.UnitID = theVIUC.GetPosUnitID( thePos, tmpInfo.UnitLv );
                return tmpInfo;
	        }
        }
        public int GetVehicleUnitMaterialInstallNum( int theVehicleID, int theUnitPos, int theMaterialPos )
        {
            int theKey = Table_VehicleUnitUpgrade.GetPKey(theVehicleID, theUnitPos);
            Table_VehicleUnitUpgrade theTable = Table_VehicleUnitUpgradeList.Find(delegate (Table_VehicleUnitUpgrade data) { return data.PKey == theKey; });
            // With no row nothing has been installed, so 0 is returned for every material slot.
            if (theTable == null)
                return 0;
            else
                return theTable.GetMaterialNumByPos(theMaterialPos);
        }
        public bool IsVehicleUnitSingleMaterialFullInstall( int theVehicleID, int theUnitPos, int theUnitID, int theMaterialPos )
        {
            int theMaterialID = GameMaterialSystemManager.DEF_InvalidMaterialID;
            int theMaterialNum = 0;

            DataManager.PZB_VehicleUnit theVehicleUnit = GetPZB_VehicleUnit(theUnitID);
            // The unit's UpCostID picks the cost set. An ID outside the cost array gives a default
            // set and logs a warning instead of throwing.
            DataManager.DataSetPZB_UnitUpgradeCost theUCD = GetDataSetPZB_UnitUpgradeCost(theVehicleUnit.UpCostID);
            int theInstallNum = GetVehicleUnitMaterialInstallNum(theVehicleID, theUnitPos, theMaterialPos);
            // Fills in the material ID and the required count for this slot of the cost set.
            theUCD.GetMaterialIDAndNum(theMaterialPos, out theMaterialID, out theMaterialNum);
            
            // A slot whose material ID is invalid needs nothing and counts as full. Otherwise the
            // slot is full once installed reaches required: required 5 with 3 installed gives
            // false, and 5 or more gives true.
            if (GameMaterialSystemManager.DEF_InvalidMaterialID != theMaterialID)
                return theMaterialNum > theInstallNum ? false : true;
            else
                return true;   
        }
        /// <summary>
        /// Stores theMaterialNum for one slot through SetMaterialNumByPos, creating the position's
        /// row at level 1 on first use. New rows are cached for insert, existing ones for update.
        /// </summary>
        public void InstallVehicleUnitMaterial( int theVehicleID, int theUnitPos, int theMaterialPos, int theMaterialNum)
        {
            int theKey = Table_VehicleUnitUpgrade.GetPKey(theVehicleID, theUnitPos);
            Table_VehicleUnitUpgrade theTable = Table_VehicleUnitUpgradeList.Find(delegate(Table_VehicleUnitUpgrade data) { return data.PKey == theKey; });
            if (theTable == null)
            {
                theTable = new Table_VehicleUnitUpgrade();
                theTable.PKey = Table_VehicleUnitUpgrade.GetPKey(theVehicleID, theUnitPos);
                theTable.UnitLv = 1;
                theTable.SetMaterialNumByPos(theMaterialNum, theMaterialPos);
                Table_VehicleUnitUpgradeList.Add(theTable);
                Game_Common.DBSystemManager.CacheInsert<Table_VehicleUnitUpgrade>(theTable);
            }
            else
            {
                theTable.SetMaterialNumByPos(theMaterialNum, theMaterialPos);
                Game_Common.DBSystemManager.CacheUpdate<Table_VehicleUnitUpgrade>(theTable);
            }
        }
        // ユニット材料確認
        public bool IsCanVehicleUnitUpgrade(int theVehicleID, int theUnitPos )
        {
            // Every slot from 1 to DEF_VehicleUnitMaterialCount must be full for the current unit.
            // The loop returns false at the first slot that is not.
            VehicleUnitInfo theInfo = GetVehicleUnitInfoByPos(theVehicleID, theUnitPos);
            if (theInfo.UnitID != DEF_InvalidUnitID)
            {
                for (int tmpLoop = 0; tmpLoop < DEF_VehicleUnitMaterialCount; tmpLoop++)
                {
                    if (!IsVehicleUnitSingleMaterialFullInstall(theVehicleID, theUnitPos, theInfo.UnitID, tmpLoop + 1))
                        return false;
                }
            }
            return true;
        }
        // ユニットアップグレード
        public void UpgradeVehicleUnit(int theVehicleID, int theUnitPos )
        {
            // The next level's unit ID is looked up first; if the config gives DEF_InvalidUnitID
            // for that level, nothing is written and the level stays. Materials are neither
            // checked nor deducted here, because IsCanVehicleUnitUpgrade is a separate call.
            VehicleUnitInfo theInfo = GetVehicleUnitInfoByPos(theVehicleID, theUnitPos);
            DataManager.PZB_VehicleInitUnitConfig theVIUC = GetPZB_VehicleInitUnitConfig(theVehicleID);
            int theUnitID = theVIUC.GetPosUnitID(theUnitPos, theInfo.UnitLv + 1);
            if (DEF_InvalidUnitID != theUnitID)
            {
                int theKey = Table_VehicleUnitUpgrade.GetPKey(theVehicleID, theUnitPos);
                Table_VehicleUnitUpgrade theTable = Table_VehicleUnitUpgradeList.Find(delegate(Table_VehicleUnitUpgrade data) { return data.PKey == theKey; });
                // With no row the unit is at level 1, so the new row is stored at the next level.
                if (theTable == null)
                {
                    theTable = new Table_VehicleUnitUpgrade();
                    theTable.PKey = Table_VehicleUnitUpgrade.GetPKey(theVehicleID, theUnitPos);
                    theTable.UnitLv = theInfo.UnitLv + 1;
                    Table_VehicleUnitUpgradeList.Add(theTable);
                    Game_Common.DBSystemManager.CacheInsert<Table_VehicleUnitUpgrade>(theTable);
                }
                else
                {
                    // For an existing row the level goes up by one and its installed materials are
                    // cleared, so the new level starts with empty slots against its own cost.
                    theTable.UnitLv += 1;
                    theTable.ResetMaterialNumList();
                    Game_Common.DBSystemManager.CacheUpdate<Table_VehicleUnitUpgrade>(theTable);
                }
            }
        }
        #endregion

        /**************************************************************/
        /* ◆車両成長値制御を行う
        /**************************************************************/
        #region
        // 性能向上値取得
        public DataManager.DataSetPZB_UnitPerformanceImprovement GetUnitPerformanceImprovementByID(int theUnitID)
        {
            // Resolves a unit to its improvement set through the unit's ImprovementID.
            DataManager.PZB_VehicleUnit tmpPZB = GetPZB_VehicleUnit(theUnitID);
            return GetDataSetPZB_UnitPerformanceImprovement(tmpPZB.ImprovementID);
        }
        // 該当車両の全ユニット向上値を取得
        public DataManager.DataSetPZB_UnitPerformanceImprovement GetAllUnitAvailablePI(int theVehicleID)
        {
            // The total starts as a fresh instance, and each stat is added into it field by field.
            DataManager.DataSetPZB_UnitPerformanceImprovement theDSPZB_UPI = new DataManager.DataSetPZB_UnitPerformanceImprovement();
            DataManager.PZB_VehicleInitUnitConfig theVIU = GetPZB_VehicleInitUnitConfig(theVehicleID);
            for (int tmpLoop = 0; tmpLoop < DEF_VehicleUnitCount; tmpLoop++)
            {
                VehicleUnitInfo theInfo = GetVehicleUnitInfoByPos(theVehicleID, tmpLoop + 1);
                // Improvements are cumulative: a position at level 3 adds the units configured for
                // levels 1, 2 and 3, not only the current one.
                for (int tmpLoopLv = 1; tmpLoopLv <= theInfo.UnitLv; tmpLoopLv++)
                {
                    int theUnitID = theVIU.GetPosUnitID(tmpLoop + 1, tmpLoopLv);
                    DataManager.DataSetPZB_UnitPerformanceImprovement theDPZB = GetUnitPerformanceImprovementByID(theUnitID);
                    theDSPZB_UPI.MaxSpeed += theDPZB.MaxSpeed;
                    theDSPZB_UPI.Accelerate += theDPZB.Accelerate;
                    theDSPZB_UPI.Brake += theDPZB.Brake;
                }
            }
            return theDSPZB_UPI;
		}

        /// <summary>
        /// Maps controller fields onto improvement fields: maxspeed to MaxSpeed, engineTorque to
        /// Accelerate, brake to Brake. ApplyVehicleUpgrade writes back through the same mapping.
        /// </summary>
        public DataManager.DataSetPZB_UnitPerformanceImprovement GetVehiclePerformance(RCCCarControllerV2 theRCC)
        {
            return new DataManager.DataSetPZB_UnitPerformanceImprovement
            {
                MaxSpeed = theRCC.maxspeed,
                Accelerate = theRCC.engineTorque,
                Brake = theRCC.brake
            };
        }

        /// <summary>
        /// Per-stat display multipliers: Param_A scales MaxSpeed, Param_B scales Accelerate and
        /// Param_C scales Brake. Because the class is serializable and held in the public VPDParam
        /// field, Unity can set these values in the Inspector.
        /// </summary>
        [System.Serializable]
        public class VehiclePerformanceDisplayParam
        {
            public float Param_A;
            public float Param_B;
            public float Param_C;
        }
        public DataManager.DataSetPZB_UnitPerformanceImprovement GetVehicleFinalPerformanceDisplay(int theVehicleID)
        {
            DataManager.PZB_VehicleData theVD = Game_Common.VehicleSystemManager.Get_PZB_VehicleData(theVehicleID);
            GameObject theVehicleObject = Game_Common.ResourceSystemManager.GetVehiclePrefab(theVD.PrefabPath);
            // Base stats are read from the prefab's RCCCarControllerV2 without instantiating it,
            // so this works for vehicles that are not in the scene.
            DataManager.DataSetPZB_UnitPerformanceImprovement thePure = GetVehiclePerformance(theVehicleObject.GetComponent<RCCCarControllerV2>());
            DataManager.DataSetPZB_UnitPerformanceImprovement theAPI = GetAllUnitAvailablePI(theVehicleID);
            thePure.MaxSpeed += theAPI.MaxSpeed;
            thePure.Accelerate += theAPI.Accelerate;
            thePure.Brake += theAPI.Brake;
            // Scaling comes after the upgrades are added: base MaxSpeed 200 plus 20 from upgrades,
            // with Param_A 0.5, gives 110.
            thePure.MaxSpeed *= VPDParam.Param_A;
            thePure.Accelerate *= VPDParam.Param_B;
            thePure.Brake *= VPDParam.Param_C;
            return thePure;
        }
        // 車両性能適性値
        public void ApplyVehicleUpgrade(RCCCarControllerV2 theRCC, int theVehicleID)
        {
            // Adds the summed improvements to the controller's current values instead of setting
            // them, so each call stacks on the previous one. Apply it once to a controller that
            // holds base values.
            DataManager.DataSetPZB_UnitPerformanceImprovement thePZB_UPI = GetAllUnitAvailablePI(theVehicleID);
            theRCC.maxspeed += thePZB_UPI.MaxSpeed;
            theRCC.engineTorque += thePZB_UPI.Accelerate;
            theRCC.brake += thePZB_UPI.Brake;
		}
        #endregion

        /**************************************************************/
        /* PZBからデータを取り出す
        /**************************************************************/
        public DataManager.PZB_VehicleInitUnitConfig GetPZB_VehicleInitUnitConfig(int theVehicleID)
        {
            // Vehicle IDs here and unit IDs below are 1-based with no range test. An ID outside
            // 1..array length throws IndexOutOfRangeException.
            return Game_Common.DataManager.PZB_VehicleInitUnitConfig_Array[theVehicleID - 1];
        }
        public DataManager.PZB_VehicleUnit GetPZB_VehicleUnit(int theUnitID)
        {
            return Game_Common.DataManager.PZB_VehicleUnit_Array[theUnitID - 1];
        }
        public DataManager.DataSetPZB_UnitUpgradeCost GetDataSetPZB_UnitUpgradeCost(int theCostID)
        {
            // The cost ID is checked against 1..array length. Outside that range a warning is
            // logged and a default set is returned, so callers such as
            // IsVehicleUnitSingleMaterialFullInstall keep running.
            if (0 > theCostID - 1 || theCostID - 1 >= Game_Common.DataManager.DataSetPZB_UnitUpgradeCost_Array.Length)
            {
                Debug.LogWarning("out of Array Index");
                return new DataManager.DataSetPZB_UnitUpgradeCost();
            }
            else
                return Game_Common.DataManager.DataSetPZB_UnitUpgradeCost_Array[theCostID - 1];
        }
        public DataManager.DataSetPZB_UnitPerformanceImprovement GetDataSetPZB_UnitPerformanceImprovement(int theID)
        {
            // DEF_InvalidImprovementID returns a fresh default set instead of indexing the array.
            // Any other ID is treated as 1-based.
            if (DEF_InvalidImprovementID == theID)
                return new DataManager.DataSetPZB_UnitPerformanceImprovement();
            else
                return Game_Common.DataManager.DataSetPZB_UnitPerformanceImprovement_Array[theID - 1];
        }
    }
}
