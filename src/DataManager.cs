/*
 * Loads the game's static configuration. Each table is a JSON array stored as a TextAsset under
 * Resources/Config, and LitJson parses it into an array of the matching nested row class. Init
 * runs LoadAll, after which other systems read the public arrays directly, usually taking row ID N
 * from position N-1. The row classes offer small getters that pick one of several numbered columns
 * by index and fall back to the first column when the index is out of range.
 */
using LitJson;
using UnityEngine;

namespace BrinoTia
{
    // 配置表管理
    public class DataManager : MonoBehaviour
    {
        // ============== Config Setting ============== //

        // 玩家与奖励距离
        public PZB_PlayerDisReward[] PZB_PlayerDisReward_Array;
        // 载具数据表
        public PZB_VehicleData[] PZB_VehicleData_Array;
        // 收集部件数据
        public PZB_CollectionPartData[] PZB_CollectionPartData_Array;
        // 解锁条件
        public PZB_UnlockCondition[] PZB_UnlockCondition_Array;
        // 部件性能提升数据
        public DataSetPZB_UnitPerformanceImprovement[] DataSetPZB_UnitPerformanceImprovement_Array;
        // 部件更新金币消耗
        public DataSetPZB_UnitUpgradeCost[] DataSetPZB_UnitUpgradeCost_Array;
        // 部件更新
        public PZB_VehicleUnit[] PZB_VehicleUnit_Array;
        // 部分初始状态
        public PZB_VehicleInitUnitConfig[] PZB_VehicleInitUnitConfig_Array;
        // 收集材料表
        public PZB_GameMaterial[] PZB_GameMaterial_Array;
        // 游戏关卡
        public PZB_GameLevelData[] PZB_GameLevelData_Array;
        // 迷你玩法
        public PZB_MC_MountainTraffic[] PZB_MC_MountainTraffic_Array;
        /// <summary>
        /// Open-bridge challenge rows, which GameLevelSystemManager.GetPZB_MC_OpenBridge reads by
        /// ID.
        /// </summary>
        public PZB_MC_OpenBridge[] PZB_MC_OpenBridge_Array;
        // 充值金币
        public PZB_IAP_Coin[] PZB_IAP_Coin_Array;

        // ============== Method ============== //

        public void Init()
        {
            // Init is simply LoadAll, and each call replaces every array with a freshly parsed
            // one.
            LoadAll();
        }

        /// <summary>
        /// Each name matches a file under Resources/Config; for example, PZB_VehicleData loads
        /// Resources/Config/PZB_VehicleData. If an asset is missing, the as-cast yields null and
        /// TA.text throws, which stops the loads that follow.
        /// </summary>
        public void LoadAll()
        {
            PZB_PlayerDisReward_Array       = loadSettings<PZB_PlayerDisReward>("PZB_PlayerDisReward");
            PZB_VehicleData_Array           = loadSettings<PZB_VehicleData>("PZB_VehicleData");
            PZB_CollectionPartData_Array    = loadSettings<PZB_CollectionPartData>("PZB_CollectionPartData");
            PZB_UnlockCondition_Array       = loadSettings<PZB_UnlockCondition>("PZB_UnlockCondition");
            DataSetPZB_UnitPerformanceImprovement_Array 
                                            = loadSettings<DataSetPZB_UnitPerformanceImprovement>("DataSetPZB_UnitPerformanceImprovement");
            DataSetPZB_UnitUpgradeCost_Array = loadSettings<DataSetPZB_UnitUpgradeCost>("DataSetPZB_UnitUpgradeCost");
            PZB_VehicleUnit_Array           = loadSettings<PZB_VehicleUnit>("PZB_VehicleUnit");
            PZB_VehicleInitUnitConfig_Array = loadSettings<PZB_VehicleInitUnitConfig>("PZB_VehicleInitUnitConfig");
            PZB_GameMaterial_Array          = loadSettings<PZB_GameMaterial>("PZB_GameMaterial");
            PZB_GameLevelData_Array         = loadSettings<PZB_GameLevelData>("PZB_GameLevelData");
            PZB_MC_MountainTraffic_Array    = loadSettings<PZB_MC_MountainTraffic>("PZB_MC_MountainTraffic");
            PZB_MC_OpenBridge_Array         = loadSettings<PZB_MC_OpenBridge>("PZB_MC_OpenBridge");
            PZB_IAP_Coin_Array              = loadSettings<PZB_IAP_Coin>("PZB_IAP_Coin");
        }

        /// <summary>
        /// For a file holding a single JSON object: the object is parsed as T and wrapped in a
        /// one-element array, so callers get the same array shape as from loadSettings.
        /// </summary>
        static T[] loadSetting<T>(string config)
        {
            TextAsset TA = Resources.Load("Config/" + config) as TextAsset;
            T tempT = JsonMapper.ToObject<T>( TA.text );
            T[] tempTs = { tempT };
            return tempTs;
        }

        /// <summary>
        /// The file must contain a JSON array whose elements LitJson can map by name onto T's
        /// public fields.
        /// </summary>
        static T[] loadSettings<T>(string config)
        {
            // 读取文件
            TextAsset TA = Resources.Load("Config/" + config) as TextAsset;

            // 转化为类
            T[] tempTs = JsonMapper.ToObject<T[]>( TA.text );
            return tempTs;
        }

        // ============== Config Setting Class ============== //

        // ============== PZB_PlayerDisReward ============== //
        // 玩家与奖励距离
        public class PZB_PlayerDisReward
        {
            // 成就id
            public int ID;

            // 距离
            public double Distance;

            // 载具id
            public int VehicleID;
        }

        // ============== PZB_VehicleData ============== //
        // 载具数据表
        public class PZB_VehicleData
        {
            // 载具id
            public int ID;

            // 显示排序
            public int ShowNo;

            // 售价(金币)
            public int CoinCost;

            // 部件id
            public int PartID;

            // 解锁部件数量
            public int UnlockPartNum;

            // 预制物体（用于真实生成的载具）
            public string PrefabPath;
            // 预制物体（用于ui界面里，作为放置动画显示）
            public string ImagePath;
            // 预制物体（用于ui界面里，作为放置动画显示）
            public string ViewPrefabPath;

            // 解锁条件ID
            public int UnlockCoditionID;
        }

        // ============== PZB_CollectionPartData ============== //
        // 收集部件数据
        public class PZB_CollectionPartData
        {
            // id
            public int ID;

            // 最大数量
            public int MaxNum;
        }

        // ============== PZB_UnlockCondition ============== //
        // 解锁条件
        public class PZB_UnlockCondition
        {
            // ID
            public int ID;

            // 条件类型A
            public string ConditionType_A;
            // 条件内容ID
            public string Value_A;

            // 条件类型B
            public string ConditionType_B;
            // 条件内容ID
            public string Value_B; 

            // 条件类型C
            public string ConditionType_C;
            // 条件内容ID
            public string Value_C; 

            /// <summary>
            /// The index is zero-based: 0 gives A, 1 gives B, 2 gives C, and any other value,
            /// including a negative one, falls back to A.
            /// </summary>
            public string GetConditionTypeByIndex(int theIndex)
            {
                switch (theIndex)
                {
                    case 0:
                        return ConditionType_A;
                    case 1:
                        return ConditionType_B;
                    case 2:
                        return ConditionType_C;

                    default:
                        return ConditionType_A;
                }
            }

            /// <summary>
            /// Uses the same zero-based mapping as GetConditionTypeByIndex, so one index pairs a
            /// condition type with its value.
            /// </summary>
            public string GetConditionValueByIndex(int theIndex)
            {
                switch (theIndex)
                {
                    case 0:
                        return Value_A;
                    case 1:
                        return Value_B;
                    case 2:
                        return Value_C;

                    default:
                        return Value_A;
                }
            }

        }

        // ============== DataSetPZB_UnitPerformanceImprovement ============== //
        // 部件性能提升数据
        public class DataSetPZB_UnitPerformanceImprovement
        {
            // ID
            public int ID;

            // 最大速度
            public double MaxSpeed;

            // 加速度
            public double Accelerate;

            // 制动刹车距离
            public double Brake;
        }

        // ============== DataSetPZB_UnitUpgradeCost ============== //
        // 部件更新金币消耗
        public class DataSetPZB_UnitUpgradeCost
        {
            /// <summary>
            /// Row key for upgrade costs, which PZB_VehicleUnit.UpCostID refers to.
            /// </summary>
            public int ID;

            // 金币消耗价格
            public int CoinCost;

            // 资源材料，每次升级，分别从每个数据里拿东西
            public int MaterialID_1;    // 资源材料库编号
            public int Num_1;           // 消耗数量1
            public int MaterialID_2;    // 资源材料库编号
            public int Num_2;           // 消耗数量2
            public int MaterialID_3;    // 资源材料库编号
            public int Num_3;           // 消耗数量3

            /// <summary>
            /// Unlike the condition getters, positions here are one-based. 1, 2 and 3 select the
            /// matching material and amount pair, and any other value returns pair 1. Example:
            /// thePos 2 yields MaterialID_2 and Num_2.
            /// </summary>
            public void GetMaterialIDAndNum(int thePos, out int Out_ID, out int Out_Num)
            {
                switch( thePos )
                {
                    case 1 :
                        Out_ID = MaterialID_1;
                        Out_Num = Num_1;
                        break;
                    case 2 :
                        Out_ID = MaterialID_2;
                        Out_Num = Num_2;
                        break;
                    case 3 :
                        Out_ID = MaterialID_3;
                        Out_Num = Num_3;
                        break;
                    default :
                        Out_ID = MaterialID_1;
                        Out_Num = Num_1;
                        break;
                }
            }
        }

        // ============== PZB_VehicleUnit ============== //
        // 部件更新
        public class PZB_VehicleUnit
        {
            /// <summary>
            /// Unit row key; the IDs that PZB_VehicleInitUnitConfig.GetPosUnitID returns refer to
            /// these rows.
            /// </summary>
            public int ID;

            // 升级花费ID
            public int UpCostID;

            // 提升性能ID
            public int ImprovementID;


            public string ImageStr;
        }

        // ============== PZB_VehicleInitUnitConfig ============== //
        // 部分初始状态
        public class PZB_VehicleInitUnitConfig
        {
            public int ID;      // 载具ID

            /// <summary>
            /// Each list is a comma-separated string of unit IDs for one slot, with one entry per
            /// level and level 1 first.
            /// </summary>
            public string UnitIDList_1;
            public string UnitIDList_2;
            public string UnitIDList_3;

            /// <summary>
            /// Example: for the list "11,12,13", theLv 2 returns 12, while theLv 0 or 4 is out of
            /// range and returns VehicleUpgradeSystemManager.DEF_InvalidUnitID. int.Parse throws if
            /// the chosen entry is not a whole number.
            /// </summary>
            public int GetPosUnitID(int thePos, int theLv)
            {
                string UnitIDList = GetUnitIDList(thePos);
                string[] UnitIDArray = UnitIDList.Split(',');
                if (UnitIDArray.Length >= theLv && 1 <= theLv)
                {
                    return int.Parse(UnitIDArray[theLv-1]);
                }

                return VehicleUpgradeSystemManager.DEF_InvalidUnitID;
            }

            /// <summary>
            /// The maximum level is the number of comma-separated entries, so "11,12,13" gives 3. A
            /// null list makes Split throw.
            /// </summary>
            public int GetPosUnitMaxLv(int thePos)
            {
                string UnitIDList = GetUnitIDList(thePos);
                string[] UnitIDArray = UnitIDList.Split(',');
                return UnitIDArray.Length;
            }

            /// <summary>
            /// One-based like GetMaterialIDAndNum; any other position reads list 1.
            /// </summary>
            private string GetUnitIDList(int thePos)
            {
                switch( thePos )
                {
                    case 1 :
                        return UnitIDList_1;
                    case 2 :
                        return UnitIDList_2;
                    case 3 :
                        return UnitIDList_3;

                    default :
                        return UnitIDList_1;
                }
            }
        }

        // ============== PZB_GameMaterial ============== //
        // 收集材料表
        public class PZB_GameMaterial
        {
            // id
            public int ID;

            // 图片路径
            public string ImageStr;

            // 获取方式种类 N/A：不可获取，MC_ScenePath：场景路线, MC_RoadBlock：障碍挑战，MC_MountainTraffic：上坡路，MC_OpenBridge：开桥
            public string FindType_1;
            // 获取方式种类的子ID，用于区分场景的具体路线和哪个障碍挑战。N/A的话，本数值无意义
            public int SubValue_1;

            /// <summary>
            /// The second and third find-way pairs have the same meaning as the first.
            /// </summary>
            public string FindType_2;
            public int SubValue_2;

            public string FindType_3;
            public int SubValue_3;

            /// <summary>
            /// theNo 1 to 3 picks a FindType and SubValue pair, and any other value returns pair 1.
            /// GameMaterialSystemManager.GetMaterialFindInfoList walks all three.
            /// </summary>
            public void GetFindWay(int theNo, out string Out_FindType, out int Out_SubValue)
            {
                switch( theNo )
                {
                    case 1 :
                        Out_FindType = FindType_1;
                        Out_SubValue = SubValue_1;
                        break;
                    case 2 :
                        Out_FindType = FindType_2;
                        Out_SubValue = SubValue_2;
                        break;
                    case 3 :
                        Out_FindType = FindType_3;
                        Out_SubValue = SubValue_3;
                        break;
                    default :
                        Out_FindType = FindType_1;
                        Out_SubValue = SubValue_1;
                        break;
                }
            }
        }

        // ============== PZB_GameLevelData ============== //
        // 游戏关卡
        public class PZB_GameLevelData
        {
            // 编号
            public int ID;

            // 小挑战类型
            public string MCType;

            // 小挑战ID
            public int MCSubID;
        }

        // ============== PZB_MC_MountainTraffic ============== //
        // 迷你玩法
        public class PZB_MC_MountainTraffic
        {
            // ID
            public int ID;

            // 距离
            public double Dis;

            // 初始时间
            public int InitTime;

            // 之后追加时间
            public int NextPlusTime;

            // 通关奖励
            public int Coin;
        }

        // ============== PZB_MC_OpenBridge ============== //
        public class PZB_MC_OpenBridge
        {
            // ID
            public int ID;

            // 桥后车辆角速度
            public double AngleSpeed;

            // 通关奖励
            public int Coin;
        }

        // ============== PZB_IAP_Coin ============== //
        // 充值金币
        public class PZB_IAP_Coin
        {
            // id
            public int ID;

            // 名字
            public string NameStr;

            // 金币数量
            public int Coin;

            // 对应商品以及对应ID
            public string GameIAPID;
            public string IOSID;
            public string GPID;
        }
    }    
}
