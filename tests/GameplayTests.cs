// Gameplay in City_B and the chase scene, played through the host's scenes and commands, then the rules it rests on.
using System;
using System.IO;
using System.Linq;
using BrinoTia;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test here begins with Play.Start, directly or through City, before any scene command.
    /// The shared host, the Game_Common managers and the static NoFill flags are reached as
    /// globals, so a test that changes a flag puts it back in a finally block.
    /// </summary>
    public class GameplayTests
    {
        const string MC = "MiniChallengeContainer/";
        /// <summary>
        /// Each challenge prefix ends in a slash, so a part name such as Trigger, Checkpoint1 or
        /// AllObstacle/Obstacle1 is appended directly to form the scene path used by enter, leave
        /// and Shown.
        /// </summary>
        const string SP = MC + "MC_ScenePath/ScenePath1/", RB = MC + "MC_RoadBlock/RoadBlock1/", MT = MC + "MC_MountainTraffic/MountainTraffic1/";
        const string OB = MC + "MC_OpenBridge/OpenBridge1/", JP = MC + "JoyPaths/JoyPath1/";
        const string Hud = "UI Root/VehicleController/", Ask = "UI Root/MiniChallengeAsk/", Fail = "UI Root/MCFailContinue/";
        /// <summary>
        /// TimeLabel is the HUD countdown of a timed challenge. The asserts read it as seconds
        /// left, with one decimal.
        /// </summary>
        const string Pause = "UI Root/Pause/", TimeLabel = Hud + "UI_HUDInfo/Label_Info", Award = Hud + "UI_ChallengeAward/";

        /// <summary>
        /// Car is read anew on every use, so it follows whichever vehicle the gameplay manager
        /// holds now. In the chase scene it is null until key T spawns the player.
        /// </summary>
        static RCCCarControllerV2 Car { get { return BaseGameplayManager.instance.PlayerVehicleController; } }
        /// <summary>
        /// Running is null whenever no mini challenge is in progress. The tests use that to detect
        /// a finish, a fail without continue, a give up or a leave.
        /// </summary>
        static BaseMiniChallengeCentre Running { get { return BaseGameplayManager.instance.GetMCCentre(); } }
        /// <summary>
        /// A fresh save holds 1000 coins. The award checks build on that: 1100 after a 100-coin
        /// scene path, 1150 after a road block.
        /// </summary>
        static int Coin { get { return Game_Common.PlayerDataSystemManager.GetCoin(); } }

        static void City()
        {
            // City boots the host and loads City_B as free play, so no level jump is pending and
            // no level panel follows a run.
            Play.Start();
            Play.Run("scene City_B");
        }

        /// <summary>
        /// Three fits the three checkpoints of a scene path or mountain traffic run, and Two fits a
        /// road block or open bridge run, as the tests pass them.
        /// </summary>
        static readonly string[] Three = { "Checkpoint1", "Checkpoint2", "Checkpoint3" }, Two = { "Checkpoint1", "Checkpoint2" };

        /// <summary>Enters the challenge's trigger, clicks Challenge, then enters the named parts of it.</summary>
        static void Challenge(string theCentre, params string[] theParts)
        {
            // The click works here because entering the trigger has just opened the ask panel.
            // Both commands go in one Run, so they execute one after the other.
            Play.Run("enter " + theCentre + "Trigger", "click " + Ask + "UIBtn_Challenge");
            // With no parts given, the challenge is left running at its start.
            Pass(theCentre, theParts);
        }

        static void Pass(string theCentre, params string[] theParts)
        {
            // Each part becomes its own enter command, run in the order given. Order matters,
            // because a checkpoint entered ahead of the active one does not count.
            Play.Run(theParts.Select(c => "enter " + theCentre + c).ToArray());
        }

        static T Record<T>(int theID) where T : Table_BaseMC, new()
        {
            // List.Find returns null when no record has that ID, so a caller reading CompleteTimes
            // needs a run to have saved the record first.
            return Game_Common.DBSystemManager.GetTableList<T>().Find(r => r.ID == theID);
        }

        // ============== what the player does ============== //

        [Fact]
        public void FreeDriveSpawnsUpgradedCarAddsDistanceAndUnlocksByDistance()
        {
            Play.Start();
            // The speed part of car 1 at level 2 adds 10 to its maxspeed of 160.
            Game_Common.VehicleUpgradeSystemManager.UpgradeVehicleUnit(1, 1);
            // The upgrade is applied before Drive, so the car spawned for free play already
            // carries it.
            Play.Run("click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Free");

            // Car 1's base top speed of 160 plus the 10 from level 2 of its speed part gives 170.
            Assert.Equal(170, Car.maxspeed);
            Assert.True(Car.engineRunning && Car.canControl);
            Assert.Same(Car.transform, Play.Find("Main Camera").GetComponent<RCCCamManager>().target);
            // A fresh save has no distance yet, so the HUD total starts at 0.0.
            Assert.Equal("0.0", Play.Text(Hud + "UILabel_KM"));
            RCCCarControllerV2 parked = Play.Find("ParkedCar").GetComponent<RCCCarControllerV2>();
            Assert.True(parked.engineRunning && parked.canControl);

            // Five seconds near 170 km/h cover about 170 × 5 / 3600 ≈ 0.24 km, which the HUD shows
            // at one decimal as 0.2.
            Play.Run("drive 5");
            Assert.Equal("170", Play.Text("UI Root/Dashboard/KMHLabel"));
            Assert.Equal("5", Play.Text("UI Root/Dashboard/GearLabel"));
            Assert.Equal("2300", Play.Text("UI Root/Dashboard/RPMLabel"));
            Assert.Equal("0.2", Play.Text(Hud + "UILabel_KM"));

            // Just short of the 1 km reward: the next second of driving unlocks car 2.
            Game_Common.PlayerDataSystemManager.PlayerDataTable.TotalDis = 0.98;
            Assert.False(Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(2));
            // The 0.98 km total plus about 0.07 km from 1.5 more seconds crosses 1 km. That
            // unlocks car 2, shows its popup with the car2 icon, and the HUD reads 1.0.
            Play.Run("drive 1.5");
            Assert.True(Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(2));
            Assert.True(Play.Shown(Hud + "UI_VehicleUnlock"));
            Assert.Equal("car2", Play.Find(Hud + "UI_VehicleUnlock/Sprite_CarIcon").GetComponent<UISprite>().spriteName);
            Assert.Equal("1.0", Play.Text(Hud + "UILabel_KM"));
            // The check runs after the whole drive, so an error logged at any step fails the test.
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void TouchPedalRampsUpInAThirdOfASecondAndBack()
        {
            City();
            RCCNGUIController gas = Play.Find("UI Root/UIBtn_Gas").GetComponent<RCCNGUIController>();
            Assert.Equal(0, Car.speed);
            Play.Run("press UI Root/UIBtn_Gas");
            // One step after the press, the pedal input is already about 0.3. That matches a ramp
            // to full input over a third of a second.
            Assert.InRange(gas.input, 0.29f, 0.31f);
            Assert.True(Car.speed > 0);
            Play.Run("wait 0.25");
            // After 0.25 s more, the ramp has reached and held at the full value of 1.
            Assert.Equal(1, gas.input);
            // Release ramps the input back to 0 over the same short span.
            Play.Run("release UI Root/UIBtn_Gas", "wait 0.25");
            Assert.Equal(0, gas.input);

            // Let go, the car slows; on the brake pedal it slows faster.
            float released = Car.speed;
            Play.Run("wait 0.2");
            float coasted = released - Car.speed;
            Play.Run("press UI Root/UIBtn_Brake", "wait 0.1");
            // With S1 = released − coasted as the speed after coasting, released − coasted −
            // Car.speed is the drop during 0.1 s of braking. The assert requires that drop to
            // exceed the drop from 0.2 s of coasting, and reports all three numbers on failure.
            Assert.True(coasted > 0 && released - coasted - Car.speed > coasted, released + " " + coasted + " " + Car.speed);
        }

        [Fact]
        public void TriggerOpensAskLeavingClosesItChallengeStarts()
        {
            City();
            Play.Run("enter " + SP + "Trigger");
            Assert.True(Play.Shown("UI Root/MiniChallengeAsk"));
            Assert.Equal("Scene Path 1", Play.Text(Ask + "UILabel_Title"));
            // With no saved record for Scene Path 1, the best value shows as two dashes.
            Assert.Equal("--", Play.Text(Ask + "UILabel_BestValue"));

            Play.Run("leave " + SP + "Trigger");
            Assert.False(Play.Shown("UI Root/MiniChallengeAsk"));
            // Only leaving the trigger does not start anything; the ask panel just closes.
            Assert.Null(Running);

            Challenge(SP);
            Assert.IsType<DriveFollowPathUnitCentre>(Running);
            Assert.False(Play.Shown("UI Root/MiniChallengeAsk"));
            // The trigger hides while its challenge runs, and the finish test shows it coming
            // back.
            Assert.False(Play.Shown(SP + "Trigger"));
            // Starting the challenge moves the player car to the challenge's start point at x =
            // 100.
            Assert.Equal("(100.0, 0.0, 0.0)", Car.transform.position.ToString());
        }

        [Fact]
        public void ScenePathInOrderWithPreviewFinishesWithAwardAndRecord()
        {
            City();
            Challenge(SP);
            Assert.True(Play.Shown(SP + "Checkpoint1/Active"));
            Assert.True(Play.Shown(SP + "Checkpoint2/Prepare"));
            Assert.False(Play.Shown(SP + "Checkpoint3"));
            // Only the active checkpoint and the next one are shown. The 30 s limit already reads
            // 29.9 after one step.
            Assert.Equal("29.9", Play.Text(TimeLabel));

            // Out of order: the previewed checkpoint does not count.
            Play.Run("enter " + SP + "Checkpoint2");
            Assert.True(Play.Shown(SP + "Checkpoint1/Active"));

            Play.Run("enter " + SP + "Checkpoint1");
            // A passed checkpoint is hidden, and the active and preview marks move one checkpoint
            // on.
            Assert.False(Play.Shown(SP + "Checkpoint1"));
            Assert.True(Play.Shown(SP + "Checkpoint2/Active"));
            Assert.True(Play.Shown(SP + "Checkpoint3/Prepare"));
            Play.Run("enter " + SP + "Checkpoint2", "enter " + SP + "Checkpoint3");

            Assert.Null(Running);
            Assert.False(Play.Shown(Hud + "UI_HUDInfo"));
            // The award is 100 coins on top of 1000, plus one of material 1. The second award slot
            // stays hidden because only one material was given.
            Assert.Equal(1100, Coin);
            Assert.Equal(1, Game_Common.GameMaterialSystemManager.GetMaterialHave(1));
            Assert.Equal("100", Play.Text(Award + "Label_Coin"));
            Assert.Equal("mat_bolt", Play.Find(Award + "Material1").GetComponent<UISprite>().spriteName);
            Assert.Equal("x1", Play.Text(Award + "Material1/Label_Num"));
            Assert.False(Play.Shown(Award + "Material2"));
            // The finished run saves the record with one completion, and the trigger shows again
            // for the next run.
            Assert.Equal(1, Record<Table_MC_ScenePath>(1).CompleteTimes);
            Assert.True(Play.Shown(SP + "Trigger"));
        }

        [Fact]
        public void FailPausesForAnAdContinueOfFiveSecondsAndGiveUpStops()
        {
            City();
            Challenge(SP);
            BaseMiniChallengeCentre centre = Running;
            // At 30.5 s the 30 s limit has passed, so the continue offer appears and the game
            // pauses at time scale 0.
            Play.Run("wait 30.5");
            Assert.True(Play.Shown("UI Root/MCFailContinue"));
            Assert.Equal(0, Time.timeScale);

            // Watching the ad resumes the same run with 5 s more. After one more second the label
            // reads 3.9, consistent with each command here taking one 0.1 s step.
            string output = Play.Output(() => Play.Run("click " + Fail + "UIBtn_WatchAds", "wait 1"));
            Assert.False(Play.Shown("UI Root/MCFailContinue"));
            Assert.Equal(1, Time.timeScale);
            Assert.Same(centre, Running);
            Assert.Equal("3.9", Play.Text(TimeLabel));
            Assert.Contains("[admob] interstitial shown", output);

            // A finished run; the next one fails and gives up.
            Pass(SP, Three);
            Challenge(SP);
            // The second run gets its own continue offer. Give Up ends it, closes the offer,
            // restores time and shows the FAIL message.
            Play.Run("wait 30.5", "click " + Fail + "UIBtn_GiveUp");
            Assert.Null(Running);
            Assert.False(Play.Shown("UI Root/MCFailContinue"));
            Assert.Equal(1, Time.timeScale);
            Assert.Equal("FAIL", Play.Text(Hud + "UI_Message/Label_Info"));
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void FailWithNoRewardedAdReadyStopsAndShowsInterstitial()
        {
            // The flag is set before boot, so the rewarded video requested at startup gets no
            // fill. The finally block clears the flag even if an assert throws.
            MobileAds.NoFill = true;
            try
            {
                City();
                // The rewarded video loaded at boot got no fill; interstitials fill again.
                MobileAds.NoFill = false;
                Challenge(SP);
                // With no rewarded ad ready, the 30 s limit ends the run directly with the FAIL
                // message and an interstitial, and no continue offer appears.
                string output = Play.Output(() => Play.Run("wait 31.5"));
                Assert.False(Play.Shown("UI Root/MCFailContinue"));
                Assert.Null(Running);
                Assert.Equal(1, Time.timeScale);
                Assert.Equal("CHALLENGE", Play.Text(Hud + "UI_Message/Label_Title"));
                Assert.Equal("FAIL", Play.Text(Hud + "UI_Message/Label_Info"));
                Assert.Contains("[admob] interstitial shown", output);
            }
            finally
            {
                MobileAds.NoFill = false;
            }
        }

        [Fact]
        public void ContinuedChallengeIsNotContinuedAgainByALaterChallengesAd()
        {
            City();
            Challenge(SP);
            // The scene path run is continued once and then finished, so its 5 s continue window
            // belongs to a run that is already over.
            Play.Run("wait 30.5", "click " + Fail + "UIBtn_WatchAds");
            Pass(SP, Three);

            Challenge(RB, "AllObstacle/Obstacle1");
            // The road block's own continue is followed by 6 s, longer than a 5 s window. That
            // would end this run if the earlier countdown were still live.
            Play.Run("click " + Fail + "UIBtn_WatchAds", "wait 6");
            // Road block has no limit: no TIME, and no stale scene-path countdown ending it.
            Assert.IsType<RoadBlockUnitCentre>(Running);
            Assert.False(Play.Shown(Hud + "UI_HUDInfo"));
        }

        [Fact]
        public void RoadBlockHasNoLimitObstacleFailsContinueRemovesItFinishRewards()
        {
            City();
            Challenge(RB);
            Assert.True(Play.Shown(RB + "AllWall"));
            // Forty seconds is beyond any countdown seen here, yet the road block keeps running
            // and shows no time HUD.
            Play.Run("wait 40");
            Assert.IsType<RoadBlockUnitCentre>(Running);
            Assert.False(Play.Shown(Hud + "UI_HUDInfo"));

            // Hitting an obstacle fails the run, and the continue offer comes up.
            Play.Run("enter " + RB + "AllObstacle/Obstacle1");
            Assert.True(Play.Shown("UI Root/MCFailContinue"));
            // Continuing removes only the obstacle that was hit. The others stay in place.
            Play.Run("click " + Fail + "UIBtn_WatchAds");
            Assert.False(Play.Shown(RB + "AllObstacle/Obstacle1"));
            Assert.True(Play.Shown(RB + "AllObstacle/Obstacle2"));
            Assert.IsType<RoadBlockUnitCentre>(Running);

            Pass(RB, Two);
            Assert.Null(Running);
            Assert.False(Play.Shown(RB + "AllWall"));
            // The road block pays 150 coins on top of 1000, plus one each of materials 1 and 2.
            Assert.Equal(1150, Coin);
            Assert.Equal(1, Game_Common.GameMaterialSystemManager.GetMaterialHave(1));
            Assert.Equal(1, Game_Common.GameMaterialSystemManager.GetMaterialHave(2));
            Assert.Equal(1, Record<Table_MC_RoadBlock>(1).CompleteTimes);

            // The next run has the obstacle the continue removed.
            Challenge(RB, "AllObstacle/Obstacle1");
            Assert.True(Play.Shown("UI Root/MCFailContinue"));
        }

        [Fact]
        public void MountainTrafficSpawnsAheadDespawnsAtPassedMarkersAndOpensNextLevel()
        {
            City();
            Play.Run("enter " + MT + "Trigger");
            Assert.Equal("Mountain Traffic 1", Play.Text(Ask + "UILabel_Title"));
            Play.Run("click " + Ask + "UIBtn_Challenge");
            MountainTrafficUnitCentre centre = (MountainTrafficUnitCentre)Running;
            // Mountain traffic level 1 has a 20 s limit, read as 19.9 after one step.
            Assert.Equal("19.9", Play.Text(TimeLabel));
            // Level 1: checkpoints 50 apart on the road; the first car one marker ahead (0.1 + 1/3 of 300).
            Assert.Equal(50, Play.Find(MT + "Checkpoint1").transform.position.z, 3);
            GameObject ai = Assert.Single(centre.AIVehicleGOList);
            Assert.True(ai.activeSelf);
            Assert.Equal(130, ai.transform.position.z, 3);

            // A car at a marker still ahead of the player stays; passed markers put cars back in the pool.
            Play.Run("enter " + MT + "Marker2 TrafficAI(Clone)");
            Assert.True(ai.activeSelf);
            // Leaving Marker1 marks it as passed, so a traffic car at it goes inactive and returns
            // to the pool.
            Play.Run("leave " + MT + "Marker1", "enter " + MT + "Marker1 TrafficAI(Clone)");
            Assert.False(ai.activeSelf);

            // Finished before the next spawn (about 2 s); reusing a pooled car has a test of its own.
            Pass(MT, Three);
            Assert.Null(Running);
            // A mountain traffic finish pays 200 coins on top of 1000. The finished run hides its
            // markers.
            Assert.Equal(1200, Coin);
            Assert.Equal(1, Record<Table_MC_MountainTraffic>(1).CompleteTimes);
            Assert.False(Play.Shown(MT + "Marker0"));
            Play.Run("enter " + MT + "Trigger");
            // Clearing level 1 makes the same trigger offer level 2.
            Assert.Equal("Mountain Traffic 2", Play.Text(Ask + "UILabel_Title"));
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void OpenBridgeOpensOverItsLimitAndStopsFinishRewardsAskResetsBridge()
        {
            City();
            // The bridge transform is taken before the run, so its rotation can be read during the
            // run and after it.
            Transform bridge = Play.Find(OB + "Bridge").transform;
            Challenge(OB);
            Assert.Equal("2.9", Play.Text(TimeLabel));
            Play.Run("wait 0.9");
            // About one second into the run the bridge has risen 10 degrees, which fits 30 degrees
            // over the 3 s limit.
            Assert.Equal(10, bridge.rotation.eulerAngles.x, 0);
            Play.Run("wait 2.5");
            Assert.Null(Running);
            Assert.Equal("FAIL", Play.Text(Hud + "UI_Message/Label_Info"));
            // Past the limit the run fails, and the bridge stops near its 30-degree maximum.
            Assert.InRange(bridge.rotation.eulerAngles.x, 30f, 30.5f);

            Play.Run("enter " + OB + "Trigger");
            // Entering the trigger again puts the bridge back to 0 degrees before the next run.
            Assert.Equal(0, bridge.rotation.eulerAngles.x, 3);
            Assert.Equal("Open Bridge 1", Play.Text(Ask + "UILabel_Title"));
            Play.Run("click " + Ask + "UIBtn_Challenge", "enter " + OB + "Checkpoint1", "enter " + OB + "Checkpoint2");
            Assert.Null(Running);
            // The open bridge pays 150 coins on top of 1000, and clearing level 1 offers level 2.
            Assert.Equal(1150, Coin);
            Assert.Equal(1, Record<Table_MC_OpenBridge>(1).CompleteTimes);
            Play.Run("enter " + OB + "Trigger");
            Assert.Equal("Open Bridge 2", Play.Text(Ask + "UILabel_Title"));
        }

        [Fact]
        public void JoyPathShowsItsSceneFailFrameResetsCarFinishGrantsCoinsOnly()
        {
            City();
            Play.Run("enter " + JP + "Trigger");
            // This trigger offers the second scene path level, and its run shows the JoyScene and
            // its fail frame.
            Assert.Equal("Scene Path 2", Play.Text(Ask + "UILabel_Title"));
            Play.Run("click " + Ask + "UIBtn_Challenge");
            Assert.True(Play.Shown(JP + "JoyScene"));
            Assert.True(Play.Shown(JP + "FailFrame"));
            // The run moves the car to its start at x = 500.
            Assert.Equal("(500.0, 0.0, 0.0)", Car.transform.position.ToString());

            Play.Run("drive 1", "enter " + JP + "FailFrame");
            // Touching the fail frame ends the run, hides the challenge's scene objects and
            // returns the car to the gameplay spawn point.
            Assert.Null(Running);
            Assert.False(Play.Shown(JP + "JoyScene"));
            Assert.False(Play.Shown(JP + "FailFrame"));
            Assert.Equal(BaseGameplayManager.instance.VehicleSpawnPos.position.x, Car.transform.position.x);
            Assert.Equal("FAIL", Play.Text(Hud + "UI_Message/Label_Info"));

            Challenge(JP, "JoyScene/JoyUnit1", "JoyScene/JoyUnit2");
            Assert.Null(Running);
            // This level pays 50 coins and no material, so the first award material slot stays
            // hidden.
            Assert.Equal(1050, Coin);
            Assert.Equal("50", Play.Text(Award + "Label_Coin"));
            Assert.False(Play.Shown(Award + "Material1"));
            Assert.Equal(0, Game_Common.GameMaterialSystemManager.GetMaterialHave(1));
        }

        [Fact]
        public void PauseFreezesResumesLeavesChallengeGameOverLeavesOnlyExit()
        {
            City();
            Play.Run("click " + Hud + "UIBtn_Pause");
            Assert.True(Play.Shown("UI Root/Pause"));
            // Pause stops time at scale 0. A drive command while paused leaves the car at z = 0.
            Assert.Equal(0, Time.timeScale);
            // Outside a challenge Leave Challenge is hidden and a click on it does nothing.
            Assert.False(Play.Shown(Pause + "UIBtn_LeaveChallenge"));
            // Outside a challenge the hidden Leave Challenge button is clicked anyway, and the
            // pause panel stays open.
            Play.Run("click " + Pause + "UIBtn_LeaveChallenge", "drive 1");
            Assert.True(Play.Shown("UI Root/Pause"));
            Assert.Equal(0, Car.transform.position.z);

            Play.Run("click " + Pause + "UIBtn_Resume");
            Assert.False(Play.Shown("UI Root/Pause"));
            Assert.Equal(1, Time.timeScale);

            Challenge(SP);
            Play.Run("click " + Hud + "UIBtn_Pause");
            Assert.True(Play.Shown(Pause + "UIBtn_LeaveChallenge"));
            // Inside a challenge Leave Challenge ends the run, closes the pause panel and restores
            // time.
            Play.Run("click " + Pause + "UIBtn_LeaveChallenge");
            Assert.Null(Running);
            Assert.False(Play.Shown("UI Root/Pause"));
            Assert.Equal(1, Time.timeScale);

            // The game-over trigger reuses the pause panel with Resume and Leave Challenge hidden,
            // so Exit is the only way on.
            Play.Run("enter GameOverTrigger");
            Assert.True(Play.Shown("UI Root/Pause"));
            Assert.False(Play.Shown(Pause + "UIBtn_Resume"));
            Assert.False(Play.Shown(Pause + "UIBtn_LeaveChallenge"));
            Assert.True(Play.Shown(Pause + "UIBtn_Exit"));
            // Exit returns to MainScene with time scale back at 1.
            Play.Run("click " + Pause + "UIBtn_Exit");
            Assert.Equal("MainScene", Engine.ActiveScene);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void LevelFromTheListEndsOnLevelCompleteWhoseButtonReturnsToMenu()
        {
            Play.Start();
            // The output is captured across both the level start and its finish, so the completion
            // analytics line is caught.
            string output = Play.Output(() =>
            {
                Play.Run("click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Level", "click UI Root/GameLevel/UIWC/Level0");
                Pass(SP, Three);
            });
            Assert.True(Play.Shown("UI Root/Level_Complete"));
            Assert.False(Play.Shown("UI Root/Level_Fail"));
            // Level 0 of the list maps to level ID 1, and it is played with car 1.
            Assert.Contains("[analytics] GameLevelComplete levelID=1 vehicleID=1", output);
            Play.Run("click UI Root/Level_Complete/UIBtn_MainScene");
            Assert.Equal("MainScene", Engine.ActiveScene);
        }

        [Fact]
        public void AutoAdsCountDownShowInterstitialAndHideOnlyWhileAnAdIsReady()
        {
            // This flag governs the ad readiness behind the in-game auto-ad panel, not the
            // rewarded-video flag of the fail tests. It is reset in finally.
            Advertisement.NoFill = true;
            try
            {
                City();
                // Sixty-one seconds pass with no ad ready, so no countdown panel appears.
                Play.Run("wait 61");
                Assert.False(Play.Shown("UI Root/Ads"));

                Advertisement.NoFill = false;
                // With ads filling again, the panel appears with a three-second countdown that
                // drops by one each second.
                Play.Run("wait 59.5");
                Assert.True(Play.Shown("UI Root/Ads"));
                Assert.Equal("Ad In 3", Play.Text("UI Root/Ads/UILabel_Time"));
                Play.Run("wait 1");
                Assert.Equal("Ad In 2", Play.Text("UI Root/Ads/UILabel_Time"));
                // When the countdown ends, an interstitial is shown. Fifteen seconds later the
                // panel is hidden again.
                Assert.Contains("[admob] interstitial shown", Play.Output(() => Play.Run("wait 2")));
                Play.Run("wait 15");
                Assert.False(Play.Shown("UI Root/Ads"));
            }
            finally
            {
                Advertisement.NoFill = false;
            }
        }

        [Fact]
        public void ChaseKeyTSpawnsPlayerAndPoliceCarThatDrivesAtThePlayer()
        {
            Play.Start();
            Play.Run("scene Chase");
            // The chase scene starts with no player vehicle until key T spawns one.
            Assert.Null(Car);
            Play.Run("key T");

            Assert.Equal("Car1(Clone)", Car.name);
            RCCCarControllerV2 police = Play.Find("Car3(Clone)").GetComponent<RCCCarControllerV2>();
            Assert.NotNull(police.GetComponent<PoliceVehicleAI>());
            // The police car is driven by its AI: it has the AI controller flag, not the mobile
            // one, with its engine running and control on.
            Assert.True(police.AIController && !police.mobileController && police.engineRunning && police.canControl);
            // It spawns at about x = −5, so the player ahead lies to its right.
            Assert.Equal(-5, police.transform.position.x, 1);
            // The player stands ahead on its right: full right lock and full gas.
            Assert.Equal(1, police.steerInput);
            Assert.Equal(1, police.gasInput);
            Assert.Equal(0, police.brakeInput);
            Assert.True(police.speed > 0);
        }

        [Fact]
        public void RemovedAdsStayRemovedAcrossRestartAndStopInterstitials()
        {
            // Start returns the save folder, and Start(save) boots again from the same folder.
            string save = Play.Start();
            Assert.False(QY_AdmobManager.instance.IsRemoveAds());
            QY_AdmobManager.instance.RemoveAds();
            Assert.True(QY_AdmobManager.instance.IsRemoveAds());
            // The cache is written before the restart, so the removed-ads flag is in the file that
            // the second boot reads.
            Game_Common.DBSystemManager.SaveCacheAndUpdate();

            // A restart's main menu would show an interstitial now that the first one was skipped.
            string output = Play.Output(() => Play.Start(save));
            Assert.True(QY_AdmobManager.instance.IsRemoveAds());
            Assert.DoesNotContain("interstitial shown", output);
            // With ads removed, the auto-ad panel also stays hidden after 61 s in City_B.
            Play.Run("scene City_B", "wait 61");
            Assert.False(Play.Shown("UI Root/Ads"));
        }

        [Fact]
        public void InfoPanelShowsTextHidesAwardsOkClosesAndHudShowsPartPopup()
        {
            City();
            // The panel is built by hand and its children are parented under it, so paths such as
            // Info/UILabel_Info resolve.
            GameObject panel = new GameObject("Info");
            UIGO_Info_Manager info = panel.AddComponent<UIGO_Info_Manager>();
            info.UILabel_Info = new GameObject("UILabel_Info").AddComponent<UILabel>();
            info.UILabel_Info.transform.parent = panel.transform;
            info.UIGO_AwardArray = new[] { new GameObject("Award1"), new GameObject("Award2") };
            foreach (GameObject award in info.UIGO_AwardArray) award.transform.parent = panel.transform;
            info.UIBtn_OK = new GameObject("UIBtn_OK").AddComponent<UIButton>();
            info.UIBtn_OK.transform.parent = panel.transform;
            // One step runs before SetPanel is called on the new component.
            Play.Run("wait 0.1");

            // A null award list hides both award objects and leaves only the text.
            info.SetPanel("Well done", null);
            Assert.Equal("Well done", Play.Text("Info/UILabel_Info"));
            Assert.False(Play.Shown("Info/Award1") || Play.Shown("Info/Award2"));
            // OK closes the whole panel.
            Play.Run("click Info/UIBtn_OK");
            Assert.False(Play.Shown("Info"));

            // Arguments 3, 5 and 2 show as the count 3/5 with car 2's icon.
            UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.VehiclePartCollection(3, 5, 2);
            Assert.Equal("3/5", Play.Text(Hud + "UI_VehiclePart/Label_Part"));
            Assert.Equal("car2", Play.Find(Hud + "UI_VehiclePart/Sprite_CarIcon").GetComponent<UISprite>().spriteName);
            // The part popup is still up at 1.8 s and gone by 2.0 s.
            Play.Run("wait 1.8");
            Assert.True(Play.Shown(Hud + "UI_VehiclePart"));
            Play.Run("wait 0.2");
            Assert.False(Play.Shown(Hud + "UI_VehiclePart"));
        }
    

        // ============== the rules these rest on ============== //

        [Fact]
        public void BestTimeKeepsTheLowerOfEachChallengeAndAskShowsMinutesSecondsMilliseconds()
        {
            City();
            // Times are wall-clock milliseconds: a run here takes well under a second but over a microsecond.
            Game_Common.DBSystemManager.GetTableList<Table_MC_ScenePath>().Add(new Table_MC_ScenePath { ID = 1, CompleteTimes = 1, BestValue = 65007 });
            // 0.001 ms is shorter than any real run, so this best must stay.
            Game_Common.DBSystemManager.GetTableList<Table_MC_RoadBlock>().Add(new Table_MC_RoadBlock { ID = 1, CompleteTimes = 1, BestValue = 0.001 });
            // Reached but not finished: level 1 is still the one played.
            Game_Common.DBSystemManager.GetTableList<Table_MC_MountainTraffic>().Add(new Table_MC_MountainTraffic { ID = 1, BestValue = 0.001 });
            // This record has no completion, so level 1 of the open bridge is played, and its new
            // time must beat 65007.
            Game_Common.DBSystemManager.GetTableList<Table_MC_OpenBridge>().Add(new Table_MC_OpenBridge { ID = 1, BestValue = 65007 });

            Play.Run("enter " + SP + "Trigger");
            Assert.Equal("1 : 5 : 7", Play.Text(Ask + "UILabel_BestValue"));
            // The ask panel text is read before the runs, which then go back to back, each through
            // its own trigger.
            Challenge(SP, Three);
            Challenge(RB, Two);
            Challenge(MT, Three);
            Challenge(OB, Two);

            Assert.Equal(2, Record<Table_MC_ScenePath>(1).CompleteTimes);
            // Scene path and open bridge keep the new lower time, while road block and mountain
            // traffic keep 0.001.
            Assert.InRange(Record<Table_MC_ScenePath>(1).BestValue, 0, 65006);
            Assert.Equal(2, Record<Table_MC_RoadBlock>(1).CompleteTimes);
            Assert.Equal(0.001, Record<Table_MC_RoadBlock>(1).BestValue);
            // The mountain traffic record goes from 0 to 1 completion; its 0.001 stays as the
            // lower time.
            Assert.Equal(1, Record<Table_MC_MountainTraffic>(1).CompleteTimes);
            Assert.Equal(0.001, Record<Table_MC_MountainTraffic>(1).BestValue);
            Assert.Equal(1, Record<Table_MC_OpenBridge>(1).CompleteTimes);
            Assert.InRange(Record<Table_MC_OpenBridge>(1).BestValue, 0, 65006);
        }

        /// <summary>
        /// The scene path limit is 30 s with a 5 s continue, so 4.9 is left after the click step.
        /// Mountain traffic is 20 s with 7 s, leaving 6.9.
        /// </summary>
        [Theory]
        [InlineData(SP, "30.5", "4.9")]
        [InlineData(MT, "20.5", "6.9")]
        public void ContinueIsOncePerRunWithFiveSecondsOrSevenOnMountainTraffic(string theCentre, string theLimit, string theTimeLeft)
        {
            City();
            Challenge(theCentre);
            Play.Run("wait " + theLimit, "click " + Fail + "UIBtn_WatchAds");
            Assert.NotNull(Running);
            Assert.Equal(theTimeLeft, Play.Text(TimeLabel));

            // Waiting 7.5 s outlasts either extra time. The second failure ends the run without
            // offering a continue again.
            Play.Run("wait 7.5");
            Assert.Null(Running);
            Assert.False(Play.Shown("UI Root/MCFailContinue"));
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void MountainTrafficCheckpointsAddTheirTimeOvertakesOnceEachAndTheLastOneFinishes()
        {
            City();
            Challenge(MT);
            Assert.Equal("19.9", Play.Text(TimeLabel));
            Play.Run("enter " + MT + "Checkpoint1");
            // The checkpoint adds 5 s: 19.9 + 5 − 0.1 for the step gives 24.8.
            Assert.Equal("24.8", Play.Text(TimeLabel));
            Play.Run("enter TrafficAI(Clone)/Overtake");
            // Overtaking a car adds 0.2 s: 24.8 + 0.2 − 0.1 gives 24.9.
            Assert.Equal("24.9", Play.Text(TimeLabel));
            Play.Run("enter TrafficAI(Clone)/Overtake");
            // The same car overtaken again adds nothing, so one step's 0.1 takes the label to
            // 24.8.
            Assert.Equal("24.8", Play.Text(TimeLabel));
            Play.Run("enter " + MT + "Checkpoint2", "enter " + MT + "Checkpoint3");

            Assert.Null(Running);
            string[] bonuses = Play.Find("UI Root/VehicleController").GetComponentsInChildren<UIItem_InstantMessage>().Select(m => m.UILabel_Info.text).ToArray();
            // The bonus messages are checkpoint 1, the overtake and checkpoint 2. Checkpoint 3
            // finishes the run with no bonus message.
            Assert.Equal(new[] { "+ 5 S", "+ 0.2 S", "+ 5 S" }, bonuses);
        }

        [Fact]
        public void TrafficStopsSpawningAtThirtyLiveCars()
        {
            City();
            // Level 1's time is raised to 100 s, so 70 s of waiting does not fail the run.
            Game_Common.DataManager.PZB_MC_MountainTraffic_Array[0].InitTime = 100;
            Challenge(MT);
            MountainTrafficUnitCentre centre = (MountainTrafficUnitCentre)Running;
            // One car at the start and one about every 2.1 s after.
            Play.Run("wait 70");
            Assert.NotNull(Running);
            // Uncapped, 70 s would give about 1 + 70 / 2.1 ≈ 34 cars, so exactly 30 live cars
            // shows the spawn cap.
            Assert.Equal(30, centre.AIVehicleGOList.Count);
            Assert.All(centre.AIVehicleGOList, car => Assert.True(car.activeSelf));
        }

        [Fact]
        public void TrafficCarPassedAtAMarkerIsReusedForTheNextSpawn()
        {
            City();
            // The car at Marker0 is passed at once, which puts it back in the pool.
            Challenge(MT, "Marker0 TrafficAI(Clone)");
            MountainTrafficUnitCentre centre = (MountainTrafficUnitCentre)Running;
            Play.Run("wait 2.5");
            // After 2.5 s the next spawn has reused that car, so the list still holds one active
            // car.
            Assert.True(Assert.Single(centre.AIVehicleGOList).activeSelf);
            // Trace: 19.9 at start, minus 0.1 for the marker step, minus 2.5 s gives 17.3.
            Assert.Equal("17.3", Play.Text(TimeLabel));
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void BridgeLimitIsMaxAngleOverTheOpenSpeedOfTheLevelPlayed()
        {
            City();
            // Level 1 cleared: level 2 opens at 15 degrees a second, so 30 degrees take 2 s.
            Game_Common.DBSystemManager.GetTableList<Table_MC_OpenBridge>().Add(new Table_MC_OpenBridge { ID = 1, CompleteTimes = 1, BestValue = 1 });
            Challenge(OB);
            // Level 2's 2 s limit reads 1.9 after one step.
            Assert.Equal("1.9", Play.Text(TimeLabel));
            Play.Run("wait 1.5");
            Assert.NotNull(Running);
            // The run is still going at 1.6 s and over by 2.2 s, with the bridge near its
            // 30-degree maximum.
            Play.Run("wait 0.6");
            Assert.Null(Running);
            Assert.InRange(Play.Find(OB + "Bridge").transform.rotation.eulerAngles.x, 30f, 30.5f);
        }

        [Fact]
        public void LevelPanelsFollowOnlyRunsStartedFromTheLevelList()
        {
            Play.Start();
            Play.Run("click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Level", "click UI Root/GameLevel/UIWC/Level0");
            // A run started from the level list and given up shows the Level_Fail panel only.
            Play.Run("wait 30.5", "click " + Fail + "UIBtn_GiveUp");
            Assert.True(Play.Shown("UI Root/Level_Fail"));
            Assert.False(Play.Shown("UI Root/Level_Complete"));

            // Another challenge started in a jump level replaces it: no level panel, before or after.
            Play.Run("click UI Root/Level_Fail/UIBtn_MainScene", "click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Level", "click UI Root/GameLevel/UIWC/Level0");
            Challenge(RB);
            Assert.False(Play.Shown("UI Root/Level_Fail"));
            Assert.IsType<RoadBlockUnitCentre>(Running);
            Pass(RB, Two);
            Assert.False(Play.Shown("UI Root/Level_Complete"));

            // Pause and Exit lead back to the menu, then into free play, so the scene path run
            // below has no level attached.
            Play.Run("click " + Hud + "UIBtn_Pause", "click " + Pause + "UIBtn_Exit", "click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Free");
            Challenge(SP, Three);
            // One completion: the earlier level run gave up, so this free-play finish is the only
            // one.
            Assert.Equal(1, Record<Table_MC_ScenePath>(1).CompleteTimes);
            Assert.False(Play.Shown("UI Root/Level_Complete"));
            Assert.False(Play.Shown("UI Root/Level_Fail"));
        }

        [Fact]
        public void DistanceRewardUnlocksItsCarOnceAndNotBefore()
        {
            Play.Start();
            // With 0.9 km already driven, 1.5 s adds well under 0.1 km (5 s added 0.2 in the
            // free-drive test), so the 1 km mark is not reached.
            Game_Common.PlayerDataSystemManager.PlayerDataTable.TotalDis = 0.9;
            Play.Run("scene City_B", "drive 1.5");
            Assert.False(Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(2));
            Assert.False(Play.Shown(Hud + "UI_VehicleUnlock"));

            // From 0.99 km the same 1.5 s crosses 1 km, so car 2 unlocks and the popup shows.
            Game_Common.PlayerDataSystemManager.PlayerDataTable.TotalDis = 0.99;
            Play.Run("drive 1.5");
            Assert.True(Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(2));
            Assert.True(Play.Shown(Hud + "UI_VehicleUnlock"));
            // After 3 s more, the popup has closed.
            Play.Run("drive 3");
            Assert.False(Play.Shown(Hud + "UI_VehicleUnlock"));
        }
    }
}
