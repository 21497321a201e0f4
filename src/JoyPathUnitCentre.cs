/*
 * Runs the joy-path challenge. StartChallenge turns on JoySceneGO and FailTriggerGO, then steps
 * the player through JPUnitList with unit N active and N+1 prepared, advancing on each
 * VehicleEnter from the current unit. Reaching the end pays AwardCoin with an empty material set
 * and records no best time. Running out of the optional countdown, or any other ChallengeFail
 * call, ends the run at once: StopChallenge hides the scene, trigger and units, and the gameplay
 * manager resets the player position before the interstitial is scheduled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
	/// <summary>
	/// Centre of the JoyPath units
	/// For Mini Challenge
	/// </summary>
    public class JoyPathUnitCentre : BaseMiniChallengeCentre
    {
    	public GameObject JoySceneGO;
        public GameObject FailTriggerGO;
		public List<JoyPathUnit> JPUnitList;
		public float ChallengeLimitTime;
		protected int CurrentUnitIndex;
		protected System.DateTime StartDateTime; 
		protected System.DateTime CompleteDateTime; 
		protected System.Collections.IEnumerator CountDownCoroutine;
		protected float ContinueAddTime = 5F;

		public override void OpenChallengeAsk(MiniChallengeTrigger theTrigger)
        {
            // Replaces the base version: the title is the challenge type's description name, a
            // space and MCID (MCID 3 gives the name followed by " 3"), with no best-time line.
            if (null != UIGO_GameplayUI_Manager.instance)
            {
                MCTrigger = theTrigger;
				UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.MCCentre = this;
				UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.SetTitle(Game_Common.UnlockConditionSystemManager.GetUnlockConditionDescName(MCType) + " " + MCID);
				UIGO_GameplayUI_Manager.instance.OpenPanelGO(UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.gameObject);
            }
        }

		public override void StartChallenge()
        {
			base.StartChallenge();
			CurrentUnitIndex = 0;
			JoySceneGO.SetActive(true);
			// The fail trigger is enabled with the scene; StopChallenge hides both.
			FailTriggerGO.SetActive(true);
            ActiveUnit(CurrentUnitIndex);
            PrepareUnit(CurrentUnitIndex+1);
			StartDateTime = System.DateTime.Now; 
			if(0 < ChallengeLimitTime)
			{
				// Clears any running countdown before starting a new one; the HUD timer comes back
				// on the new coroutine's first step.
				StopCountDown();
				CountDownCoroutine = LimitTimeCountDown(ChallengeLimitTime);
				StartCoroutine(CountDownCoroutine);
			}
        }

		public override void StopChallenge()
		{
			for (int i = 0; i < JPUnitList.Count; i++) 
			{
				JPUnitList[i].gameObject.SetActive(false);
			}
			JoySceneGO.SetActive(false);
			FailTriggerGO.SetActive(false);
			StopCountDown();
			base.StopChallenge();
		}

		public override void ContinueChallenge()
		{
			base.ContinueChallenge();
			if(0 < ChallengeLimitTime)
			{
				StopCountDown();
				// A continue restarts the timer at ContinueAddTime, 5 seconds, rather than at the
				// time left.
				CountDownCoroutine = LimitTimeCountDown(ContinueAddTime);
				StartCoroutine(CountDownCoroutine);
			}
		}

		public override void ChallengeFail()
		{
			// Skips the base continue offer: a fail here always stops the challenge, then resets
			// the player position and schedules the interstitial.
			StopChallenge();
            BaseGameplayManager.instance.ResetPlayerPos();
			ShowAdsAfterChallengeFail();
		}
		
        protected override void CompleteChallenge()
        {
			// An empty dictionary is passed so the award display shows coins only.
			Dictionary<int,int> AwardMaterialDict = new Dictionary<int,int>();
			Game_Common.PlayerDataSystemManager.AddCoin(AwardCoin);
			UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.ChallengeAward(AwardCoin, AwardMaterialDict);
			CompleteDateTime = System.DateTime.Now; 
			// Stopping the countdown first keeps it from calling ChallengeFail after completion.
			StopCountDown();
			base.CompleteChallenge();
        }
		
		public virtual void NextUnit()
		{
			// Past the last unit the index equals Count and the challenge completes; e.g. with 2
			// units, the second entry completes it.
			UnActiveUnit(CurrentUnitIndex);
			CurrentUnitIndex ++;
            if(CurrentUnitIndex < JPUnitList.Count)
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
            if(theIndex < JPUnitList.Count && 0 <= theIndex)
            {
                JPUnitList[theIndex].gameObject.SetActive(true);
                // Only the active unit gets the centre, so entering the prepared one early does
                // not advance the run.
                JPUnitList[theIndex].SetCentre(this);
                JPUnitList[theIndex].SetState(JoyPathUnit.EJPState.Active);
            }
        }
        
        protected virtual void PrepareUnit(int theIndex)
        {
            if(theIndex < JPUnitList.Count && 0 <= theIndex)
            {
                JPUnitList[theIndex].gameObject.SetActive(true);
                JPUnitList[theIndex].SetState(JoyPathUnit.EJPState.Prepare);
            }
        }

        protected virtual void UnActiveUnit(int theIndex)
        {
            if(theIndex < JPUnitList.Count && 0 <= theIndex)
            {
                JPUnitList[theIndex].SetState(JoyPathUnit.EJPState.UnActive);
				JPUnitList[theIndex].gameObject.SetActive(false);
            }
        }

		public virtual void VehicleEnter(JoyPathUnit theJP)
		{
            // Only the current target unit advances the run, which enforces list order.
            if(JPUnitList[CurrentUnitIndex] == theJP)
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
            // Counts down in 0.1 s steps of scaled time until LeftTime falls below zero, then
            // hides the timer and fails the run.
            while (LeftTime >= 0)
            {
				UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.HUDInfo(true,"TIME",LeftTime.ToString("#.0"));
                yield return new WaitForSeconds(0.1F);
                LeftTime -= 0.1F;
            }
			UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.HUDInfo(false,"TIME",LeftTime.ToString("#.0"));
			ChallengeFail();
        }
	}
}
