/*
 * Tracks level and mini challenge progress. Level rows come from DataManager's PZB_GameLevelData
 * and are walked in ID order; a level counts as cleared when UnlockConditionSystemManager reports
 * its challenge complete. Linear challenge types unlock up to one sub ID past the highest
 * completed database row. Init builds a map from each challenge key (type name, "_", sub ID) to
 * the material IDs that challenge can award. JumpToLevel records the chosen challenge in JumpLevel
 * and loads the city scene, where BaseGameplayManager reads it back.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrinoTia
{
    public class GameLevelSystemManager : MonoBehaviour
    {
        /// <summary>
        /// Null means normal driving. JumpToLevel sets it and BaseGameplayManager reads it.
        /// </summary>
        public JumpLevelInfo JumpLevel;

        // 每小玩法里辈道具字典
        private Dictionary<string, List<int>> MCMaterialAwardDict = null;

        // ============== func ============== //

        public void Init()
        {
            // Must run after DataManager and DBSystemManager are initialised, because building the
            // award map reads config rows and, through IsMCAvailablePlay, database tables.
            InitLevelMaterialAward();
        }

        void InitLevelMaterialAward()
        {
            int ItemCount = Game_Common.DataManager.PZB_GameMaterial_Array.Length;
            MCMaterialAwardDict = new Dictionary<string, List<int>>();

            for( int Index=0; Index<ItemCount; Index++ )
            {
                // Material IDs are taken as index+1, so the material table must list IDs 1 to N in
                // order.
                int MaterialID = Index+1;
                List<GameMaterialSystemManager.MaterialFindInfo> FindInfoList = Game_Common.GameMaterialSystemManager.GetMaterialFindInfoList(MaterialID);
                for( int Index2=0; Index2<FindInfoList.Count; Index2++ )
                {
                    string Key = GetMCLevelKey(FindInfoList[Index2].FindWayStr, FindInfoList[Index2].SubValue);

                    List<int> MaterialIDList;
                    // The first time a key appears, its list is created; later materials with the
                    // same key are appended to it. Example: materials 2 and 5 both found at
                    // MC_OpenBridge sub ID 1 give "MC_OpenBridge_1" mapped to [2, 5].
                    if( !MCMaterialAwardDict.ContainsKey(Key) )
                    {
                        MaterialIDList = new List<int>();
                        MCMaterialAwardDict.Add(Key, MaterialIDList);
                    }

                    MaterialIDList = MCMaterialAwardDict[Key];

                    MaterialIDList.Add(MaterialID);
                }
            }
        }

        // 获取当前玩家通关到哪
        public int GetPlayerClearLevelID()
        {
            // Stays 0 if level 1 is not cleared.
            int RetLevelID = 0;

            int LevelCount = GetGameLevelCount();
            // Levels are checked from ID 1 upward and the loop stops at the first uncleared one,
            // so a cleared level after a gap is not counted. Example: levels 1 and 2 cleared and 3
            // not gives 2.
            for( int Index=0; Index<LevelCount; Index++ )
            {
                DataManager.PZB_GameLevelData TempData = GetPZB_GameLevelData(Index+1);
            
                // Enum.Parse throws if a level's MCType is not an EUnlockCondition name.
                if( Game_Common.UnlockConditionSystemManager.IsMiniChallengeComplete(
                    (UnlockConditionSystemManager.EUnlockCondition)System.Enum.Parse( typeof(UnlockConditionSystemManager.EUnlockCondition) , TempData.MCType), TempData.MCSubID ))
                {
                    RetLevelID = TempData.ID;
                }
                else
                {
                    // 没通关就跳出
                    break;
                }
            }

            return RetLevelID;
        }
            
        // 当前可以挑战的关卡，通关下一个
        public int GetAvailableLevelID()
        {
            int CurrentLevelID = GetPlayerClearLevelID();
            // With levels 1 and 2 cleared this returns 3; after the last level it is one past the
            // level count.
            return CurrentLevelID+1;
        }

        // 获取当前配置表的关卡数量
        public int GetGameLevelCount()
        {
            return Game_Common.DataManager.PZB_GameLevelData_Array.Length;
        }

        public int GetMCGameLevelID(UnlockConditionSystemManager.EUnlockCondition theMCType, int theMCSubID)
        {
            for( int Index=0; Index<Game_Common.DataManager.PZB_GameLevelData_Array.Length; Index++ )
            {
                if( theMCType.ToString() == Game_Common.DataManager.PZB_GameLevelData_Array[Index].MCType && 
                    theMCSubID == Game_Common.DataManager.PZB_GameLevelData_Array[Index].MCSubID)
                {
                    return Game_Common.DataManager.PZB_GameLevelData_Array[Index].ID;
                }
            }

            // 0 means no level row uses this type and sub ID.
            return 0;
        }

        // 获取关卡的小玩法键值
        public string GetMCLevelKey(string theMCTypeStr, int theMCSubID)
        {
            // Example: "MC_OpenBridge" and 2 give "MC_OpenBridge_2".
            return theMCTypeStr + "_" + theMCSubID;
        }

        // 转化为字典
        public Dictionary<int, int> GetLevelMaterialAwardDict(string theMCTypeStr, int theMCSubID)
        {
            List<int> DropIDList = GetLevelMaterialAwardIDList(theMCTypeStr, theMCSubID);

            Dictionary<int, int> ReturnDict = new Dictionary<int, int>();
            for( int Index=0; Index<DropIDList.Count; Index++ )
            {
                // Every listed material gets an amount of 1; Dictionary.Add throws if the list
                // holds an ID twice.
                ReturnDict.Add(DropIDList[Index], 1);
            }

            return ReturnDict;
        }

        // 获取关卡对应的材料IDList列表
        public List<int> GetLevelMaterialAwardIDList(string theMCTypeStr, int theMCSubID)
        {
            string MCKey = GetMCLevelKey(theMCTypeStr, theMCSubID);
            // Requires Init to have built the map. The returned list is the cached one, so changes
            // made by the caller alter it; an unknown key gets a new empty list.
            if( MCMaterialAwardDict.ContainsKey(MCKey) )
            {
                return MCMaterialAwardDict[MCKey];
            }

            return new List<int>();
        }

        public void JumpToLevel(UnlockConditionSystemManager.EUnlockCondition theMCType, int theMCSubID)
        {
            // A new JumpLevelInfo replaces any earlier request before the scene loads.
            JumpLevel = new JumpLevelInfo();
            JumpLevel.MCType    = theMCType;
            JumpLevel.MCSubID   = theMCSubID;

            // 获取当前关卡的ID
            int GameLevelID = GetMCGameLevelID(theMCType, theMCSubID);

            // The level ID sent to analytics is 0 when no level row matches.
            QY_UnityAnalytics.GameLevelStart(GameLevelID, Game_Common.PlayerDataSystemManager.GetCurrentVehicleID());

            LevelStream.LoadLevel(LevelStream.City_B_SceneName, false);
        }

        #region 进度查询枚举

        public int GetLinearMCProgress<T>() where T : Table_BaseMC, new()
        {
            // The next playable sub ID is one past the highest completed one. Example: completed
            // up to 2 gives 3.
            return GetLinearMCComplete<T>()+1;
        }

        // 获取通关的最高编号
        public int GetLinearMCComplete<T>() where T : Table_BaseMC, new()
        {
            List<T> TableList = Game_Common.DBSystemManager.GetTableList<T>();
            // Sorting by ID makes the last row the highest sub ID stored.
            TableList.Sort((T e1, T e2)=>
            {
                return e1.ID.CompareTo(e2.ID);
            });

            if( 0 >= TableList.Count )
            {
                return 0;
            }

            // Only the last row is checked. If it has never been completed, the highest completed
            // ID is one below it; otherwise it is that row's own ID. Example: rows 1 to 3 with row
            // 3 at CompleteTimes 0 give 2, and an empty table gives 0.
            if( 1 > TableList[TableList.Count-1].CompleteTimes )
            {
                return TableList[TableList.Count-1].ID-1;
            }

            return TableList[TableList.Count-1].ID;
        }

        #endregion

        // 判断迷你玩法是否有效开启
        public bool IsMCAvailablePlay(string theMCType, int theSubID)
        {
            // 一直可以游玩
            if( UnlockConditionSystemManager.EUnlockCondition.MC_ScenePath.ToString() == theMCType ||
                UnlockConditionSystemManager.EUnlockCondition.MC_RoadBlock.ToString() == theMCType )
            {
                // Scene-path and road-block challenges have no progress gate.
                return true;
            }

            // 山区
            if( UnlockConditionSystemManager.EUnlockCondition.MC_MountainTraffic.ToString() == theMCType )
            {
                int BossMCOpenID = GetLinearMCProgress<Table_MC_MountainTraffic>();
                // Example: progress 3 makes sub IDs 1 to 3 playable and keeps 4 locked.
                return ( BossMCOpenID >= theSubID ); 
            }

            // 开桥
            if( UnlockConditionSystemManager.EUnlockCondition.MC_OpenBridge.ToString() == theMCType )
            {
                int BossMCOpenID = GetLinearMCProgress<Table_MC_OpenBridge>();
                return ( BossMCOpenID >= theSubID ); 
            }
                
            // Any other type string is treated as playable.
            return true;
        }

        #region 迷你配置表读取

        // 获取配置表内容
        public DataManager.PZB_GameLevelData GetPZB_GameLevelData(int theID)
        {
            // Row ID N is read from index N-1, so IDs must run 1 to N in order; an out-of-range ID
            // throws.
            return Game_Common.DataManager.PZB_GameLevelData_Array[theID-1];
        }

        public DataManager.PZB_MC_MountainTraffic GetPZB_MC_MountainTraffic(int theID)
        {
            return Game_Common.DataManager.PZB_MC_MountainTraffic_Array[theID-1];
        }

        public DataManager.PZB_MC_OpenBridge GetPZB_MC_OpenBridge(int theID)
        {
            return Game_Common.DataManager.PZB_MC_OpenBridge_Array[theID-1];
        }

        #endregion

        // ============== class ============== //

        // 跳转关卡
        public class JumpLevelInfo
        {
            public UnlockConditionSystemManager.EUnlockCondition MCType;
            public int MCSubID;
        }

        // 材料奖励
        public class LevelMaterialAward
        {
            public int LevelID;

            public List<int> MaterialIDList;
        }
    }
}
