/*
 * Keeps the player's material counts. Init caches the Table_MaterialHave rows from
 * DBSystemManager, and the get, add and spend methods work on that cached list while pushing each
 * change back through CacheInsert or CacheUpdate. It also turns a material's config row into up to
 * three find-way entries, each with a title and whether that challenge is currently playable.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrinoTia
{
    public class GameMaterialSystemManager : MonoBehaviour
    {
        public static int DEF_InvalidMaterialID = 0;

        #region 数据库

        // 所以材料获取数据库
        List<Table_MaterialHave> Table_MaterialHaveList;

        #endregion

        public void Init()
        {
            // 读取请求材料数据库
            Table_MaterialHaveList = Game_Common.DBSystemManager.GetTableList<Table_MaterialHave>();
        }
            

        /// <summary>
        /// A material with no row counts as 0.
        /// </summary>
        public int GetMaterialHave(int theMaterialID)
        {
            Table_MaterialHave TempData = Table_MaterialHaveList.Find((Table_MaterialHave data) => { return data.ID == theMaterialID; });
            if( null == TempData )
            {
                return 0;
            }
            return TempData.HaveNum;
        }

        /// <summary>
        /// A missing row is created with theNum as its count and inserted; an existing row has
        /// theNum added and is then updated.
        /// </summary>
        public void AddMaterialHave(int theMaterialID, int theNum)
        {
            Table_MaterialHave TempData = Table_MaterialHaveList.Find((Table_MaterialHave data) => { return data.ID == theMaterialID; });
            if( null == TempData )
            {
                TempData = new Table_MaterialHave();
                TempData.ID = theMaterialID;
                TempData.HaveNum = theNum;
                Table_MaterialHaveList.Add(TempData);
                Game_Common.DBSystemManager.CacheInsert<Table_MaterialHave>(TempData);
            }
            else
            {
                TempData.HaveNum += theNum;
                Game_Common.DBSystemManager.CacheUpdate<Table_MaterialHave>(TempData);
            }
        }

        // 以字典增加
        public void AddMaterialHaveFromDict(Dictionary<int, int> theAddDict)
        {
            foreach( KeyValuePair<int, int> AddInfo in theAddDict )
            {
                AddMaterialHave(AddInfo.Key, AddInfo.Value);
            }
        }

        /// <summary>
        /// Spends only when the whole amount is held. Example: holding 5, spending 3 leaves 2 and
        /// returns true, while spending 6 returns false and changes nothing. A material with no row
        /// also returns false.
        /// </summary>
        public bool SpendMaterialHave(int theMaterialID, int theNum)
        {
            Table_MaterialHave TempData = Table_MaterialHaveList.Find((Table_MaterialHave data) => { return data.ID == theMaterialID; });
            if( null == TempData )
            {
                return false;
            }

            if( theNum <= TempData.HaveNum )
            {
                TempData.HaveNum -= theNum;
                Game_Common.DBSystemManager.CacheUpdate<Table_MaterialHave>(TempData);
                return true;
            }
            return false;
        }

        // ============== 相关信息方法 ============== //

        public List<MaterialFindInfo> GetMaterialFindInfoList(int theMaterialID)
        {
            List<MaterialFindInfo> RetList = new List<MaterialFindInfo>();

            DataManager.PZB_GameMaterial TempData = GetPZB_GameMaterial(theMaterialID);
            for( int Index=1; Index<=3; Index++)
            {
                MaterialFindInfo TempInfo = new MaterialFindInfo();

                string FindType = string.Empty;
                int SubValue = 0;
                TempData.GetFindWay(Index, out FindType, out SubValue);

                // Slots whose type is the None name are skipped, so a material yields zero to
                // three entries. Any other type is parsed as EUnlockCondition for the title, so it
                // must be a name of that enum or Enum.Parse throws.
                if( EFindWay.None.ToString() == FindType)
                {
                    // 不添加
                    continue;
                }

                // 描述
                TempInfo.Title = Game_Common.UnlockConditionSystemManager.GetUnlockConditionDescName((UnlockConditionSystemManager.EUnlockCondition)System.Enum.Parse( typeof(UnlockConditionSystemManager.EUnlockCondition) , FindType )) + " " + SubValue;
                TempInfo.FindWayStr = FindType;
                TempInfo.SubValue = SubValue;

                // Availability follows GameLevelSystemManager's progress rules, so it reflects the
                // database at the time of the call.
                TempInfo.IsAvailable = Game_Common.GameLevelSystemManager.IsMCAvailablePlay(FindType, SubValue);

                RetList.Add(TempInfo);
            }

            return RetList;
        }

        // 配置表
        public DataManager.PZB_GameMaterial GetPZB_GameMaterial(int theMaterialID)
        {
            // Material ID N is read from index N-1.
            return Game_Common.DataManager.PZB_GameMaterial_Array[theMaterialID-1];
        }

        // ============== class ============== //

        // 获取方式
        public enum EFindWay
        {
            /// <summary>
            /// Only None is compared by name in this class; the other names are the same as the
            /// EUnlockCondition challenge names.
            /// </summary>
            None = 0,               // 不可获得

            MC_ScenePath = 1,       // 路线场景
            MC_RoadBlock = 2,       // 障碍物挑战
            MC_MountainTraffic = 3, // 山路玩法
            MC_OpenBridge = 4,      // 开桥玩法
        }

        // 获取方式数据信息
        public class MaterialFindInfo
        {
            public string Title;
            public string FindWayStr;
            public int SubValue;

            public bool IsAvailable = false;
        }
    }
}
