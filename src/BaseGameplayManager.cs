/*
 * Runs the driving scene. When the camera system reports that its init is finished, it spawns the
 * player's chosen vehicle, points the cameras at it and builds the gameplay UI. If a jump level
 * was requested through Game_Common.GameLevelSystemManager.JumpLevel, the vehicle starts at that
 * mini challenge's start point and the challenge is started directly; otherwise it starts at
 * VehicleSpawnPos. It also tracks the running mini challenge in MCCentre, which StartMiniChallenge
 * sets and StopMiniChallenge or ClearMiniChallenge clear, and passes driven distance on to player
 * data, UI and achievements.
 */
using UnityEngine;

namespace BrinoTia
{
    public class BaseGameplayManager : MonoBehaviour
    {
        /// <summary>
        /// When true, Init returns at once, so this component creates no vehicle, camera setup or
        /// UI.
        /// </summary>
        public bool IsNotInit = false;

        /// <summary>
        /// Set in Awake, so if several instances exist, the last one to wake wins.
        /// </summary>
        public static BaseGameplayManager instance;

        // 出生点
        public Transform VehicleSpawnPos;

        // 主摄像机
        public GameObject MainCamGO;

        public RCCCarControllerV2 PlayerVehicleController=null;

        public MiniChallengeContainer MCContainer;

        // 用于传递给mc当前小玩法
        protected BaseMiniChallengeCentre MCCentre = null;

        void OnEnable()
        {
            // Init is driven by RCCCamManager.OnInitEnd rather than by Start. Subscribing here and
            // unsubscribing in OnDisable means a disabled or destroyed manager is not called.
            RCCCamManager.OnInitEnd += Init;
        }

        void OnDisable()
        {
            RCCCamManager.OnInitEnd -= Init;
        }

        void Awake()
        {
            instance = this;
        }

        protected virtual void Init()
        {
            if( IsNotInit )
            {
                return;
            }

            // 是否进入指定小游戏
            if( IsJumpLevel() )
            {
                // 获取指定小挑战
                MiniChallengeTrigger TempTrigger = MCContainer.GetMCTrigger(Game_Common.GameLevelSystemManager.JumpLevel.MCType, Game_Common.GameLevelSystemManager.JumpLevel.MCSubID);
                // The trigger from MCContainer is used without a null check, so the container must
                // hold one for the JumpLevel type and sub ID.
                BaseMiniChallengeCentre TempCentre = TempTrigger.MCCentre;


                // 生成类子首先在当前中放置
                SpawnPlayerVehicle(TempCentre.MCStartT.position);

                // 初始化时，直接赋值，当前状态可以了
                TempCentre.MCID = Game_Common.GameLevelSystemManager.JumpLevel.MCSubID;
                // SendMessage calls a method named DirectStartChallenge on the components of the
                // centre's GameObject and passes the trigger as its argument.
                TempCentre.gameObject.SendMessage("DirectStartChallenge", TempTrigger);


                // 初始化gui
                UIGO_GameplayUI_Manager.instance.InitGameplayUI();
            }
            else
            {
                // 载具生成在指定位置
                SpawnPlayerVehicle(VehicleSpawnPos.position);

                // 初始化gui
                UIGO_GameplayUI_Manager.instance.InitGameplayUI();
            }
        }

        // 查询是否跳转关卡，而非普通路线
        public virtual bool IsJumpLevel()
        {
            // True whenever JumpLevel is non-null. JumpToLevel sets it, and StartMiniChallenge
            // clears it when it replaces a running challenge.
            return ( null == Game_Common.GameLevelSystemManager.JumpLevel ? false : true );
        }

        // 生成车辆
        protected void SpawnPlayerVehicle(Vector3 theSpawnPos)
        {
            // 当前车辆相关信息字典
            int VehicleID = Game_Common.PlayerDataSystemManager.GetCurrentVehicleID();

            // ----------------- 生成车辆
            // 生成指定载具
            GameObject TempCarGO = Game_Common.VehicleSystemManager.GenerateVehicle(VehicleID);
            // 迁移生成位置
            TempCarGO.transform.position = theSpawnPos;
            // 储存车辆控制器
            PlayerVehicleController = TempCarGO.GetComponent<RCCCarControllerV2>();

            // 应用车辆改装
            Game_Common.VehicleUpgradeSystemManager.ApplyVehicleUpgrade(PlayerVehicleController, VehicleID);

            // 节省时间
            TempCarGO.GetComponent<RCCCarControllerV2>().canControl = true;
            TempCarGO.GetComponent<RCCCarControllerV2>().KillOrStartEngine();

            // ----------------- 设置摄像机
            MainCamGO.GetComponent<RCCCamManager>().enabled = true;
            // RCCCamManager and RCCCarCamera each keep their own reference to the car, so both are
            // pointed at the new transform before ChangeCamera runs.
            MainCamGO.GetComponent<RCCCamManager>().target = TempCarGO.transform;
            MainCamGO.GetComponent<RCCCarCamera>().playerCar = TempCarGO.transform;
            MainCamGO.GetComponent<RCCCamManager>().cameraChangeCount = 5;
            MainCamGO.GetComponent <RCCCamManager> ().ChangeCamera ();

        }

        // 载具重置位置
        public void ResetPlayerPos()
        {
            // Does nothing before a vehicle has spawned. It always moves the car to
            // VehicleSpawnPos, even in a jump level where the car started at the challenge start
            // point.
            if (null != PlayerVehicleController)
            {
                PlayerVehicleController.transform.position = VehicleSpawnPos.position;
            }
        }

        // 增加游戏里用户里程
        public void AddPlayerDis(float theAdd)
        {
            // 增加里程
            Game_Common.PlayerDataSystemManager.PlayerDataTable.TotalDis += theAdd;

            // 更新ui
            UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.UpdateKM((float)Game_Common.PlayerDataSystemManager.PlayerDataTable.TotalDis);

            // 检查里程成就
            Game_Common.AchievementSystemManager.CheckAchievement(AchievementSystemManager.EAchievementType.TotalDis, (int)Game_Common.PlayerDataSystemManager.PlayerDataTable.TotalDis);
        }

        // 获取当前游玩的挑战
        public BaseMiniChallengeCentre GetMCCentre()
        {
            // Null while no challenge is running.
            return MCCentre;
        }

        // 是否在小游戏内
        public bool IsInMiniChallenge()
        {
            // Mirrors whether StartMiniChallenge has set a centre that has not yet been stopped or
            // cleared.
            return ( null != MCCentre ? true : false );
        }

        /// <summary>
        /// Only drops the reference; unlike StopMiniChallenge, it does not call StopChallenge on
        /// the centre. Outside a jump level nothing else happens.
        /// </summary>
        public void ClearMiniChallenge(bool theIsComplete)
        {
            MCCentre = null;

            // 是否为跳关
            if( IsJumpLevel() )
            {
                // 直接调用打开结束，不用再略作处理了
                if( theIsComplete )
                {
                    // In a jump level, a finished challenge goes straight to the level complete or
                    // fail panel.
                    UIGO_GameplayUI_Manager.instance.OpenPanelGO(UIGO_GameplayUI_Manager.instance.UIGO_GP_Level_Complete.gameObject);

                    // 关卡通关
                    int TempGameLevelID = Game_Common.GameLevelSystemManager.GetMCGameLevelID(Game_Common.GameLevelSystemManager.JumpLevel.MCType, 
                        Game_Common.GameLevelSystemManager.JumpLevel.MCSubID);
                    // GetMCGameLevelID returns 0 when no level row matches, so analytics then
                    // receives level 0.
                    QY_UnityAnalytics.GameLevelComplete(TempGameLevelID, Game_Common.PlayerDataSystemManager.GetCurrentVehicleID());
                }
                else
                {
                    UIGO_GameplayUI_Manager.instance.OpenPanelGO(UIGO_GameplayUI_Manager.instance.UIGO_GP_Level_Fail.gameObject);
                }
            }
        }

        #region 挑战美发

        /// <summary>
        /// A new challenge replaces any running one, which is stopped first; a jump level ends with it
        /// and gives no level result.
        /// </summary>
        public void StartMiniChallenge(BaseMiniChallengeCentre theMCCentre)
        {
            // 如果在中断中，重置当前的
            if( null != MCCentre )
            {
                Game_Common.GameLevelSystemManager.JumpLevel = null;
                StopMiniChallenge();
            }

            MCCentre = theMCCentre;
        }

        //迷你玩法解除
        public void StopMiniChallenge()
        {
            if( null != MCCentre )
            {
                // StopChallenge runs before the reference is dropped, so the centre can still shut
                // itself down while it is current.
                MCCentre.StopChallenge();
                MCCentre = null;
            }
        }

        #endregion
    }
}
