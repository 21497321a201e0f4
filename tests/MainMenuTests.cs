/*
 * Main menu tests boot the menu scene, work its panels with Play commands, and check both the
 * labels shown and the Game_Common managers behind them. Saving runs off the test thread, so
 * several tests read the SQLite Game.db in the folder that Play.Start returns. WaitSaved polls
 * that file until the expected coin total lands, before a restart or the end of a test. Ad and
 * store results are switched through static NoFill and Pays flags, each reset in a finally block.
 * The later tests call the managers directly to pin the rules the panels rely on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BrinoTia;
using SQLite4Unity3d;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MainMenuTests
    {
        /// <summary>
        /// The UI path prefixes end in a slash so child names append directly. ScenePath is the
        /// first scene path challenge in City_B.
        /// </summary>
        const string Garage = "UI Root/Garage/";
        const string Unit = "UI Root/VehicleUnitUpgrade/";
        const string ScenePath = "MiniChallengeContainer/MC_ScenePath/ScenePath1/";

        /// <summary>
        /// These shortcuts read the manager from Game_Common on each use.
        /// </summary>
        static GameMaterialSystemManager Materials { get { return Game_Common.GameMaterialSystemManager; } }
        static PlayerDataSystemManager Player { get { return Game_Common.PlayerDataSystemManager; } }

        /// <summary>The ad button hides while no ad is ready, shows again once one is, and is clicked.</summary>
        static void WatchAd(string theButton)
        {
            try
            {
                // The button is expected to hide within a second of ads reporting no fill. The
                // finally block restores fill even if that assert throws.
                UnityEngine.Advertisements.Advertisement.NoFill = true;
                Play.Run("wait 1");
                Assert.False(Play.Shown(theButton));
            }
            finally { UnityEngine.Advertisements.Advertisement.NoFill = false; }
            // Another second lets the button return once an ad is ready, and the click then plays
            // it and pays its reward.
            Play.Run("wait 1", "click " + theButton);
        }

        /// <summary>Waits for the save thread by reading the database file until it holds the coins.
        /// (A restart would read and save the player row itself, racing the thread still writing.)</summary>
        static void WaitSaved(string theFolder, int theCoin)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                // A new connection is opened and closed on each poll, so the file is not held
                // between reads.
                SQLiteConnection db = new SQLiteConnection(Path.Combine(theFolder, "Game.db"));
                // The coin total is read from the first row of the player data table.
                int coin = db.Table<Table_PlayerData>()[0].Coin;
                db.Close();
                if (theCoin == coin) return;
                // After 10 s the test fails and reports the last coin value it saw. Between reads
                // it sleeps 10 ms.
                Assert.True(watch.ElapsedMilliseconds < 10000, "saved coins still " + coin);
                Thread.Sleep(10);
            }
        }

        // ============== what the player does ============== //

        [Fact]
        public void RestartShowsSavedCoinsCarsUpgradesAndRecords()
        {
            string folder = Play.Start();
            // Two of material 1 and one of material 2 cover the two material slots of car 1's
            // first part.
            Materials.AddMaterialHave(1, 2);
            Materials.AddMaterialHave(2, 1);
            // Level 1 is played through its three checkpoints, which pays 100 coins and one
            // material 1, and then returns to the menu.
            Play.Run("click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Level", "click UI Root/GameLevel/UIWC/Level0",
                "enter " + ScenePath + "Checkpoint1", "enter " + ScenePath + "Checkpoint2", "enter " + ScenePath + "Checkpoint3",
                "click UI Root/Level_Complete/UIBtn_MainScene");
            // Car 2 is unlocked for 500 coins. Car 1 is then chosen, and its first part gets both
            // slots filled and one upgrade.
            Play.Run("click UI Root/PlayMenu/UIBtn_Garage", "click " + Garage + "UIGrid_AllVehicle/#2", "click " + Garage + "Container_Lock/UIBtn_Unlock",
                "click " + Garage + "UIGrid_AllVehicle/#0", "click " + Garage + "Container_Unlock/UIBtn_Upgrade", "click UI Root/VehicleUpgrade/Part1",
                "click " + Unit + "Material1", "click " + Unit + "MaterialInfo/UIBtn_InstallMaterial",
                "click " + Unit + "Material2", "click " + Unit + "MaterialInfo/UIBtn_InstallMaterial", "click " + Unit + "UIBtn_UnitUpgrade");
            Assert.Equal(0, Engine.Errors);
            // 1000 start + 100 award − 500 unlock − 100 upgrade = 500. The wait keeps the restart
            // from reading the file while it is still being written.
            WaitSaved(folder, 1000 + 100 - 500 - 100);

            Play.Start(folder);
            Assert.Equal("500", Play.Text("UI Root/PlayerBar/UILabel_Coin"));
            Assert.True(Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(2));
            // The speed shown is 160 plus the 10 from part level 2.
            Assert.Equal("170", Play.Text("UI Root/ViewScene/VehicleInfo/P_Speed/Label_P"));
            // Material 1 count: 2 added + 1 awarded − 2 installed = 1.
            Assert.Equal(1, Materials.GetMaterialHave(1));
            Play.Run("click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Level");
            // With level 1 cleared, the level list labels level 2.
            Assert.Equal("2", Play.Text("UI Root/GameLevel/UIWC/Level1/Label"));
        }

        [Fact]
        public void PlayMenuShowsCarOpensPanelsAndBadgesGarage()
        {
            Play.Start();
            // The menu view shows car 1's model with its base speed, acceleration and brake.
            Assert.Equal("CarView1(Clone)", Play.Find("UI Root/ViewScene/VehiclePos/#0").name);
            Assert.Equal(new[] { "160", "120", "75" }, new[] { "Speed", "Accelerate", "Brake" }.Select(s => Play.Text("UI Root/ViewScene/VehicleInfo/P_" + s + "/Label_P")));
            Assert.False(Play.Shown("UI Root/PlayMenu/UIBtn_Garage/New"));

            Play.Run("click UI Root/PlayMenu/UIBtn_Drive");
            Assert.True(Play.Shown("UI Root/PlayMode"));
            Assert.False(Play.Shown("UI Root/PlayMenu"));
            // Back from Play Mode returns to the play menu, and the garage opens from there.
            Play.Run("click UI Root/PlayerBar/UIBtn_Back", "click UI Root/PlayMenu/UIBtn_Garage");
            Assert.True(Play.Shown("UI Root/Garage"));

            // A material the current car can install lights the badge on the next visit; spent, it goes out.
            Materials.AddMaterialHave(2, 1);
            // The badge is worked out when the play menu shows again, so a round trip through
            // another panel refreshes it.
            Play.Run("click UI Root/PlayerBar/UIBtn_Back");
            Assert.True(Play.Shown("UI Root/PlayMenu/UIBtn_Garage/New"));
            Materials.SpendMaterialHave(2, 1);
            Play.Run("click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayerBar/UIBtn_Back");
            Assert.False(Play.Shown("UI Root/PlayMenu/UIBtn_Garage/New"));
            // Enough parts make car 2 claimable.
            Game_Common.VehiclePartSystemManager.AddVehiclePart(5, 2);
            Play.Run("click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayerBar/UIBtn_Back");
            Assert.True(Play.Shown("UI Root/PlayMenu/UIBtn_Garage/New"));
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void PlayerBarCoinsBackShopPrivacyAdsAndInterstitial()
        {
            string folder = null;
            // The first start makes no interstitial attempt. The folder is captured inside the
            // lambda for the later WaitSaved.
            Assert.DoesNotContain("Try to show admob interstitial", Play.Output(() => folder = Play.Start()));
            Assert.Equal("0.0 KM", Play.Text("UI Root/PlayerBar/UILabel_KM"));
            Player.AddCoin(5);
            // The player bar updates to 1000 + 5.
            Assert.Equal("1005", Play.Text("UI Root/PlayerBar/UILabel_Coin"));

            // Back from the level list goes to Play Mode, not to the menu.
            Play.Run("click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Level", "click UI Root/PlayerBar/UIBtn_Back");
            Assert.True(Play.Shown("UI Root/PlayMode"));
            Assert.False(Play.Shown("UI Root/GameLevel"));
            // Two more Backs from Play Mode end on the play menu.
            Play.Run("click UI Root/PlayerBar/UIBtn_Back", "click UI Root/PlayerBar/UIBtn_Back");
            Assert.True(Play.Shown("UI Root/PlayMenu"));
            Play.Run("click UI Root/PlayerBar/UIBtn_Shop");
            // Shop opens the coin panel over the play menu, which stays shown.
            Assert.True(Play.Shown("UI Root/NoMoney") && Play.Shown("UI Root/PlayMenu"));
            // The privacy button opens the policy page through OpenURL, which shows up in the
            // output.
            Assert.Contains("[OpenURL] https://privacy.example/policy", Play.Output(() => Play.Run("click UI Root/PlayerBar/UIBtn_PrivacyPolicy")));

            // The ad button follows ad readiness; its ad pays the reward.
            WatchAd("UI Root/PlayerBar/UIBtn_UAd");
            // The player bar ad pays 100 coins: 1005 + 100 = 1105.
            Assert.Equal("1105", Play.Text("UI Root/PlayerBar/UILabel_Coin"));

            // Enabled again (back from a drive): saves, and shows an interstitial, unless ads are removed.
            Player.AddCoin(1);
            string output = Play.Output(() => Play.Run("scene MainScene"));
            Assert.Contains("[admob] interstitial shown", output);
            Assert.Contains("[analytics] AdmobInterstitialAdsShow", output);
            // Reloading the menu saves: 1105 + 1 = 1106 reaches the file.
            WaitSaved(folder, 1106);
            QY_AdmobManager.instance.RemoveAds();
            // After RemoveAds, reloading the menu does not even try to show an interstitial.
            Assert.DoesNotContain("Try to show admob interstitial", Play.Output(() => Play.Run("scene MainScene")));
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void PlayModeFreeSavesClearsJumpAndLoadsCity_LevelOpensList()
        {
            string folder = Play.Start();
            // Level in Play Mode opens the level list and hides Play Mode.
            Play.Run("click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Level");
            Assert.True(Play.Shown("UI Root/GameLevel"));
            Assert.False(Play.Shown("UI Root/PlayMode"));

            Play.Run("click UI Root/PlayerBar/UIBtn_Back");
            // A pending jump into Scene Path 1 is planted so the test can check that Free clears
            // it.
            Game_Common.GameLevelSystemManager.JumpLevel = new GameLevelSystemManager.JumpLevelInfo { MCType = UnlockConditionSystemManager.EUnlockCondition.MC_ScenePath, MCSubID = 1 };
            Player.AddCoin(7);
            // Free loads City_B with no challenge running.
            Play.Run("click UI Root/PlayMode/UIBtn_Free");
            Assert.Equal("City_B", Engine.ActiveScene);
            Assert.Null(Game_Common.GameLevelSystemManager.JumpLevel);
            Assert.False(BaseGameplayManager.instance.IsInMiniChallenge());
            // Free also saves: 1000 + 7 = 1007 reaches the file.
            WaitSaved(folder, 1007);
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void LevelListLocksLaterLevelsAndJumpsIntoTheChallenge()
        {
            string folder = Play.Start();
            Play.Run("click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Level");
            // Only level 1 is open on a fresh save, with the scene path icon. Levels 2 to 5 show a
            // lock and no number.
            Assert.Equal("1", Play.Text("UI Root/GameLevel/UIWC/Level0/Label"));
            Assert.Equal("icon_scenepath", Play.Find("UI Root/GameLevel/UIWC/Level0/2D Sprite").GetComponent<UI2DSprite>().sprite2D.name);
            Assert.False(Play.Shown("UI Root/GameLevel/UIWC/Level0/Sprite_Lock"));
            for (int i = 1; i < 5; i++)
            {
                Assert.True(Play.Shown("UI Root/GameLevel/UIWC/Level" + i + "/Sprite_Lock"));
                Assert.False(Play.Shown("UI Root/GameLevel/UIWC/Level" + i + "/Label"));
            }

            // A locked level does nothing.
            Assert.DoesNotContain("GameLevelStart", Play.Output(() => Play.Run("click UI Root/GameLevel/UIWC/Level1")));
            Assert.True(Play.Shown("UI Root/GameLevel"));

            // The 3 extra coins mark the save that starting a level triggers.
            Player.AddCoin(3);
            string output = Play.Output(() => Play.Run("click UI Root/GameLevel/UIWC/Level0"));
            // Starting level 1 logs analytics with level 1 and car 1, loads City_B, and starts
            // ScenePath1 straight away.
            Assert.Contains("[analytics] GameLevelStart levelID=1 vehicleID=1", output);
            Assert.Equal("City_B", Engine.ActiveScene);
            Assert.Equal("ScenePath1", BaseGameplayManager.instance.GetMCCentre().name);
            // 1000 + 3 = 1003 in the file shows the save happened.
            WaitSaved(folder, 1003);

            // Level 1 cleared: level 2 (a road block) opens with the plain icon.
            Game_Common.DBSystemManager.GetTableList<Table_MC_ScenePath>().Add(new Table_MC_ScenePath { ID = 1, CompleteTimes = 1 });
            // Reloading the menu rebuilds the level list from the new record.
            Play.Run("scene MainScene", "click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Level");
            Assert.Equal("2", Play.Text("UI Root/GameLevel/UIWC/Level1/Label"));
            Assert.Equal("icon_other", Play.Find("UI Root/GameLevel/UIWC/Level1/2D Sprite").GetComponent<UI2DSprite>().sprite2D.name);
            Assert.True(Play.Shown("UI Root/GameLevel/UIWC/Level2/Sprite_Lock"));
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void GarageShowsStatesUnlocksClaimsAndSelects()
        {
            Play.Start();
            // Eight parts of car 3 make it claimable. 2 km of distance meets car 2's distance
            // condition.
            Game_Common.VehiclePartSystemManager.AddVehiclePart(8, 3);
            Player.PlayerDataTable.TotalDis = 2;
            // Opened, the garage goes to the car that can be claimed.
            Play.Run("click UI Root/PlayMenu/UIBtn_Garage");
            // The grid order is car 1, car 3, car 2, and the view opens on car 3, the claimable
            // one.
            Assert.Equal(new[] { "car1", "car3", "car2" }, Enumerable.Range(0, 3).Select(i => Play.Find(Garage + "UIGrid_AllVehicle/#" + i + "/Sprite").GetComponent<UISprite>().spriteName));
            Assert.Equal("CarView3(Clone)", Play.Find("UI Root/ViewScene/VehiclePos/#0").name);
            Assert.True(Play.Shown(Garage + "UIBtn_ToGet"));
            // Get unlocks car 3 by spending its parts, so they no longer count as enough.
            Play.Run("click " + Garage + "UIBtn_ToGet");
            Assert.True(Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(3));
            Assert.False(Game_Common.VehiclePartSystemManager.IsVehiclePartEnough(3));
            Assert.True(Play.Shown(Garage + "Container_Unlock"));

            // Back from the upgrade panel the garage keeps the car the player chose.
            Play.Run("click " + Garage + "UIGrid_AllVehicle/#0", "click " + Garage + "Container_Unlock/UIBtn_Upgrade", "click UI Root/PlayerBar/UIBtn_Back");
            Assert.Equal("CarView1(Clone)", Play.Find("UI Root/ViewScene/VehiclePos/#0").name);

            // Locked car 2: price and conditions with their done marks.
            Play.Run("click " + Garage + "UIGrid_AllVehicle/#2");
            Assert.Equal("500", Play.Text(Garage + "Container_Lock/UIBtn_Unlock/Label_CoinCost"));
            Assert.Equal("Distance 1KM", Play.Text(Garage + "Container_Lock/UIGrid_UnlockCondition/#0/Label"));
            // The distance condition shows its done mark. Scene Path 1 has not been cleared, so it
            // has none.
            Assert.True(Play.Shown(Garage + "Container_Lock/UIGrid_UnlockCondition/#0/Sprite_Complete"));
            Assert.Equal("Scene Path 1", Play.Text(Garage + "Container_Lock/UIGrid_UnlockCondition/#1/Label"));
            Assert.False(Play.Shown(Garage + "Container_Lock/UIGrid_UnlockCondition/#1/Sprite_Complete"));

            // Too few coins: the coin shop opens on top and nothing is unlocked.
            Player.SpendCoin(700);
            Play.Run("click " + Garage + "Container_Lock/UIBtn_Unlock");
            Assert.True(Play.Shown("UI Root/NoMoney") && Play.Shown("UI Root/Garage"));
            Assert.False(Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(2));
            Player.AddCoin(700);
            Play.Run("click UI Root/NoMoney/UIBtn_Close", "click " + Garage + "Container_Lock/UIBtn_Unlock");
            // Restored to 1000, the unlock spends 500.
            Assert.Equal("500", Play.Text("UI Root/PlayerBar/UILabel_Coin"));
            Assert.True(Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(2));

            // Select makes car 2 current, returns to the play menu and shows its model.
            Play.Run("click " + Garage + "Container_Unlock/UIBtn_Select");
            Assert.Equal(2, Player.GetCurrentVehicleID());
            Assert.True(Play.Shown("UI Root/PlayMenu"));
            Assert.Equal("CarView2(Clone)", Play.Find("UI Root/ViewScene/VehiclePos/#0").name);
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void UpgradePanelShowsLevelsMaxAndBadgesAndOpensParts()
        {
            Play.Start();
            // Two of material 1 fill part 1's first slot, which lights its badge.
            Materials.AddMaterialHave(1, 2);
            // Part 3 is raised directly until level 3, its maximum, without any materials.
            while (3 > Game_Common.VehicleUpgradeSystemManager.GetVehicleUnitInfoByPos(1, 3).UnitLv)
            {
                Game_Common.VehicleUpgradeSystemManager.UpgradeVehicleUnit(1, 3);
            }
            Play.Run("click UI Root/PlayMenu/UIBtn_Garage", "click " + Garage + "Container_Unlock/UIBtn_Upgrade");
            // Parts 1 and 2 show level 1 with a leading space, and part 3 shows MAX. Only part 1
            // has its badge.
            Assert.Equal(new[] { " Lv 1", " Lv 1", "MAX" }, Enumerable.Range(1, 3).Select(i => Play.Text("UI Root/VehicleUpgrade/Part" + i + "/Label")));
            Assert.Equal(new[] { true, false, false }, Enumerable.Range(1, 3).Select(i => Play.Shown("UI Root/VehicleUpgrade/Part" + i + "/New")));

            // A maxed part opens nothing.
            Play.Run("click UI Root/VehicleUpgrade/Part3");
            Assert.False(Play.Shown("UI Root/VehicleUnitUpgrade"));
            Play.Run("click UI Root/VehicleUpgrade/Part1");
            Assert.True(Play.Shown("UI Root/VehicleUnitUpgrade"));
            Assert.Equal("car_speed", Play.Find(Unit + "UISprite_Unit").GetComponent<UISprite>().spriteName);
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void UnitUpgradeInstallsMaterialsAndUpgradesForCoins()
        {
            Play.Start();
            Materials.AddMaterialHave(2, 2);
            Play.Run("click UI Root/PlayMenu/UIBtn_Garage", "click " + Garage + "Container_Unlock/UIBtn_Upgrade", "click UI Root/VehicleUpgrade/Part2");
            // Slot 1 wants 2 gears (owned): red with the badge; slot 2 wants 1 chip (none): red, no badge.
            Assert.Equal("x 2", Play.Text(Unit + "Material1/Label"));
            Assert.Equal(Color.red, Play.Find(Unit + "Material2/Label").GetComponent<UILabel>().color);
            Assert.True(Play.Shown(Unit + "Material1/New"));
            Assert.False(Play.Shown(Unit + "Material2/New"));
            // The upgrade button stays hidden until every slot is installed.
            Assert.False(Play.Shown(Unit + "UIBtn_UnitUpgrade"));

            // Too few chips: no Install; its find-way is dimmed while not playable, and its click does nothing.
            Play.Run("click " + Unit + "Material2");
            // The panel for material 2 shows none owned.
            Assert.Equal("0", Play.Text(Unit + "MaterialInfo/UILabel_MaterialHaveNum"));
            Assert.Equal("Open Bridge 2", Play.Text(Unit + "MaterialInfo/Find1/Label"));
            // Its find-way, Open Bridge 2, is not yet playable on a fresh save, so it is drawn at
            // half alpha.
            Assert.Equal(0.5f, Play.Find(Unit + "MaterialInfo/Find1").GetComponent<UISprite>().alpha);
            Assert.False(Play.Shown(Unit + "MaterialInfo/Find2"));
            Assert.False(Play.Shown(Unit + "MaterialInfo/UIBtn_InstallMaterial"));
            Play.Run("click " + Unit + "MaterialInfo/Find1");
            // Clicking it leaves the game in MainScene.
            Assert.Equal("MainScene", Engine.ActiveScene);

            Play.Run("click " + Unit + "Material1");
            // Both owned items show, and this material's second find-way, Mountain Traffic 1, is
            // playable at full alpha.
            Assert.Equal("2", Play.Text(Unit + "MaterialInfo/UILabel_MaterialHaveNum"));
            Assert.Equal("Mountain Traffic 1", Play.Text(Unit + "MaterialInfo/Find2/Label"));
            Assert.Equal(1f, Play.Find(Unit + "MaterialInfo/Find2").GetComponent<UISprite>().alpha);
            // Installing spends both items, turns the slot label white and hides its not-installed
            // mark.
            Play.Run("click " + Unit + "MaterialInfo/UIBtn_InstallMaterial");
            Assert.Equal(0, Materials.GetMaterialHave(2));
            Assert.Equal(Color.white, Play.Find(Unit + "Material1/Label").GetComponent<UILabel>().color);
            Assert.False(Play.Shown(Unit + "Material1/Sprite_UnInstall"));

            // Every slot installed: Upgrade shows its price; too few coins opens the coin shop.
            Materials.AddMaterialHave(4, 1);
            // With the other slot filled too, Upgrade shows its 200-coin price.
            Play.Run("click " + Unit + "Material2", "click " + Unit + "MaterialInfo/UIBtn_InstallMaterial");
            Assert.Equal("200", Play.Text(Unit + "UIBtn_UnitUpgrade/Label_Coin"));
            // 1000 − 900 = 100 is below 200, so the coin shop opens and the part stays at level 1.
            Player.SpendCoin(900);
            Play.Run("click " + Unit + "UIBtn_UnitUpgrade");
            Assert.True(Play.Shown("UI Root/NoMoney"));
            Assert.Equal(1, Game_Common.VehicleUpgradeSystemManager.GetVehicleUnitInfoByPos(1, 2).UnitLv);
            Player.AddCoin(900);
            // Restored to 1000, the upgrade costs 200, leaving 800, and the part reaches level 2.
            string output = Play.Output(() => Play.Run("click UI Root/NoMoney/UIBtn_Close", "click " + Unit + "UIBtn_UnitUpgrade"));
            Assert.Contains("[analytics] VehicleUnitUpgrade vehicleID=1 unitPos=2", output);
            Assert.Equal("800", Play.Text("UI Root/PlayerBar/UILabel_Coin"));
            Assert.Equal(2, Game_Common.VehicleUpgradeSystemManager.GetVehicleUnitInfoByPos(1, 2).UnitLv);
            // After upgrading, the garage shows again with the acceleration gain of 5 displayed.
            Assert.True(Play.Shown("UI Root/Garage"));
            Assert.Equal("5", Play.Text("UI Root/ViewScene/VehicleInfo/UP_Accelerate"));
            Assert.True(Play.Shown("UI Root/ViewScene/VehicleInfo/UP_Accelerate"));

            // A playable find-way jumps into its challenge.
            Play.Run("click " + Garage + "Container_Unlock/UIBtn_Upgrade", "click UI Root/VehicleUpgrade/Part1",
                "click " + Unit + "Material1", "click " + Unit + "MaterialInfo/Find1");
            Assert.Equal("City_B", Engine.ActiveScene);
            Assert.Equal("ScenePath1", BaseGameplayManager.instance.GetMCCentre().name);
            Assert.Equal(0, Engine.Errors);
        }

        [Fact]
        public void CoinShopListsPacksStoreDeclinesAdPaysCloseHides()
        {
            Play.Start();
            Play.Run("click UI Root/PlayerBar/UIBtn_Shop");
            // The shop lists two coin packs with their names and the coins each gives.
            Assert.Equal(new[] { "Coin Pack S", "+1000", "Coin Pack L", "+5000" }, new[] { "Pack0/Label_Name", "Pack0/Label_Coin", "Pack1/Label_Name", "Pack1/Label_Coin" }.Select(p => Play.Text("UI Root/NoMoney/UIWC/" + p)));

            // The store answers unpaid: the wait overlay shows and closes, coins stay.
            string output = Play.Output(() => Play.Run("click UI Root/NoMoney/UIWC/Pack0"));
            // The log shows True before the store's decline and False after, matching the wait
            // overlay showing and then closing.
            Assert.Matches(@"\[log\] True[\s\S]*payment declined gp\.coin_s[\s\S]*\[log\] False", output);
            Assert.False(Play.Shown("UI Root/Wait"));
            Assert.Equal(1000, Player.GetCoin());
            try
            {
                // With the store set to pay, Pack1 adds 5000: 1000 + 5000 = 6000. Pays is reset in
                // finally.
                UnityEngine.Purchasing.StandInStore.Pays = true;
                Play.Run("click UI Root/NoMoney/UIWC/Pack1");
                Assert.Equal("6000", Play.Text("UI Root/PlayerBar/UILabel_Coin"));
            }
            finally { UnityEngine.Purchasing.StandInStore.Pays = false; }

            // The shop ad pays 100 coins (6100) and closes the shop.
            WatchAd("UI Root/NoMoney/UIBtn_UAd");
            Assert.Equal(6100, Player.GetCoin());
            Assert.False(Play.Shown("UI Root/NoMoney"));
            // Opened again, the ad button follows ad readiness again.
            Play.Run("click UI Root/PlayerBar/UIBtn_Shop");
            // The second ad pays another 100, giving 6200.
            WatchAd("UI Root/NoMoney/UIBtn_UAd");
            Assert.Equal(6200, Player.GetCoin());
            Play.Run("click UI Root/PlayerBar/UIBtn_Shop", "click UI Root/NoMoney/UIBtn_Close");
            Assert.False(Play.Shown("UI Root/NoMoney"));
            Assert.Equal(0, Engine.Errors);
        }

        // ============== the rules these rest on ============== //

        [Fact]
        public void UnlockConditionsNeedEverySlotMet()
        {
            Play.Start();
            UnlockConditionSystemManager conditions = Game_Common.UnlockConditionSystemManager;
            // Car 2 needs 1 km of distance and Scene Path 1 cleared.
            Assert.Equal(new[] { "PlayerDis 1", "MC_ScenePath 1" }, conditions.GetUnlockConditionInfoList(2).Select(c => c.UnlockConditionType + " " + c.Value));
            // An unknown car ID has no conditions, yet it is still reported as not complete.
            Assert.Empty(conditions.GetUnlockConditionInfoList(99));
            Assert.False(conditions.IsUnlockConditionComplete(99));
            Assert.True(conditions.IsUnlockConditionComplete(1));
            // PlayerDis is not a mini-challenge type, so it is not complete here.
            Assert.False(conditions.IsMiniChallengeComplete(UnlockConditionSystemManager.EUnlockCondition.PlayerDis, 1));

            Player.PlayerDataTable.TotalDis = 1;
            // Distance alone does not unlock. A record with 0 completions does not count either,
            // and only one completion meets the second condition.
            Assert.False(conditions.IsUnlockConditionComplete(2));
            List<Table_MC_ScenePath> records = Game_Common.DBSystemManager.GetTableList<Table_MC_ScenePath>();
            records.Add(new Table_MC_ScenePath { ID = 1, CompleteTimes = 0 });
            Assert.False(conditions.IsUnlockConditionComplete(2));
            records[0].CompleteTimes = 1;
            Assert.True(conditions.IsUnlockConditionComplete(2));
            // With both conditions met, car 2 joins the claimable list.
            Game_Common.AnyNewSystemManager.NewVehicleGet();
            Assert.Equal(new[] { 2 }, Game_Common.AnyNewSystemManager.CanGetVehicleIDList);
        }

        [Fact]
        public void PartsAndMaterialsAreCountedAndSpentOnlyWhenEnough()
        {
            Play.Start();
            VehiclePartSystemManager parts = Game_Common.VehiclePartSystemManager;
            parts.AddVehiclePart(4, 2);
            // Four of car 2's parts are short of the need, and five are enough.
            Assert.False(parts.IsVehiclePartEnough(2));
            parts.AddVehiclePart(1, 2);
            Assert.True(parts.IsVehiclePartEnough(2));
            // Unlocking by parts spends them, leaving the single part row at 0.
            Game_Common.VehicleSystemManager.UnlockVehicleByPart(2);
            Assert.Equal(0, Game_Common.DBSystemManager.GetTableList<Table_VehiclePart>().Single().PartNum);
            Assert.True(Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(2));

            // Spending more than is owned, including from nothing, returns false and leaves the
            // count unchanged.
            Assert.False(Materials.SpendMaterialHave(1, 1));
            Materials.AddMaterialHave(1, 2);
            Assert.False(Materials.SpendMaterialHave(1, 3));
            Assert.Equal(2, Materials.GetMaterialHave(1));
            // Spending exactly the owned count succeeds and leaves 0.
            Assert.True(Materials.SpendMaterialHave(1, 2));
            Assert.Equal(0, Materials.GetMaterialHave(1));
            // A challenge awards one of each material that names it as a find-way.
            Assert.Equal(new[] { 1, 2 }, Game_Common.GameLevelSystemManager.GetLevelMaterialAwardDict("MC_RoadBlock", 1).Keys);
        }

        [Fact]
        public void ProgressIsLinear()
        {
            Play.Start();
            GameLevelSystemManager levels = Game_Common.GameLevelSystemManager;
            // With no mountain traffic records, progress is level 1, so only level 1 is playable.
            Assert.Equal(1, levels.GetLinearMCProgress<Table_MC_MountainTraffic>());
            Assert.True(levels.IsMCAvailablePlay("MC_MountainTraffic", 1));
            Assert.False(levels.IsMCAvailablePlay("MC_MountainTraffic", 2));
            // Road block level 5 is playable on a fresh save.
            Assert.True(levels.IsMCAvailablePlay("MC_RoadBlock", 5));
            List<Table_MC_MountainTraffic> mountain = Game_Common.DBSystemManager.GetTableList<Table_MC_MountainTraffic>();
            mountain.Add(new Table_MC_MountainTraffic { ID = 1, CompleteTimes = 1 });
            // Clearing level 1 makes level 2 playable.
            Assert.True(levels.IsMCAvailablePlay("MC_MountainTraffic", 2));
            mountain.Add(new Table_MC_MountainTraffic { ID = 2, CompleteTimes = 0 });
            // A level 2 record with no completion leaves progress at 2.
            Assert.Equal(2, levels.GetLinearMCProgress<Table_MC_MountainTraffic>());

            // The level list counts cleared levels from the first one and stops at the first gap.
            Assert.Equal(1, levels.GetAvailableLevelID());
            Game_Common.DBSystemManager.GetTableList<Table_MC_ScenePath>().Add(new Table_MC_ScenePath { ID = 1, CompleteTimes = 1 });
            // Clearing Scene Path 1 moves the list on to level 2.
            Assert.Equal(2, levels.GetAvailableLevelID());
        }

        [Fact]
        public void PartsUpgradeOnceEveryMaterialIsInstalledUpToTheirMax()
        {
            Play.Start();
            VehicleUpgradeSystemManager upgrade = Game_Common.VehicleUpgradeSystemManager;
            AnyNewSystemManager news = Game_Common.AnyNewSystemManager;
            // Part 1's first slot takes 2 items. Filling it alone does not allow an upgrade.
            upgrade.InstallVehicleUnitMaterial(1, 1, 1, 2);
            Assert.False(upgrade.IsCanVehicleUnitUpgrade(1, 1));
            Materials.AddMaterialHave(2, 1);
            news.NewVehicleUpgrade(1);
            // With material 2 owned, second slots on parts 1 and 3 become installable, but no part
            // can upgrade yet.
            Assert.Equal(new[] { "1 2", "3 2" }, news.CanVehicleUnitMaterialInstallList.Select(i => i.UnitPos + " " + i.MaterialPos));
            Assert.Empty(news.CanVehicleUnitUPList);

            upgrade.InstallVehicleUnitMaterial(1, 1, 2, 1);
            // Filling the second slot completes part 1, which is then listed as upgradable.
            Assert.True(upgrade.IsCanVehicleUnitUpgrade(1, 1));
            news.NewVehicleUpgrade(1);
            Assert.Equal(new[] { 1 }, news.CanVehicleUnitUPList.Select(i => i.UnitPos));
            upgrade.UpgradeVehicleUnit(1, 1);
            Assert.Equal(2, upgrade.GetVehicleUnitInfoByPos(1, 1).UnitLv);
            // The upgrade reaches level 2 and empties the installed slots, so another upgrade
            // needs them filled again.
            Assert.Equal(0, upgrade.GetVehicleUnitMaterialInstallNum(1, 1, 1));
            Assert.False(upgrade.IsCanVehicleUnitUpgrade(1, 1));

            // Level 3 is part 1's max; the bonuses of every level reached add up (+10 at 2 and at 3).
            upgrade.UpgradeVehicleUnit(1, 1);
            // The second direct call finds part 1 already at its maximum, so it stays at level 3.
            upgrade.UpgradeVehicleUnit(1, 1);
            Assert.Equal(3, upgrade.GetVehicleUnitInfoByPos(1, 1).UnitLv);
            // 160 + 10 + 10 = 180. A maxed part drops out of the upgradable list.
            Assert.Equal(180, upgrade.GetVehicleFinalPerformanceDisplay(1).MaxSpeed);
            news.NewVehicleUpgrade(1);
            Assert.DoesNotContain(news.CanVehicleUnitUPList, i => 1 == i.UnitPos);
        }

        [Fact]
        public void DatabaseCachesTablesAndWritesRememberedChangesOnSave()
        {
            string folder = Play.Start();
            DBSystemManager db = Game_Common.DBSystemManager;
            // Both calls return the same cached list instance.
            Assert.Same(db.GetTableList<Table_MaterialHave>(), db.GetTableList<Table_MaterialHave>());
            Materials.AddMaterialHave(3, 1);
            // The two adds merge into one row holding 2.
            Materials.AddMaterialHave(3, 1);
            Player.AddCoin(1);
            // SaveManager records the player row change, and SaveCacheAndUpdate writes it with the
            // material row.
            Player.SaveManager();
            db.SaveCacheAndUpdate();
            // Nothing is left to write: the row inserted again would break its key.
            db.SaveCacheAndUpdate();
            SQLiteConnection file = new SQLiteConnection(Path.Combine(folder, "Game.db"));
            Assert.Equal(2, file.Table<Table_MaterialHave>().Single().HaveNum);
            Assert.Equal(1001, file.Table<Table_PlayerData>()[0].Coin);
            // The connection is closed before Init reopens the file.
            file.Close();

            // Opened again the file is kept; overwritten, it is seeded anew.
            db.Init(false);
            Assert.Equal(2, db.GetTableList<Table_MaterialHave>().Single().HaveNum);
            db.Init(true);
            Assert.Empty(db.GetTableList<Table_MaterialHave>());
        }
    }
}
