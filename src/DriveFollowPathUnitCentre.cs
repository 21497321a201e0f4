/*
 * Drives a timed follow-the-path challenge over an ordered list of DriveFollowPathUnit
 * checkpoints. StartChallenge makes unit 0 active and unit 1 prepared, and each VehicleEnter from
 * the current unit advances the pair by one. When the list is used up, CompleteChallenge pays the
 * award and saves the completion count and best time to the Table_MC_ScenePath row for MCID. When
 * ChallengeLimitTime is positive, a countdown coroutine drives the HUD timer and calls
 * ChallengeFail when it runs out, and ContinueChallenge restarts it with ContinueAddTime.
 * CountDownCoroutine holds the one running countdown so StopCountDown can end it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
	/// <summary>
	/// Centre of the DriveFollowPath units
	/// For Mini Challenge
	/// </summary>
    public class DriveFollowPathUnitCentre : BaseMiniChallengeCentre
    {		
		public List<DriveFollowPathUnit> DFPUnitList;
		public float ChallengeLimitTime;
		protected int CurrentUnitIndex;
		protected System.DateTime StartDateTime; 
		protected System.DateTime CompleteDateTime; 
		protected System.Collections.IEnumerator CountDownCoroutine;
		/// <summary>
		/// Seconds given by a continue; the countdown restarts from this value, not from the time
		/// that was left.
		/// </summary>
		protected float ContinueAddTime = 5F;

		public override void OpenChallengeAsk(MiniChallengeTrigger theTrigger)
        {
            if (null != UIGO_GameplayUI_Manager.instance)
            {
				List<Table_MC_ScenePath> theList = Game_Common.DBSystemManager.GetTableList<Table_MC_ScenePath>();
				// Finds this challenge's saved row by MCID; with no row yet, the best time shows
				// as "--".
				Table_MC_ScenePath theDBData = theList.Find(data => data.ID == MCID);
                MCTrigger = theTrigger;
				UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.MCCentre = this;
				UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.SetTitle(Game_Common.UnlockConditionSystemManager.GetUnlockConditionDescName(MCType) + " " + MCID );
				if(null == theDBData)
				{
					UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.SetBest("--");
				}else
				{
					// BestValue is in milliseconds and the parts are not zero-padded, so a span of
					// 1 min 5 s 7 ms shows as "1 : 5 : 7".
					System.TimeSpan theTimeSpan = QY_Utility.MillisecondsToTimeSpan(theDBData.BestValue);
					UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.SetBest("" + theTimeSpan.Minutes + " : " + theTimeSpan.Seconds + " : " + theTimeSpan.Milliseconds);
				}
				UIGO_GameplayUI_Manager.instance.OpenPanelGO(UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.gameObject);
            }
        }

        public override void StartChallenge()
        {
			// Base setup runs first. Then unit 0 becomes the target and unit 1 is shown ahead as
			// prepared; with a one-unit list, PrepareUnit ignores index 1.
			base.StartChallenge();
			CurrentUnitIndex = 0;
            ActiveUnit(CurrentUnitIndex);
            PrepareUnit(CurrentUnitIndex+1);
			// Wall-clock start time, so the recorded duration includes any time spent on the
			// continue panel or with the game paused.
			StartDateTime = System.DateTime.Now; 
			if(0 < ChallengeLimitTime)
			{
				// Stops any countdown left from an earlier run so only one coroutine counts down.
				// The HUD timer it hides is shown again by the new coroutine's first step, which
				// runs inside StartCoroutine.
				StopCountDown();
				CountDownCoroutine = LimitTimeCountDown(ChallengeLimitTime);
				StartCoroutine(CountDownCoroutine);
			}
        }

		public override void StopChallenge()
		{
			// Hides every unit, the prepared one included, so none is left visible after a failed
			// run.
			for (int i = 0; i < DFPUnitList.Count; i++) 
			{
				DFPUnitList[i].gameObject.SetActive(false);
			}
			StopCountDown();
			base.StopChallenge();
		}

		public override void ContinueChallenge()
		{
			base.ContinueChallenge();
			if(0 < ChallengeLimitTime)
			{
				StopCountDown();
				CountDownCoroutine = LimitTimeCountDown(ContinueAddTime);
				StartCoroutine(CountDownCoroutine);
			}
		}

        protected override void CompleteChallenge()
        {
			List<Table_MC_ScenePath> theList = Game_Common.DBSystemManager.GetTableList<Table_MC_ScenePath>();
			Table_MC_ScenePath theDBData = theList.Find(data => data.ID == MCID);
			Dictionary<int,int> AwardMaterialDict = Game_Common.GameLevelSystemManager.GetLevelMaterialAwardDict(MCType.ToString(), MCID);
			Game_Common.PlayerDataSystemManager.AddCoin(AwardCoin);
			Game_Common.GameMaterialSystemManager.AddMaterialHaveFromDict(AwardMaterialDict);
			UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.ChallengeAward(AwardCoin, AwardMaterialDict);
			CompleteDateTime = System.DateTime.Now; 
			// The first completion creates the row with CompleteTimes 1 and the elapsed time as
			// best. Later completions count up and keep the smaller time; e.g. a stored 90000 ms
			// and an 85000 ms run leave 85000. A new row is also added to the list returned by
			// GetTableList.
			if(null == theDBData)
			{
				theDBData = new Table_MC_ScenePath();
                theDBData.ID = MCID;
                theDBData.CompleteTimes = 1;
				theDBData.BestValue = (CompleteDateTime-StartDateTime).TotalMilliseconds;
                theList.Add(theDBData);
				Game_Common.DBSystemManager.CacheInsert<Table_MC_ScenePath>(theDBData);
			}else
			{
				double CompleteValue = (CompleteDateTime-StartDateTime).TotalMilliseconds;
                theDBData.CompleteTimes++;
				theDBData.BestValue = (theDBData.BestValue>CompleteValue)?CompleteValue:theDBData.BestValue;
				Game_Common.DBSystemManager.CacheUpdate<Table_MC_ScenePath>(theDBData);
			}
			// The countdown is stopped before the base call so it cannot fire ChallengeFail after
			// the challenge has ended.
			StopCountDown();
			base.CompleteChallenge();
        }
		
		public virtual void NextUnit()
		{
			// With 3 units, entering unit 2 makes the index 3, equal to Count, so the challenge
			// completes instead of activating a unit.
			UnActiveUnit(CurrentUnitIndex);
			CurrentUnitIndex ++;
            if(CurrentUnitIndex < DFPUnitList.Count)
			{
				ActiveUnit(CurrentUnitIndex);
				PrepareUnit(CurrentUnitIndex+1);
			}else
			{
					// Complete Challenge
					CompleteChallenge();
			}
		}

        protected virtual void ActiveUnit(int theIndex)
        {
            if(theIndex < DFPUnitList.Count && 0 <= theIndex)
            {
                DFPUnitList[theIndex].gameObject.SetActive(true);
                // Only the active unit receives the centre here, so a prepared unit entered early
                // either has no centre or is rejected by VehicleEnter's index check.
                DFPUnitList[theIndex].SetCentre(this);
                DFPUnitList[theIndex].SetState(DriveFollowPathUnit.EDFPState.Active);
            }
        }
        
        protected virtual void PrepareUnit(int theIndex)
        {
            if(theIndex < DFPUnitList.Count && 0 <= theIndex)
            {
                DFPUnitList[theIndex].gameObject.SetActive(true);
                DFPUnitList[theIndex].SetState(DriveFollowPathUnit.EDFPState.Prepare);
            }
        }

        protected virtual void UnActiveUnit(int theIndex)
        {
            if(theIndex < DFPUnitList.Count && 0 <= theIndex)
            {
                DFPUnitList[theIndex].SetState(DriveFollowPathUnit.EDFPState.UnActive);
				DFPUnitList[theIndex].gameObject.SetActive(false);
            }
        }

		public virtual void VehicleEnter(DriveFollowPathUnit theDFP)
		{
            // Entries into any unit other than the current target are ignored, so checkpoints must
            // be taken in list order.
            if(DFPUnitList[CurrentUnitIndex] == theDFP)
            {
                NextUnit();
            }
		}

		protected virtual void StopCountDown()
		{
			if(null != CountDownCoroutine)
			{
				StopCoroutine(CountDownCoroutine);
			}
			CountDownCoroutine = null;
			UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.HUDInfo(false,"TIME",string.Empty);
		}

		protected virtual IEnumerator LimitTimeCountDown(float theLimitTime)
        {
			float LeftTime = theLimitTime;
			UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.HUDInfo(true,"TIME",LeftTime.ToString("#.0"));
            // Ticks every 0.1 s of scaled time until LeftTime drops below zero, so a 5-second
            // limit runs about 50 ticks. The "#.0" format shows 5 as "5.0" and 0.5 as ".5".
            while (LeftTime >= 0)
            {
				UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.HUDInfo(true,"TIME",LeftTime.ToString("#.0"));
                yield return new WaitForSeconds(0.1F);
                LeftTime -= 0.1F;
            }
			UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.HUDInfo(false,"TIME",LeftTime.ToString("#.0"));
			// Time ran out: the fail path decides between the continue panel and stopping.
			ChallengeFail();
        }
	}
}
