/*
 * Two xUnit facts drive the game through Play. One checks the main menu after Play.Start and that
 * reloading PreAll keeps the same Game_Common instance with its coin change. The other clicks
 * Drive and then Free and checks the player car in City_B. Each fact ends by asserting that
 * Engine.Errors is 0.
 */
using System.Linq;
using BrinoTia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void StartLoadsConfigSeedsSaveAndShowsMainMenu()
        {
            Play.Start();

            Assert.Equal("MainScene", Engine.ActiveScene);
            Assert.Equal(3, Game_Common.DataManager.PZB_VehicleData_Array.Length);
            Assert.Equal(2, Game_Common.DataManager.PZB_IAP_Coin_Array.Length);
            Assert.Equal(1000, Game_Common.PlayerDataSystemManager.GetCoin());
            Assert.True(Game_Common.VehicleSystemManager.IsVehicleUnlockInDB(1));
            // The services survive the scene load.
            Assert.Contains(Engine.Roots, r => r.name == "Game_Common");
            Assert.Equal("1000", Play.Text("UI Root/PlayerBar/UILabel_Coin"));
            Assert.Equal("0.0 KM", Play.Text("UI Root/PlayerBar/UILabel_KM"));
            Assert.Equal("CarView1(Clone)", Play.Find("UI Root/ViewScene/VehiclePos/#0").name);
            Assert.Equal("355", Play.Text("UI Root/ViewScene/VehicleInfo/UILabel_TotalPI"));
            // Debug.LogError and Debug.LogException both increment Engine.Errors, so any logged
            // error or exception fails this assertion.
            Assert.Equal(0, Engine.Errors);

            // PreAll loaded again: the kept services stay the only ones, their unsaved changes too.
            Game_Common kept = Game_Common.instance;
            Game_Common.PlayerDataSystemManager.AddCoin(5);
            Play.Run("scene PreAll");
            Assert.Same(kept, Game_Common.instance);
            Assert.Single(Engine.Roots, r => r.name == "Game_Common");
            Assert.Equal(1005, Game_Common.PlayerDataSystemManager.GetCoin());
        }

        [Fact]
        public void FreeDriveGoesThroughLoadingIntoCityWithCarAtSpawn()
        {
            Play.Start();
            Play.Run("click UI Root/PlayMenu/UIBtn_Drive", "click UI Root/PlayMode/UIBtn_Free");

            Assert.Equal("City_B", Engine.ActiveScene);
            Assert.Null(Game_Common.GameLevelSystemManager.JumpLevel);
            RCCCarControllerV2 car = BaseGameplayManager.instance.PlayerVehicleController;
            Assert.NotNull(car);
            Assert.Equal("Car1(Clone)", car.name);
            Assert.True(car.engineRunning && car.canControl);
            // Only the z coordinate is compared, so the car's x and y may differ from the spawn
            // point and the test still passes.
            Assert.Equal(BaseGameplayManager.instance.VehicleSpawnPos.position.z, car.transform.position.z);
            Assert.Equal(0, Engine.Errors);
        }
    }
}
