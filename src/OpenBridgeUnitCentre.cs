/*
 * Runs the drawbridge challenge: while the challenge runs, a coroutine rotates the bridge about x
 * at the configured speed. The time limit is derived to equal how long the bridge takes to reach
 * MaxOpenAngle, and reaching that angle fails the run. Failing or stopping halts the motion
 * through the coroutine kept in OpenBridgeCoroutine. Completing stores the best time and awards
 * coins and materials.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BrinoTia
{
	public class OpenBridgeUnitCentre : DriveFollowPathUnitCentre 
	{
		public GameObject OpenBridge;
		
		public Vector3 MaxOpenAngle;
		
		public Vector3 OpenSpeed;
		
		/// <summary>
		/// Handle of the running BridgeMoving coroutine; it is null when the bridge is not moving.
		/// </summary>
		protected IEnumerator OpenBridgeCoroutine;
        
        public override void OpenChallengeAsk(MiniChallengeTrigger theTrigger)
        {
            MCID = Game_Common.GameLevelSystemManager.GetLinearMCProgress<Table_MC_OpenBridge>();
            // The bridge returns to zero rotation whenever the offer opens, before the UI check,
            // so each attempt starts from the same pose.
            RecoverBridge();
            
            if(null != UIGO_GameplayUI_Manager.instance)
            {
                List<Table_MC_OpenBridge> theMCList = Game_Common.DBSystemManager.GetTableList<Table_MC_OpenBridge>();
                Table_MC_OpenBridge theMC = theMCList.Find(delegate(Table_MC_OpenBridge data) {return data.ID == MCID; } );
				
                
                MCTrigger = theTrigger;
                UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.MCCentre = this;
                UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.SetTitle(Game_Common.UnlockConditionSystemManager.GetUnlockConditionDescName(MCType) + " " + MCID);
                // The best time shows as "--" until a row exists for this level.
                if(null == theMC)
                {
                    UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.SetBest("--");
                }
                else
                {
                    TimeSpan theTimeSpan = QY_Utility.MillisecondsToTimeSpan(theMC.BestValue);
                    UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.SetBest(string.Empty + theTimeSpan.Minutes+ " : " + theTimeSpan.Seconds + " : " + theTimeSpan.Milliseconds);
                }
                UIGO_GameplayUI_Manager.instance.OpenPanelGO(UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.gameObject);
            }
        }
		
		public override void StartChallenge()
		{
			GetConfig(MCID);
			
			base.StartChallenge();
			
			OpenBridgeCoroutine = BridgeMoving();
			StartCoroutine(OpenBridgeCoroutine);
		}
        
        /// <summary>
        /// This override does not call base.ChallengeFail; failing just stops the challenge and the
        /// bridge.
        /// </summary>
        public override void ChallengeFail()
        {
            StopChallenge();
        }
		
		public override void StopChallenge()
		{
			StopBridge();
			
			base.StopChallenge();
		}
		
		protected override void 	CompleteChallenge()
		{
			List<Table_MC_OpenBridge> theMCList = Game_Common.DBSystemManager.GetTableList<Table_MC_OpenBridge>();
            Table_MC_OpenBridge theMC = theMCList.Find(delegate(Table_MC_OpenBridge data) {return data.ID == MCID; } );
            
            Dictionary<int, int> theMaterialAward = Game_Common.GameLevelSystemManager.GetLevelMaterialAwardDict(MCType.ToString(), MCID);
            
            Game_Common.PlayerDataSystemManager.AddCoin(AwardCoin);
            Game_Common.GameMaterialSystemManager.AddMaterialHaveFromDict(theMaterialAward);
            
            UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.ChallengeAward(AwardCoin, theMaterialAward);
            
            CompleteDateTime = DateTime.Now;
            // The first completion inserts a row with one completion; later ones count up and keep
            // the smaller elapsed milliseconds.
            if(null == theMC) 
            {
                theMC = new Table_MC_OpenBridge();
                theMC.ID = MCID;
                theMC.CompleteTimes = 1;
                theMC.BestValue = (CompleteDateTime - StartDateTime).TotalMilliseconds;
                
                theMCList.Add(theMC);
                
                Game_Common.DBSystemManager.CacheInsert<Table_MC_OpenBridge>(theMC);
            }
            else 
            {
                double theNewRecord = (CompleteDateTime - StartDateTime).TotalMilliseconds;
                ++theMC.CompleteTimes;
                theMC.BestValue = theMC.BestValue>theNewRecord?theNewRecord:theMC.BestValue;
                
                Game_Common.DBSystemManager.CacheUpdate<Table_MC_OpenBridge>(theMC);
            }
            
			StopCountDown();
			StopBridge();
            if(null != MCTrigger)
            {
                MCTrigger.gameObject.SetActive(true);
            }
            BaseGameplayManager.instance.ClearMiniChallenge(true);
            
            QY_UnityAnalytics.MiniChallengeComplete(MCType);
		}
		
		private void RecoverBridge()
		{
			// This sets the whole world rotation to identity, not only the x angle.
			OpenBridge.transform.rotation = Quaternion.Euler(Vector3.zero);
		}
		
		protected virtual void StopBridge()
		{
			// The null check lets StopBridge be called when no motion was started or after it has
			// already stopped; clearing the field marks the bridge as idle.
			if(null != OpenBridgeCoroutine)
			{
				StopCoroutine(OpenBridgeCoroutine);
			}
			OpenBridgeCoroutine = null;
		}
		
		protected virtual void GetConfig(int theID)
		{
			DataManager.PZB_MC_OpenBridge theConfigData = Game_Common.GameLevelSystemManager.GetPZB_MC_OpenBridge(theID);
			OpenSpeed = new Vector3((float)theConfigData.AngleSpeed, 0f, 0f);
			// The limit equals the opening time: MaxOpenAngle.x 60 with AngleSpeed 12 gives 5 s.
			ChallengeLimitTime = MaxOpenAngle.x / (float)theConfigData.AngleSpeed;
			AwardCoin = theConfigData.Coin;
		}
		
		protected virtual IEnumerator BridgeMoving()
		{
			// Each physics step adds OpenSpeed times fixedDeltaTime to the Euler angles; for
			// example, 12 degrees per second over a 0.02 s step adds 0.24 degrees. Reaching the
			// maximum angle fails the run.
			while(OpenBridge.transform.rotation.eulerAngles.x < MaxOpenAngle.x)
			{
				OpenBridge.transform.rotation = Quaternion.Euler(OpenBridge.transform.rotation.eulerAngles + OpenSpeed * Time.fixedDeltaTime);
				yield return new WaitForFixedUpdate(); 
			}
            ChallengeFail();
		}
	}
}
