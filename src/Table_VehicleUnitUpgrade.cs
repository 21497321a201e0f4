/*
 * SQLite row holding one vehicle slot's upgrade state: its level and a string of per-material
 * counts, one character per material.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SQLite4Unity3d;

namespace BrinoTia
{
    // 载具部件升级 Table_VehicleUnitUpgrade
    public class Table_VehicleUnitUpgrade
    {
        public Table_VehicleUnitUpgrade()
        {
            // New rows start at level 1 with all three counts at 0.
            UnitLv = 1;
            MaterialNumList = "000";
        }

        #region Public Method

        // 生成PK方法
        public static int GetPKey(int theVehicleID, int thePos)
        {
            // Example: vehicle 3, slot 2 gives key 32; keys stay distinct while the slot is 0 to
            // 9.
            return theVehicleID * 10 + thePos;
        }

        public void ResetMaterialNumList()
        {
            MaterialNumList = "000";
        }

        // 通过先续号获取数量
        public int GetMaterialNumByPos(int thePos)
        {
            // The position is one-based and reads one character, so "203" at position 1 gives 2.
            string TempStr = MaterialNumList.Substring(thePos-1, 1);
            return int.Parse(TempStr);
        }

        public void SetMaterialNumByPos(int theNum, int thePos)
        {
            // Replaces the character at position thePos with theNum's digits; "000" with 2 at
            // position 3 becomes "002".
            MaterialNumList = MaterialNumList.Remove(thePos-1, 1).Insert(thePos-1, theNum.ToString());
        }

        // 通过1, 2, 3 返回 (1)(2)(3) 数量列表
        public List<int> GetMaterialNumList()
        {
            List<int> ReturnList = new List<int>();

            for( int Index=1; Index<=VehicleUpgradeSystemManager.DEF_VehicleUnitMaterialCount; Index++ )
            {
                ReturnList.Add(GetMaterialNumByPos(Index));
            }

            return ReturnList;
        }


        public override string ToString()
        {
            return string.Format("PKey : {0}, UnitLv : {1}, MaterialNumList : {2}", PKey, UnitLv, MaterialNumList);
        }

        #endregion

        #region Getter And Setter

        // 主键
        [PrimaryKey]
        public int PKey { get; set; }

        // 部件lv
        public int UnitLv { get; set; }

        // 材料现有数量列表
        public string MaterialNumList { get; set; }

        #endregion

    }
}
