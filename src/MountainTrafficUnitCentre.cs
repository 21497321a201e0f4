/*
 * Runs the mountain traffic challenge on top of DriveFollowPathUnitCentre. The ask panel shows the
 * next level and its best time, and StartChallenge loads that level's config and arms the spawn
 * units. A countdown coroutine then both drains the time and spawns AI traffic along
 * RoadCurvySpline. Each NextUnit call adds NextPlusTime and each overtake adds 0.2 s; passing the
 * last path unit completes the run, and running out of time fails it. CurrentAISpawnUnitIndex is
 * shared by PlayerExit and the spawner, so traffic appears at whichever unit that index points to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BrinoTia
{
	public class MountainTrafficUnitCentre : DriveFollowPathUnitCentre 
	{
		public List<MountainTrafficAISpawnUnit> MTSUList;
		
		/// <summary>
		/// Spawn unit where new traffic is placed; it starts at 1 and moves up by one each time the
		/// player leaves an Active unit.
		/// </summary>
		protected int CurrentAISpawnUnitIndex;
		
		/// <summary>
		/// Seconds left in the countdown; NextUnit and VehicleOvertake add to it, while the
		/// coroutine subtracts 0.1 each tick.
		/// </summary>
		protected float MCLeftTime;
		
		protected float NextPlusTime;
		
		public FluffyUnderware.Curvy.CurvySpline RoadCurvySpline;
		
		public GameObject TestAIGO;
		
		/// <summary>
		/// Body prefabs; a random one is parented under each freshly instantiated TestAIGO copy.
		/// </summary>
		public List<GameObject> LowCarPrefabList;
		
		/// <summary>
		/// Pool of traffic vehicles: an inactive entry is reused before a new one is instantiated,
		/// and each new copy is appended.
		/// </summary>
		public List<GameObject> AIVehicleGOList;
		
		private float AIVehicleSpeed = -40f;
		
		/// <summary>
		/// Seconds between spawn attempts in the countdown loop.
		/// </summary>
		private float AIVehicleSpawnTime = 2f;
        
        public override void OpenChallengeAsk(MiniChallengeTrigger theTrigger)
        {
            // The level offered is the next one in linear progress, so the title and best time
            // both refer to that level.
            MCID = Game_Common.GameLevelSystemManager.GetLinearMCProgress<Table_MC_MountainTraffic>();
            
            if(null != UIGO_GameplayUI_Manager.instance)
            {
                List<Table_MC_MountainTraffic> theMCList = Game_Common.DBSystemManager.GetTableList<Table_MC_MountainTraffic>();
                Table_MC_MountainTraffic theMC = theMCList.Find(delegate(Table_MC_MountainTraffic data) {return data.ID == MCID; } );
                
                MCTrigger = theTrigger;
                UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.MCCentre = this;
                UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.SetTitle(Game_Common.UnlockConditionSystemManager.GetUnlockConditionDescName(MCType) + " " + MCID);
                // A row exists only after a level is completed, so with no row the best time shows
                // as two dashes.
                if(null == theMC)
                {
                    UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.SetBest("--");
                }
                else
                {
                    TimeSpan theTimeSpan = QY_Utility.MillisecondsToTimeSpan(theMC.BestValue);
                    // Fields are not padded: a best of 1 min 5.007 s shows as "1 : 5 : 7".
                    UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.SetBest(string.Empty + theTimeSpan.Minutes+ " : " + theTimeSpan.Seconds + " : " + theTimeSpan.Milliseconds);
                }
                UIGO_GameplayUI_Manager.instance.OpenPanelGO(UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.gameObject);
            }
        }
		
		public override void StartChallenge()
		{
			// Config is read first so that the limit time, award and path unit positions match
			// MCID before the base starts the run.
			GetConfig(MCID);
			
			base.StartChallenge();
			
			// Every spawn unit is shown, linked to this centre, set Active and numbered by its
			// list position, which later places spawned traffic.
			for(int i = 0; MTSUList.Count > i; ++i)
			{
				MTSUList[i].gameObject.SetActive(true);
				MTSUList[i].SetCentre(this);
				MTSUList[i].SetState(MountainTrafficAISpawnUnit.EMTSUState.Active);
				MTSUList[i].SUIndex = i;
			}
			// Unit 0 is UnActive from the start, so it already removes traffic; spawning begins at
			// unit 1, with one vehicle placed at once.
			MTSUList[0].SetState(MountainTrafficAISpawnUnit.EMTSUState.UnActive);
			CurrentAISpawnUnitIndex = 1;
			RandomSpawnAIVehicle();
		}
		
		public override void StopChallenge()
		{
			UnActiveAllSpawnUnit();
			UnActiveAllAIVehicle();
			
			base.StopChallenge();
		}
		
		protected override void 	CompleteChallenge()
		{
			List<Table_MC_MountainTraffic> theMCList = Game_Common.DBSystemManager.GetTableList<Table_MC_MountainTraffic>();
            Table_MC_MountainTraffic theMC = theMCList.Find(delegate(Table_MC_MountainTraffic data) {return data.ID == MCID; } );
            
            Dictionary<int, int> theMaterialAward = Game_Common.GameLevelSystemManager.GetLevelMaterialAwardDict(MCType.ToString(), MCID);
            
            Game_Common.PlayerDataSystemManager.AddCoin(AwardCoin);
            Game_Common.GameMaterialSystemManager.AddMaterialHaveFromDict(theMaterialAward);
            
            UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.ChallengeAward(AwardCoin, theMaterialAward);
            
            CompleteDateTime = DateTime.Now;
            // The first completion inserts a row; later ones count up and keep the shorter elapsed
            // time. For example, a best of 65000 ms and a new 61200 ms run store 61200.
            if(null == theMC) 
            {
                theMC = new Table_MC_MountainTraffic();
                theMC.ID = MCID;
                theMC.CompleteTimes = 1;
                theMC.BestValue = (CompleteDateTime - StartDateTime).TotalMilliseconds;
                
                theMCList.Add(theMC);
                
                Game_Common.DBSystemManager.CacheInsert<Table_MC_MountainTraffic>(theMC);
            }
            else 
            {
                double theNewRecord = (CompleteDateTime - StartDateTime).TotalMilliseconds;
                ++theMC.CompleteTimes;
                theMC.BestValue = theMC.BestValue>theNewRecord?theNewRecord:theMC.BestValue;
                
                Game_Common.DBSystemManager.CacheUpdate<Table_MC_MountainTraffic>(theMC);
            }
            
            // Tear-down stops the countdown, hides the spawn units and traffic, and shows the
            // trigger that offered the challenge again.
            StopCountDown();
            UnActiveAllSpawnUnit();
            UnActiveAllAIVehicle();
            if(null != MCTrigger)
            {
                MCTrigger.gameObject.SetActive(true);
            }
            
            BaseGameplayManager.instance.ClearMiniChallenge(true);
            
            QY_UnityAnalytics.MiniChallengeComplete(MCType);
		}
		
		private void UnActiveAllSpawnUnit()
		{
			for(int i = 0; MTSUList.Count > i; ++i)
			{
				MTSUList[i].gameObject.SetActive(false);
			}
		}
		
		protected virtual void GetConfig(int theID)
		{
			DataManager.PZB_MC_MountainTraffic theConfigData = Game_Common.GameLevelSystemManager.GetPZB_MC_MountainTraffic(theID);
			ChallengeLimitTime = theConfigData.InitTime;
			NextPlusTime = theConfigData.NextPlusTime;
			AwardCoin = theConfigData.Coin;
			ContinueAddTime = 7f;
			for(int i = 0; i < DFPUnitList.Count; ++i)
			{
				FluffyUnderware.Curvy.Controllers.SplineController theSplineController = DFPUnitList[i].GetComponent<FluffyUnderware.Curvy.Controllers.SplineController>();
				theSplineController.Spline = RoadCurvySpline;
				// Path units are spaced Dis apart along the road spline: with Dis 150, the first
				// three sit at 150, 300 and 450.
				theSplineController.InitialPosition = (float)theConfigData.Dis * (i+1);
				theSplineController.Prepare();
			}
		}
        
        public override void NextUnit()
        {
            UnActiveUnit(CurrentUnitIndex);
            ++CurrentUnitIndex;
            // While path units remain, the next one is activated, the one after it is prepared and
            // time is added; passing the last one completes the challenge.
            if(CurrentUnitIndex < DFPUnitList.Count)
            {
			    ActiveUnit(CurrentUnitIndex);
			    PrepareUnit(CurrentUnitIndex + 1);
			    MCLeftTime += NextPlusTime;
			    UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.ShowInstantMessage("+ " + NextPlusTime + " S");
            }
            else
            {
#region ChallengeAward
                CompleteChallenge();
#endregion
            }
        }
		
		public void AIEnter(GameObject theGO)
		{
			// A vehicle deactivated here counts as free to SpawnAIVehicle if it is in
			// AIVehicleGOList.
			theGO.SetActive(false);
		}
		
		public void PlayerExit()
		{
			// Turns the unit at the spawn index UnActive and moves the index on, so later traffic
			// spawns one unit further along.
			MTSUList[CurrentAISpawnUnitIndex].SetState(MountainTrafficAISpawnUnit.EMTSUState.UnActive);
			++CurrentAISpawnUnitIndex;
		}
        
	    protected override IEnumerator LimitTimeCountDown(float theLimitTime)
	    {
	    	// Separate spawn timer, counted down in the same 0.1 s ticks as the challenge time.
	    	float aiSpawnTime = AIVehicleSpawnTime;
	    	
	        // LimitTimeCountDown
	        MCLeftTime = theLimitTime;
	        UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.HUDInfo(true, "TIME", MCLeftTime.ToString("#.0"));
	        // Ticks every 0.1 s until the time drops below zero, then hides the HUD and fails the
	        // run. The "#.0" format shows 0.5 as ".5".
	        while(MCLeftTime >= 0)
	        {
	            UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.HUDInfo(true, "TIME", MCLeftTime.ToString("#.0"));
	            
	            yield return new WaitForSeconds(0.1f);
	            MCLeftTime -= 0.1f;
	            
	           	// Roughly every AIVehicleSpawnTime seconds a vehicle is spawned, unless 30 or more
	           	// are already active; the timer resets in either case.
	           	if(aiSpawnTime <= 0f)
	           	{
	           		if(!IsAIVehicleFull())
	           		{
						RandomSpawnAIVehicle();
	           		}
           			
	           		aiSpawnTime = AIVehicleSpawnTime;
	           	}
           		else
           		{
	           		aiSpawnTime -= 0.1f;
           		}
	        }
	        
	        UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.HUDInfo(false, "TIME", MCLeftTime.ToString("#.0"));
	        // Fail
	        ChallengeFail();
	    }
		
		public void VehicleOvertake()
		{
			MCLeftTime += 0.2f;
			UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.ShowInstantMessage("+ 0.2 S");
		}
		
		private bool IsAIVehicleFull()
		{
			int activeNum = 0;
			for(int i = 0; i < AIVehicleGOList.Count; ++i)
			{
				if(AIVehicleGOList[i].activeInHierarchy)
				{
					activeNum += 1;
				}
			}
			// Caps live traffic at 30 active vehicles.
			return (30 <= activeNum);
		}
		
		private void RandomSpawnAIVehicle()
		{
			// Once the index has passed the last spawn unit, no vehicle is spawned.
			if(0 <= CurrentAISpawnUnitIndex && CurrentAISpawnUnitIndex < MTSUList.Count)
			{
				SpawnAIVehicle(CurrentAISpawnUnitIndex);
			}
		}
		
		private void SpawnAIVehicle(int theSpawnUnitIndex)
		{
			int suIndex = MTSUList[theSpawnUnitIndex].SUIndex;
			for(int i = 0; i < AIVehicleGOList.Count; ++i)
			{
				if(!AIVehicleGOList[i].activeInHierarchy)
				{
					FluffyUnderware.Curvy.Controllers.SplineController theController = AIVehicleGOList[i].GetComponent<FluffyUnderware.Curvy.Controllers.SplineController>();
					theController.Spline = RoadCurvySpline;
					// The position grows with the spawn unit's index, offset by 0.1: with 5 units,
					// unit 2 gives 1/4 * 2 + 0.1 = 0.6.
					theController.InitialPosition = 1f / (MTSUList.Count - 1) * suIndex + 0.1f;
					theController.Speed = AIVehicleSpeed;
					theController.Prepare();
				
					// Passing true finds the VehicleOvertake even though the pooled vehicle is
					// still inactive, and ReSet runs before the vehicle is shown again.
					AIVehicleGOList[i].GetComponentInChildren<VehicleOvertake>(true).ReSet();
					AIVehicleGOList[i].SetActive(true);
					return;
				}
			}
			
			
			// With no free vehicle in the pool, a new one is built from TestAIGO, with a random
			// body prefab shifted along local x by -8 to 8 and raised 2 on y.
			GameObject spawnGO = GameObject.Instantiate(TestAIGO);
			FluffyUnderware.Curvy.Controllers.SplineController theAIController = spawnGO.GetComponent<FluffyUnderware.Curvy.Controllers.SplineController>();
			theAIController.Spline = RoadCurvySpline;
			theAIController.InitialPosition = 1f / (MTSUList.Count - 1) * suIndex + 0.1f;
			theAIController.Speed = AIVehicleSpeed;
	
			GameObject lowCarGO = GameObject.Instantiate(LowCarPrefabList[UnityEngine.Random.Range(0, LowCarPrefabList.Count)]);
			lowCarGO.transform.parent = spawnGO.transform;
			lowCarGO.transform.localPosition = new Vector3(UnityEngine.Random.Range(-8f, 8f) , 2f, 0f);
			
			spawnGO.GetComponentInChildren<VehicleOvertake>().ReSet();
			spawnGO.SetActive(true);
			
			AIVehicleGOList.Add(spawnGO);
		}
		
		private void UnActiveAllAIVehicle()
		{
			for(int i = 0; i < AIVehicleGOList.Count; ++i)
			{
				AIVehicleGOList[i].gameObject.SetActive(false);
			}
		}
	}
}
