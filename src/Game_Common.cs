/*
 * Holds the game's shared systems. One persistent GameObject carries every manager component, and
 * Awake publishes each one through a static property so any code can reach it as Game_Common.X.
 * Awake then initialises them in a fixed order: config first, then audio and database, then player
 * data, materials, levels, achievements, vehicles, upgrades and AnyNewSystemManager. Start keeps
 * the object across scene loads, loads a first scene if one is set and initialises IAP.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrinoTia
{
    public class Game_Common : MonoBehaviour
    {
        public static Game_Common instance = null;

        // 读取后，直接读取可能或进步的场景
        public string SceneNameStr;

        /// <summary>
        /// When false, Start loads no scene even if SceneNameStr is set.
        /// </summary>
        public bool bLoadScene = true;

        // 静态配置表
        public static DataManager DataManager { get; private set; }

        // 最基础的数据库系统管理
        public static DBSystemManager DBSystemManager { get; private set; }

        // 存储读取系统管理
        public static SaveLoadSystemManager SaveLoadSystemManager { get; private set; }

        // 游戏资源管理系统
        public static ResourceSystemManager ResourceSystemManager { get; private set; }

        // 游戏音效系统管理
        public static AudioSystemManager AudioSystemManager { get; private set; }

        // 成就系统管理
        public static AchievementSystemManager AchievementSystemManager { get; private set; }

        // 用户数据系统管理
        public static PlayerDataSystemManager PlayerDataSystemManager { get; private set; }

        // 载具系统管理
        public static VehicleSystemManager VehicleSystemManager { get; private set; }

        // 载具部件系统管理
        public static VehiclePartSystemManager VehiclePartSystemManager { get; private set; }

        // 解锁条件系统管理
        public static UnlockConditionSystemManager UnlockConditionSystemManager { get; private set; }

        // 载具部件升级管理
        public static VehicleUpgradeSystemManager VehicleUpgradeSystemManager { get; private set; }

        // 游戏材料系统管理
        public static GameMaterialSystemManager GameMaterialSystemManager { get; private set; }

        // 游戏关卡管理
        public static GameLevelSystemManager GameLevelSystemManager { get; private set; }

        // 玩法种类1新鲜
        public static AnyNewSystemManager AnyNewSystemManager { get; private set; }

        void Awake()
        {
            // The copy kept across loads stays the only one: a later copy destroys itself.
            if( null != instance && this != instance )
            {
                Destroy(gameObject);
                return;
            }
            // Every system is fetched with GetComponent on this same GameObject, so each must be
            // attached here. A missing one stays null, and its Init call then throws.
            instance = this;

            // 静态配置表
            DataManager                 = this.GetComponent<DataManager>();

            // 数据库读取
            DBSystemManager             = this.GetComponent<DBSystemManager>();

            // 存档读取
            SaveLoadSystemManager       = this.GetComponent<SaveLoadSystemManager>();

            // 游戏资源管理系统
            ResourceSystemManager       = this.GetComponent<ResourceSystemManager>();

            // 游戏音效系统管理
            AudioSystemManager          = this.GetComponent<AudioSystemManager>();

            // 成就系统管理
            AchievementSystemManager    = this.GetComponent<AchievementSystemManager>();

            // 玩家系统管理
            PlayerDataSystemManager     = this.GetComponent<PlayerDataSystemManager>();

            // 载具系统管理
            VehicleSystemManager        = this.GetComponent<VehicleSystemManager>();
            // 载具部件数据管理
            VehiclePartSystemManager    = this.GetComponent<VehiclePartSystemManager>();

            // 解锁条件管理
            UnlockConditionSystemManager= this.GetComponent<UnlockConditionSystemManager>();

            // 载具部件升级管理
            VehicleUpgradeSystemManager = this.GetComponent<VehicleUpgradeSystemManager>();

            // 游戏材料系统管理
            GameMaterialSystemManager   = this.GetComponent<GameMaterialSystemManager>();

            // 游戏关卡管理
            GameLevelSystemManager      = this.GetComponent<GameLevelSystemManager>();

            AnyNewSystemManager         = this.GetComponent<AnyNewSystemManager>();

            // 初始化系统
            Init();
        }

        // Use this for initialization
        void Start()
        {
            // Called in Start, after Awake has already destroyed any duplicate, so only the
            // surviving instance is kept across loads.
            DontDestroyOnLoad(this);

            if( string.Empty != SceneNameStr && bLoadScene)
            {
                SceneManager.LoadScene(SceneNameStr);
            }

            // 初始化IAP
            QY_UnityIAPManager.instance.Init();
        }

        /// <summary>
        /// Runs once for the surviving instance, called from Awake.
        /// </summary>
        void Init()
        {
            // Config is loaded first because the later systems read DataManager's arrays.
            DataManager.Init();

            // 初始化音效系统
            AudioSystemManager.Init();

            // 初始化数据库系统
            bool IsOverWriteDB = false;
            // The database is initialised with its overwrite flag set to false.
            DBSystemManager.Init(IsOverWriteDB);

            // 初始化通用数据库
            PlayerDataSystemManager.Init();

            // 初始化游戏材料数据
            GameMaterialSystemManager.Init();

            // 初始化关卡进度
            GameLevelSystemManager.Init();

            // 初始化成就系统
            AchievementSystemManager.Init();

            // 初始化载具系统
            VehicleSystemManager.Init();
            VehiclePartSystemManager.Init();

            // 初始化载具升级系统数据
            VehicleUpgradeSystemManager.Init();

            // 玩法种类1
            AnyNewSystemManager.Init();
        }
    }
}
