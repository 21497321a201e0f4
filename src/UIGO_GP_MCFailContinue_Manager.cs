/*
 * Freezes game time while this panel is active and restores it on disable. It offers two choices:
 * watch a reward ad to continue the current mini challenge, or give up, which stops the challenge
 * and closes the panel.
 */
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_GP_MCFailContinue_Manager : MonoBehaviour
    {
        public UIButton UIBtn_WatchAds = null;
        public UIButton UIBtn_GiveUp = null;

        private void OnEnable()
        {
            Time.timeScale = 0;
        }

        private void OnDisable()
        {
            Time.timeScale = 1;
        }

        // Use this for initialization
        void Start()
        {
            Init();
        }

        void Init()
        {
            UIEventListener.Get(UIBtn_WatchAds.gameObject).onClick += Btn_WatchAds_OnClick;
            UIEventListener.Get(UIBtn_GiveUp.gameObject).onClick += Btn_GiveUp_OnClick;
        }

        void Btn_WatchAds_OnClick(GameObject theGO)
        {
            BaseMiniChallengeCentre tempMC = BaseGameplayManager.instance.GetMCCentre();
            if(null != tempMC)
            {
                // Removing before adding keeps ContinueChallenge subscribed only once after
                // repeated clicks, so one finished ad continues the challenge once.
                QY_AdmobManager.OnRewardShowFinished -= tempMC.ContinueChallenge;
                QY_AdmobManager.OnRewardShowFinished += tempMC.ContinueChallenge;
            }

            QY_AdmobManager.instance.ShowRewardAd();
        }

        void Btn_GiveUp_OnClick(GameObject theGO)
        {
            BaseMiniChallengeCentre tempMC = BaseGameplayManager.instance.GetMCCentre();
            if (null != tempMC)
            {
                tempMC.StopChallenge();
            }
            
            // Hiding the panel runs OnDisable, which sets time scale back to 1.
            this.gameObject.SetActive(false);
        }
    }
}
