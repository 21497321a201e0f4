/*
 * Runs the shared flow of a mini challenge placed in the scene. A MiniChallengeTrigger calls
 * OpenChallengeAsk to show the ask panel, or DirectStartChallenge to begin at once. Both store the
 * trigger in MCTrigger so it can be hidden while the challenge runs and shown again when it ends.
 * StartChallenge moves the player vehicle to MCStartT and hands this centre to
 * BaseGameplayManager. The run then ends in CompleteChallenge or, through ChallengeFail, in a
 * continue offer or StopChallenge, and subclasses override these virtual steps while calling the
 * base versions for the shared trigger, UI, ad and analytics work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class BaseMiniChallengeCentre : MonoBehaviour
    {
		public UnlockConditionSystemManager.EUnlockCondition MCType;
		public int MCID;
		public int AwardCoin;
		public Transform MCStartT;
		/// <summary>
		/// Caps the continues allowed in one run; StartChallenge resets it to 1 and ContinueTimes
		/// to 0, so each new run allows one continue.
		/// </summary>
		protected int MaxContinueTimes;
		protected int ContinueTimes;
		protected MiniChallengeTrigger MCTrigger;

		public virtual void DirectStartChallenge(MiniChallengeTrigger theTrigger)
        {
            MCTrigger = theTrigger;
			StartChallenge();
        }

		public virtual void OpenChallengeAsk(MiniChallengeTrigger theTrigger)
		{
			// When no gameplay UI exists, no panel is shown and the trigger is not stored, but the
			// analytics event below is still sent.
			if (null != UIGO_GameplayUI_Manager.instance)
            {
				MCTrigger = theTrigger;
				// Registers this centre on the ask panel; CancelChallengeAsk clears it again.
				UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.MCCentre = this;
				UIGO_GameplayUI_Manager.instance.OpenPanelGO(UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.gameObject);
            }
			QY_UnityAnalytics.MiniChallengeAsk();
		}

        public virtual void CancelChallengeAsk()
        {
            if (null != UIGO_GameplayUI_Manager.instance)
            {
                UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.MCCentre = null;
                UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.gameObject.SetActive(false);
            }
        }

		public virtual void StartChallenge()
		{
			MaxContinueTimes = 1;
			ContinueTimes = 0;
			if(null != MCTrigger)
			{
				MCTrigger.gameObject.SetActive(false);
			}
			// Without a start transform the vehicle stays where it is when the challenge begins.
			if(null != MCStartT)
            {
                BaseGameplayManager.instance.PlayerVehicleController.gameObject.transform.position = MCStartT.position;
                BaseGameplayManager.instance.PlayerVehicleController.gameObject.transform.rotation = MCStartT.rotation;
            }
            BaseGameplayManager.instance.StartMiniChallenge(this);
            UIGO_GameplayUI_Manager.instance.UIGO_GP_MiniChallengeAsk_Manager.gameObject.SetActive(false);
			// The interstitial is requested when the run starts, ahead of the ShowInterstitial
			// call that ShowAdsAfterTime makes after a failure.
			QY_AdmobManager.instance.RequestInterstitial();
			QY_UnityAnalytics.MiniChallengeStart(MCType);
			Debug.Log(MCType.ToString());
		}

		public virtual void StopChallenge()
		{
			if(null != MCTrigger)
			{
				MCTrigger.gameObject.SetActive(true);
			}
			UIGO_GameplayUI_Manager.instance.UIGO_GP_VehicleController_Manager.Message("CHALLENGE", "FAIL");
			BaseGameplayManager.instance.ClearMiniChallenge(false);
		}
		
		public virtual void ChallengeFail()
		{
			// A continue is offered only while unused continues remain and a rewarded ad is ready.
			// With MaxContinueTimes 1, the first fail opens the continue panel and a second fail
			// in the same run stops the challenge. The interstitial is scheduled on both branches.
			if(ContinueTimes < MaxContinueTimes
				&& QY_AdmobManager.instance.IsRewardReady())
			{
				ContinueTimes++;
				UIGO_GameplayUI_Manager.instance.OpenPanelGO(UIGO_GameplayUI_Manager.instance.UIGO_GP_MCFailContinue_Manager.gameObject);
			}else
			{
				StopChallenge();
			}
			ShowAdsAfterChallengeFail();
		}

		public virtual void ContinueChallenge()
		{
			// Unsubscribes from the event the continue panel subscribed it to: one ad, one continue.
			QY_AdmobManager.OnRewardShowFinished -= ContinueChallenge;
			UIGO_GameplayUI_Manager.instance.UIGO_GP_MCFailContinue_Manager.gameObject.SetActive(false);
		}

        protected virtual void CompleteChallenge()
        {
			if(null != MCTrigger)
			{
				MCTrigger.gameObject.SetActive(true);
			}
			// Passing true reports a completion to the gameplay manager, where StopChallenge
			// passes false.
			BaseGameplayManager.instance.ClearMiniChallenge(true);
			QY_UnityAnalytics.MiniChallengeComplete(MCType);
        }

		protected virtual void ShowAdsAfterChallengeFail()
		{
			// The 0.8-second delay is measured in scaled game time, since WaitForSeconds uses it.
			StartCoroutine(ShowAdsAfterTime(0.8f));
		}

		protected virtual IEnumerator ShowAdsAfterTime(float theTime)
        {
            yield return new WaitForSeconds(theTime);
            QY_AdmobManager.instance.ShowInterstitial();
        }
    }
}
