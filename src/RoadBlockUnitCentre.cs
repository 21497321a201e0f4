/*
 * Runs the road block challenge. Starting shows the walls and every obstacle under
 * AllObstacleParent and links each obstacle to this centre. Hitting an obstacle fails the run, and
 * a continue hides the obstacle last hit. Completing hides the course, reopens the offering
 * trigger, pays coins and materials and saves the best time for MCID; stopping hides the walls and
 * obstacles.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BrinoTia
{
	public class RoadBlockUnitCentre : DriveFollowPathUnitCentre 
	{
		public GameObject AllWall;
        
        public Transform AllObstacleParent;
        
        /// <summary>
        /// Refilled on each start, inactive children included.
        /// </summary>
        RoadBlockObstacle[] AllObstacleArray;
        
        /// <summary>
        /// The obstacle the player last hit, set by RoadBlockObstacle just before it fails the
        /// challenge.
        /// </summary>
        private RoadBlockObstacle ColliderObstacle;
        
        public override void OpenChallengeAsk(MiniChallengeTrigger theTrigger)
        {
            // Unlike the other centres, this one does not refresh MCID from progress, so the title
            // and best time use whatever MCID already holds.
            if(null != UIGO_GameplayUI_Manager.instance)
            {
                List<Table_MC_RoadBlock> theMCList = Game_Common.DBSystemManager.GetTableList<Table_MC_RoadBlock>();
                Table_MC_RoadBlock theMC = theMCList.Find(delegate(Table_MC_RoadBlock data) {return data.ID == MCID; } );
                
                MCTrigger = theTrigger;
                UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.MCCentre = this;
                UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.SetTitle(Game_Common.UnlockConditionSystemManager.GetUnlockConditionDescName(MCType) + " " + MCID);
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
			// No config is read here: the limit is fixed at -1, and AwardCoin is not set by this
			// class.
			ChallengeLimitTime = -1f;
			
			base.StartChallenge();
			
            // Obstacles are collected after base.StartChallenge and each is given this centre,
            // because their triggers do nothing while it is null; one hidden by a continue shows again.
            AllObstacleArray = AllObstacleParent.GetComponentsInChildren<RoadBlockObstacle>(true);
            for(int i = 0; i < AllObstacleArray.Length; ++i)
            {
                AllObstacleArray[i].gameObject.SetActive(true);
                AllObstacleArray[i].MC_Centre = this;
            }
            AllWall.gameObject.SetActive(true);
            AllObstacleParent.gameObject.SetActive(true);
            
		}
		
		public override void StopChallenge()
		{
			AllWall.gameObject.SetActive(false);
            AllObstacleParent.gameObject.SetActive(false);
			
			base.StopChallenge();
		}
		
        protected override void CompleteChallenge()
        {
            
            List<Table_MC_RoadBlock> theMCList = Game_Common.DBSystemManager.GetTableList<Table_MC_RoadBlock>();
            Table_MC_RoadBlock theMC = theMCList.Find(delegate(Table_MC_RoadBlock data) {return data.ID == MCID; } );
            
            
            // The course is hidden and the trigger reactivated before the awards and the record
            // are written.
            AllWall.gameObject.SetActive(false);
            AllObstacleParent.gameObject.SetActive(false);
            if(null != MCTrigger)
            {
                MCTrigger.gameObject.SetActive(true);
            }
            
            Dictionary<int, int> theMaterialAward = Game_Common.GameLevelSystemManager.GetLevelMaterialAwardDict(MCType.ToString(), MCID);
            
            Game_Common.PlayerDataSystemManager.AddCoin(AwardCoin);
            Game_Common.GameMaterialSystemManager.AddMaterialHaveFromDict(theMaterialAward);
            
            UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.ChallengeAward(AwardCoin, theMaterialAward);
            
            CompleteDateTime = DateTime.Now;
            // The first completion inserts a row; later ones keep the smaller time, so a best of
            // 42000 ms and a 45000 ms run keep 42000.
            if(null == theMC) 
            {
                theMC = new Table_MC_RoadBlock();
                theMC.ID = MCID;
                theMC.CompleteTimes = 1;
                theMC.BestValue = (CompleteDateTime - StartDateTime).TotalMilliseconds;
                
                theMCList.Add(theMC);
                
                Game_Common.DBSystemManager.CacheInsert<Table_MC_RoadBlock>(theMC);
            }
            else 
            {
                double theNewRecord = (CompleteDateTime - StartDateTime).TotalMilliseconds;
                ++theMC.CompleteTimes;
                theMC.BestValue = theMC.BestValue>theNewRecord?theNewRecord:theMC.BestValue;
                
                Game_Common.DBSystemManager.CacheUpdate<Table_MC_RoadBlock>(theMC);
            }
            
            BaseGameplayManager.instance.ClearMiniChallenge(true);
            
            QY_UnityAnalytics.MiniChallengeComplete(MCType);
        }
        
        public override void ContinueChallenge()
        {
            // Hiding the obstacle that was hit stops its trigger from failing the challenge again
            // after the continue.
            if(null != ColliderObstacle)
            {
                ColliderObstacle.gameObject.SetActive(false);
            }
            
            base.ContinueChallenge();
        }
        
        public void SetColliderObstacle(RoadBlockObstacle theObstacle)
        {
            ColliderObstacle = theObstacle;
        }
	}
}
