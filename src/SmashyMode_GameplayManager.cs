/*
 * Sets up a gameplay mode by spawning the player's vehicle and HUD, then an AI-driven police
 * vehicle beside the same spawn point. Awake registers this object in the shared instance field,
 * and pressing T while running calls the setup again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class SmashyMode_GameplayManager : BaseGameplayManager
    {
        private void OnEnable()
        {

        }

        private void OnDisable()
        {

        }

        private void Awake()
        {
            instance = this;
        }

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.T))
            {
                Init();
            }
        }

        List<GameObject> PlayerWayPointList = null;

        protected override void Init()
        {
            // The player vehicle and HUD are set up only when IsNotInit is false. The waypoint
            // list and the police car are created on every call, so each repeated Init adds
            // another police vehicle.
            if (false == IsNotInit)
            {
                SpawnPlayerVehicle(VehicleSpawnPos.position);
                UIGO_GameplayUI_Manager.instance.InitGameplayUI();
            }

            PlayerWayPointList = new List<GameObject>();

            SpawnPoliceVehicle();
        }

        void SpawnPoliceVehicle()
        {
            int theCarID = 3;
            GameObject policeCar = Game_Common.VehicleSystemManager.GenerateVehicle(theCarID);

            // Offset 5 units back on both X and Z from the player spawn. For example, a spawn at
            // (10,0,10) puts the police car at (5,0,5).
            policeCar.transform.position = VehicleSpawnPos.position - new Vector3(5, 0, 5);

            PoliceVehicleAI tempAI = policeCar.AddComponent<PoliceVehicleAI>();
            tempAI.Init();

            // The controller is enabled before the engine call so the AI can drive as soon as the
            // engine runs.
            policeCar.GetComponent<RCCCarControllerV2>().canControl = true;
            policeCar.GetComponent<RCCCarControllerV2>().KillOrStartEngine();
        }

        void GeneratePlayerWayPoint()
        {
            GameObject tempGO = new GameObject();
            PlayerWayPointList.Add(tempGO);
            tempGO.transform.position = PlayerVehicleController.gameObject.transform.position;
        }

        public GameObject GetNextPlayerWPGO(GameObject theGO)
        {
            return PlayerVehicleController.gameObject;
        }
    }
}
