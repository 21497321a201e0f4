// The city scene (City_B) and the chase scene built on it: gameplay manager, camera, HUD and panels,
// touch pedals, auto ads, a game-over trigger, a parked car and one mini challenge of each kind.
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;

namespace BrinoTia.Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds one gameplay scene. theChase picks which manager component goes on the
        /// GameplayManager node, and everything after that is wired the same way through the
        /// BaseGameplayManager reference: spawn point, camera, UI, ads, game-over trigger, a parked
        /// car and the mini challenges.
        /// </summary>
        static void City(bool theChase)
        {
            GameObject managerGO = Node("GameplayManager");
            // Both branches are held as BaseGameplayManager, so later fields such as
            // VehicleSpawnPos and MCContainer are set the same way whichever mode is built.
            BaseGameplayManager manager = theChase ? managerGO.AddComponent<SmashyMode_GameplayManager>() : managerGO.AddComponent<BaseGameplayManager>();
            // The spawn point is a child of the manager node and is never moved here, so it sits
            // at the manager's position.
            manager.VehicleSpawnPos = Node("SpawnPoint", managerGO).transform;
            // The camera node is a root object named "Main Camera" that carries both RCC camera
            // components; the manager only keeps the GameObject.
            manager.MainCamGO = Node("Main Camera");
            manager.MainCamGO.AddComponent<RCCCamManager>();
            manager.MainCamGO.AddComponent<RCCCarCamera>();

            BuildGameplayUI();
            Node("AutoAds").AddComponent<QY_GameplayAutoAds>().AdsTime = 1;
            // AddComponent returns the trigger component, and its transform is the node's, so this
            // places the GameOverTrigger object at x = -50. That is the opposite side of the
            // origin from the challenge centres, which sit at x = 100 to 500.
            Node("GameOverTrigger").AddComponent<GameOverTrigger>().transform.position = new Vector3(-50, 0, 0);

            GameObject parked = Node("ParkedCar");
            parked.transform.position = new Vector3(20, 0, 20);
            // Row 1 of CarStats is the second car, so the parked car gets maxspeed 200 and
            // engineTorque 1800; brake and mobileController are left as the component has them.
            RCCCarControllerV2 parkedRCC = parked.AddComponent<RCCCarControllerV2>();
            parkedRCC.maxspeed = CarStats[1, 0];
            parkedRCC.engineTorque = CarStats[1, 1];
            parked.AddComponent<RCC_StartCar>();

            // A null parent makes the container a root object; the manager is then pointed at it.
            MiniChallengeContainer container = Node<MiniChallengeContainer>("MiniChallengeContainer", null);
            manager.MCContainer = container;
            // One set per challenge type, each built under a child of the container named after
            // its enum value, in this order.
            container.MCSetList = new List<MiniChallengeContainer.MCSet>
            {
                ChallengeSet(container, UnlockConditionSystemManager.EUnlockCondition.MC_ScenePath, ScenePath),
                ChallengeSet(container, UnlockConditionSystemManager.EUnlockCondition.MC_RoadBlock, RoadBlock),
                ChallengeSet(container, UnlockConditionSystemManager.EUnlockCondition.MC_MountainTraffic, MountainTraffic),
                ChallengeSet(container, UnlockConditionSystemManager.EUnlockCondition.MC_OpenBridge, OpenBridge),
            };
            // The joy path centre is built under its own "JoyPaths" child of the container and is
            // not added to MCSetList, so no MCSet refers to it.
            JoyPath(Node("JoyPaths", container.gameObject));
        }

        /// <summary>
        /// Builds the gameplay UI under a root named "UI Root". The HUD, dashboard and pedals start
        /// active, and every panel starts inactive, which makes the HUD the only entry in
        /// HierarchyList at the start.
        /// </summary>
        static void BuildGameplayUI()
        {
            GameObject root = Node("UI Root");
            UIGO_GameplayUI_Manager ui = root.AddComponent<UIGO_GameplayUI_Manager>();

            UIGO_GP_VehicleController_Manager hud = Node<UIGO_GP_VehicleController_Manager>("VehicleController", root);
            hud.UILabel_KM = Label("UILabel_KM", hud.gameObject);
            // The unlock popup is created inactive; children added under it are active themselves
            // but stay hidden until the popup is shown.
            hud.UI_VehicleUnlock = Node<UIItem_VehicleUnlock>("UI_VehicleUnlock", hud.gameObject, false);
            hud.UI_VehicleUnlock.UISprite_CarIcon = Node<UISprite>("Sprite_CarIcon", hud.UI_VehicleUnlock.gameObject);
            hud.UI_VehiclePart = Node<UIItem_VehiclePartCollection>("UI_VehiclePart", hud.gameObject, false);
            hud.UI_VehiclePart.UILabel_Part = Label("Label_Part", hud.UI_VehiclePart.gameObject);
            hud.UI_VehiclePart.UISprite_CarIcon = Node<UISprite>("Sprite_CarIcon", hud.UI_VehiclePart.gameObject);
            hud.UI_ChallengeAward = Node<UIItem_ChallengeAward>("UI_ChallengeAward", hud.gameObject, false);
            hud.UI_ChallengeAward.UILabel_Coin = Label("Label_Coin", hud.UI_ChallengeAward.gameObject);
            // Three reward slots, Material1 to Material3, each an inactive sprite with a Label_Num
            // child. Repeat yields a List, so ToArray converts it for the array field.
            hud.UI_ChallengeAward.GameMaterialGOArray = Repeat(3, i =>
            {
                GameObject slot = Node<UISprite>("Material" + (i + 1), hud.UI_ChallengeAward.gameObject, false).gameObject;
                Label("Label_Num", slot);
                return slot;
            }).ToArray();
            // UI_Message gets a VisualTime of 2 and UI_HUDInfo gets 0; both share the same title
            // and info label layout from Message.
            hud.UI_Message = Message("UI_Message", hud.gameObject, 2f);
            hud.UI_HUDInfo = Message("UI_HUDInfo", hud.gameObject, 0f);
            // The instant message is made through Asset rather than Node, so it is not a child of
            // the UI root. It is deactivated before being stored as a prefab.
            GameObject instant = Asset("InstantMessage");
            instant.SetActive(false);
            instant.AddComponent<UIItem_InstantMessage>().UILabel_Info = Label("Label_Info", instant);
            hud.Prefab_InstantMessage = instant;
            hud.UIBtn_Pause = Button("UIBtn_Pause", hud.gameObject);
            ui.UIGO_GP_VehicleController_Manager = hud;
            ui.HierarchyList = new List<GameObject> { hud.gameObject };

            GameObject dashboard = Node("Dashboard", root);
            dashboard.AddComponent<RCCDashboardInputs>();
            RCCNGUIDashboardDisplay display = dashboard.AddComponent<RCCNGUIDashboardDisplay>();
            display.RPMLabel = Label("RPMLabel", dashboard);
            display.KMHLabel = Label("KMHLabel", dashboard);
            display.GearLabel = Label("GearLabel", dashboard);
            // Program.Commands drives the gas through the path "UI Root/UIBtn_Gas", so this node's
            // name and its parent must stay as they are. The gas is ETestButton.Up and the brake
            // is Down.
            Node<RCCNGUIController>("UIBtn_Gas", root).TestButtonType = RCCNGUIController.ETestButton.Up;
            Node<RCCNGUIController>("UIBtn_Brake", root).TestButtonType = RCCNGUIController.ETestButton.Down;

            // Each panel below is created inactive, given its buttons or labels, and then assigned
            // to its field on the UI manager.
            UIGO_GP_Pause_Manager pause = Node<UIGO_GP_Pause_Manager>("Pause", root, false);
            pause.UIBtn_Resume = Button("UIBtn_Resume", pause.gameObject);
            pause.UIBtn_LeaveChallenge = Button("UIBtn_LeaveChallenge", pause.gameObject);
            pause.UIBtn_Exit = Button("UIBtn_Exit", pause.gameObject);
            ui.UIGO_GP_Pause_Manager = pause;

            UIGO_GP_MiniChallengeAsk_Manager ask = Node<UIGO_GP_MiniChallengeAsk_Manager>("MiniChallengeAsk", root, false);
            ask.UILabel_Title = Label("UILabel_Title", ask.gameObject);
            ask.UILabel_BestValue = Label("UILabel_BestValue", ask.gameObject);
            ask.UIBtn_Challenge = Button("UIBtn_Challenge", ask.gameObject);
            ui.UIGO_GP_MiniChallengeAsk_Manager = ask;

            UIGO_GP_MCFailContinue_Manager fail = Node<UIGO_GP_MCFailContinue_Manager>("MCFailContinue", root, false);
            fail.UIBtn_WatchAds = Button("UIBtn_WatchAds", fail.gameObject);
            fail.UIBtn_GiveUp = Button("UIBtn_GiveUp", fail.gameObject);
            ui.UIGO_GP_MCFailContinue_Manager = fail;

            UIGO_GP_Level_Complete complete = Node<UIGO_GP_Level_Complete>("Level_Complete", root, false);
            complete.UIBtn_MainScene = Button("UIBtn_MainScene", complete.gameObject);
            ui.UIGO_GP_Level_Complete = complete;
            UIGO_GP_Level_Fail levelFail = Node<UIGO_GP_Level_Fail>("Level_Fail", root, false);
            levelFail.UIBtn_MainScene = Button("UIBtn_MainScene", levelFail.gameObject);
            ui.UIGO_GP_Level_Fail = levelFail;

            UIGO_GP_Ads_Manager ads = Node<UIGO_GP_Ads_Manager>("Ads", root, false);
            ads.UILabel_Time = Label("UILabel_Time", ads.gameObject);
            ui.UIGO_GP_Ads_Manager = ads;
        }

        /// <summary>
        /// Makes an inactive UIItem_Message under theParent with the given VisualTime and two
        /// labels, Label_Title and Label_Info, and returns it for the caller to store.
        /// </summary>
        static UIItem_Message Message(string theName, GameObject theParent, float theVisualTime)
        {
            UIItem_Message message = Node<UIItem_Message>(theName, theParent, false);
            message.VisualTime = theVisualTime;
            message.UILabel_Title = Label("Label_Title", message.gameObject);
            message.UILabel_Info = Label("Label_Info", message.gameObject);
            return message;
        }

        // ============== mini challenges ============== //

        static MiniChallengeContainer.MCSet ChallengeSet(MiniChallengeContainer theContainer, UnlockConditionSystemManager.EUnlockCondition theType, System.Action<GameObject> theBuild)
        {
            // The group object is named after the enum, for example "MC_RoadBlock", and theBuild
            // fills it before the set that points to it is returned.
            GameObject all = Node(theType.ToString(), theContainer.gameObject);
            theBuild(all);
            return new MiniChallengeContainer.MCSet { MCType = theType, All_MC = all };
        }

        /// <summary>Common parts of a centre: type, ID, coins, start point and the start trigger as a child.</summary>
        static T Centre<T>(string theName, GameObject theParent, UnlockConditionSystemManager.EUnlockCondition theType, int theID, int theCoin, float theX) where T : BaseMiniChallengeCentre
        {
            T centre = Node<T>(theName, theParent);
            centre.MCType = theType;
            centre.MCID = theID;
            centre.AwardCoin = theCoin;
            centre.MCStartT = Node("Start", centre.gameObject).transform;
            // The trigger keeps a reference back to its centre, and it is made before the centre
            // is moved so that it follows the centre to theX.
            Node<MiniChallengeTrigger>("Trigger", centre.gameObject).MCCentre = centre;
            // Placed after the start point and trigger are made (a new child keeps its world position), so they move with it.
            centre.transform.position = new Vector3(theX, 0, 0);
            return centre;
        }

        /// <summary>
        /// Makes theCount inactive units named Checkpoint1 to CheckpointN under the centre. Each
        /// gets inactive "Active" and "Prepare" children, and the list keeps creation order.
        /// </summary>
        static List<U> Checkpoints<U>(GameObject theCentre, int theCount) where U : DriveFollowPathUnit
        {
            return Repeat(theCount, i =>
            {
                U unit = Node<U>("Checkpoint" + (i + 1), theCentre, false);
                unit.ActiveGO = Node("Active", unit.gameObject, false);
                unit.PrepareGO = Node("Prepare", unit.gameObject, false);
                return unit;
            });
        }

        static void ScenePath(GameObject theAll)
        {
            // ScenePath1 has ID 1, awards 100 coins, sits at x = 100, has a 30 limit time and uses
            // three checkpoints.
            DriveFollowPathUnitCentre centre = Centre<DriveFollowPathUnitCentre>("ScenePath1", theAll, UnlockConditionSystemManager.EUnlockCondition.MC_ScenePath, 1, 100, 100);
            centre.ChallengeLimitTime = 30;
            centre.DFPUnitList = Checkpoints<DriveFollowPathUnit>(centre.gameObject, 3);
        }

        static void RoadBlock(GameObject theAll)
        {
            RoadBlockUnitCentre centre = Centre<RoadBlockUnitCentre>("RoadBlock1", theAll, UnlockConditionSystemManager.EUnlockCondition.MC_RoadBlock, 1, 150, 200);
            // ConvertAll upcasts each RoadBlockUnit, because a List<RoadBlockUnit> cannot be
            // assigned to a List<DriveFollowPathUnit> field.
            centre.DFPUnitList = Checkpoints<RoadBlockUnit>(centre.gameObject, 2).ConvertAll(u => (DriveFollowPathUnit)u);
            // The wall group starts inactive; the two obstacles sit under AllObstacle, whose
            // transform the centre keeps as their parent.
            centre.AllWall = Node("AllWall", centre.gameObject, false);
            centre.AllObstacleParent = Node("AllObstacle", centre.gameObject).transform;
            Node<RoadBlockObstacle>("Obstacle1", centre.AllObstacleParent.gameObject);
            Node<RoadBlockObstacle>("Obstacle2", centre.AllObstacleParent.gameObject);
        }

        static void MountainTraffic(GameObject theAll)
        {
            MountainTrafficUnitCentre centre = Centre<MountainTrafficUnitCentre>("MountainTraffic1", theAll, UnlockConditionSystemManager.EUnlockCondition.MC_MountainTraffic, 1, 0, 300);
            centre.RoadCurvySpline = Node<CurvySpline>("RoadSpline", centre.gameObject);
            // Four control points, CP0 to CP3, are placed at local z 0, 100, 200 and 300, which
            // gives a straight 300-unit road.
            for (int i = 0; i < 4; i++) Node("CP" + i, centre.RoadCurvySpline.gameObject).transform.localPosition = new Vector3(0, 0, 100 * i);
            centre.DFPUnitList = Checkpoints<MountainTrafficPathUnit>(centre.gameObject, 3).ConvertAll(u =>
            {
                // Each checkpoint gets a SplineController in WorldUnits mode before it is upcast
                // into the list; the traffic AI below uses Relative mode instead.
                u.gameObject.AddComponent<SplineController>().PositionMode = CurvyPositionMode.WorldUnits;
                return (DriveFollowPathUnit)u;
            });
            // Four inactive spawn markers, Marker0 to Marker3, named from 0 unlike the
            // checkpoints.
            centre.MTSUList = Repeat(4, i => Node<MountainTrafficAISpawnUnit>("Marker" + i, centre.gameObject, false));
            // The test AI is an asset rather than a scene child. It is tagged "AI" and has an
            // "Overtake" child carrying a Collider and a VehicleOvertake.
            GameObject ai = Asset("TrafficAI");
            ai.tag = "AI";
            ai.AddComponent<SplineController>().PositionMode = CurvyPositionMode.Relative;
            GameObject overtake = Node("Overtake", ai);
            overtake.AddComponent<Collider>();
            overtake.AddComponent<VehicleOvertake>();
            centre.TestAIGO = ai;
            centre.LowCarPrefabList = new List<GameObject> { Asset("LowCar1"), Asset("LowCar2") };
            // The spawned-vehicle list starts empty; only the two low-car prefabs are given.
            centre.AIVehicleGOList = new List<GameObject>();
        }

        static void OpenBridge(GameObject theAll)
        {
            // OpenBridge1 has ID 1, awards no coins and sits at x = 400. The bridge node is a
            // child of the centre, and MaxOpenAngle tilts it up to 30 around x.
            OpenBridgeUnitCentre centre = Centre<OpenBridgeUnitCentre>("OpenBridge1", theAll, UnlockConditionSystemManager.EUnlockCondition.MC_OpenBridge, 1, 0, 400);
            centre.DFPUnitList = Checkpoints<DriveFollowPathUnit>(centre.gameObject, 2);
            centre.OpenBridge = Node("Bridge", centre.gameObject);
            centre.MaxOpenAngle = new Vector3(30, 0, 0);
        }

        static void JoyPath(GameObject theAll)
        {
            // The joy path reuses the MC_ScenePath type with ID 2, so it is told apart from
            // ScenePath1 (ID 1) by its ID. It awards 50 coins, sits at x = 500 and has a 20 limit
            // time.
            JoyPathUnitCentre centre = Centre<JoyPathUnitCentre>("JoyPath1", theAll, UnlockConditionSystemManager.EUnlockCondition.MC_ScenePath, 2, 50, 500);
            centre.ChallengeLimitTime = 20;
            centre.JoySceneGO = Node("JoyScene", centre.gameObject, false);
            centre.FailTriggerGO = Node("FailFrame", centre.gameObject, false);
            // The fail frame's component points back at the centre, in the same way
            // MiniChallengeTrigger does in Centre.
            centre.FailTriggerGO.AddComponent<MiniChallengeFailFrame>().MC_Centre = centre;
            // The two JoyUnits are built inline with the same Active/Prepare children as
            // Checkpoints. They sit under the inactive JoyScene and go into JPUnitList, not
            // DFPUnitList.
            centre.JPUnitList = Repeat(2, i =>
            {
                JoyPathUnit unit = Node<JoyPathUnit>("JoyUnit" + (i + 1), centre.JoySceneGO, false);
                unit.ActiveGO = Node("Active", unit.gameObject, false);
                unit.PrepareGO = Node("Prepare", unit.gameObject, false);
                return unit;
            });
        }
    }
}
