// Unlock conditions of the cars (PZB_UnlockCondition) and the checks behind them.
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    /// <summary>
    /// Reads a car's unlock condition row from config and checks each slot against saved progress:
    /// the total distance in the player table, and the completion counts in the mini-challenge
    /// tables of the save database.
    /// </summary>
    public class UnlockConditionSystemManager : MonoBehaviour
    {
        /// <summary>
        /// Names must equal the config strings and GameMaterialSystemManager.EFindWay names.
        /// </summary>
        public enum EUnlockCondition
        {
            /// <summary>
            /// None marks an unused slot and is skipped when a row is read.
            /// </summary>
            None,
            Base,                   // 初始
            PlayerDis,              // 玩家里程
            MC_ScenePath,           // 路线场景
            MC_RoadBlock,           // 障碍物挑战
            MC_MountainTraffic,     // 山路玩法
            MC_OpenBridge,          // 开桥玩法
        }

        // 单个条件
        public class UnlockConditionInfo
        {
            public EUnlockCondition UnlockConditionType;
            public int Value;
        }

        /// <summary>
        /// Slots A..C of the row, None slots left out; an unknown ID gives an empty list.
        /// </summary>
        public List<UnlockConditionInfo> GetUnlockConditionInfoList(int theConditionID)
        {
            List<UnlockConditionInfo> RetList = new List<UnlockConditionInfo>();
            DataManager.PZB_UnlockCondition[] ConditionArray = Game_Common.DataManager.PZB_UnlockCondition_Array;
            // Condition IDs are 1-based positions in the config array: ID 1 is element 0, and 0,
            // negative IDs or IDs past the end give the empty list.
            if (1 > theConditionID || ConditionArray.Length < theConditionID)
            {
                return RetList;
            }

            DataManager.PZB_UnlockCondition TempData = ConditionArray[theConditionID - 1];
            // Each row has three slots, indexes 0 to 2.
            for (int Index = 0; Index < 3; Index++)
            {
                // The slot's type string is parsed by name, so it must match an enum member
                // exactly; Enum.Parse throws on any other text.
                EUnlockCondition Type = (EUnlockCondition)System.Enum.Parse(typeof(EUnlockCondition), TempData.GetConditionTypeByIndex(Index));
                if (EUnlockCondition.None == Type)
                {
                    continue;
                }
                UnlockConditionInfo TempInfo = new UnlockConditionInfo();
                TempInfo.UnlockConditionType = Type;
                // The value is parsed for every slot that is not None, Base included, so each such
                // slot needs an integer string.
                TempInfo.Value = int.Parse(TempData.GetConditionValueByIndex(Index));
                RetList.Add(TempInfo);
            }
            return RetList;
        }

        // Every slot met; an empty list is not met.
        public bool IsUnlockConditionComplete(int theConditionID)
        {
            List<UnlockConditionInfo> InfoList = GetUnlockConditionInfoList(theConditionID);
            if (0 == InfoList.Count)
            {
                return false;
            }
            for (int Index = 0; Index < InfoList.Count; Index++)
            {
                UnlockConditionInfo TempInfo = InfoList[Index];
                // Base is met as soon as it is present; it is never checked against any progress.
                if (EUnlockCondition.Base == TempInfo.UnlockConditionType)
                {
                    continue;
                }
                // PlayerDis compares the slot value with the saved TotalDis; any other type goes
                // to the mini-challenge check, which answers false for types that are not
                // challenges.
                if (EUnlockCondition.PlayerDis == TempInfo.UnlockConditionType)
                {
                    if (!IsPlayerDisComplete(TempInfo.Value))
                    {
                        return false;
                    }
                }
                else if (!IsMiniChallengeComplete(TempInfo.UnlockConditionType, TempInfo.Value))
                {
                    return false;
                }
            }
            return true;
        }

        // A row of that challenge's table with CompleteTimes >= 1; false for non-challenge types.
        public bool IsMiniChallengeComplete(EUnlockCondition theType, int theSubID)
        {
            switch (theType)
            {
                case EUnlockCondition.MC_ScenePath:
                    return IsMCTableComplete<Table_MC_ScenePath>(theSubID);
                case EUnlockCondition.MC_RoadBlock:
                    return IsMCTableComplete<Table_MC_RoadBlock>(theSubID);
                case EUnlockCondition.MC_MountainTraffic:
                    return IsMCTableComplete<Table_MC_MountainTraffic>(theSubID);
                case EUnlockCondition.MC_OpenBridge:
                    return IsMCTableComplete<Table_MC_OpenBridge>(theSubID);
                default:
                    return false;
            }
        }

        bool IsMCTableComplete<T>(int theSubID) where T : Table_BaseMC, new()
        {
            // The slot value is the ID of the save row in that challenge's table; with no row, the
            // challenge counts as not complete.
            T TempData = Game_Common.DBSystemManager.GetTableList<T>().Find((T data) => { return data.ID == theSubID; });
            return null != TempData && 1 <= TempData.CompleteTimes;
        }

        public bool IsPlayerDisComplete(int theKM)
        {
            // Met at the value or above: with a value of 50, a TotalDis of 50 passes and 49 does
            // not.
            return Game_Common.PlayerDataSystemManager.PlayerDataTable.TotalDis >= theKM;
        }

        // 标题里显示的短名
        public string GetUnlockConditionDescName(EUnlockCondition theType)
        {
            switch (theType)
            {
                case EUnlockCondition.Base:
                    return "Base";
                case EUnlockCondition.PlayerDis:
                    return "Distance";
                case EUnlockCondition.MC_ScenePath:
                    return "Scene Path";
                case EUnlockCondition.MC_RoadBlock:
                    return "Road Block";
                case EUnlockCondition.MC_MountainTraffic:
                    return "Mountain Traffic";
                case EUnlockCondition.MC_OpenBridge:
                    return "Open Bridge";
                default:
                    // None and any unlisted value give an empty name.
                    return string.Empty;
            }
        }
    }
}
