/*
 * Pause panel that freezes time while active and restores it when hidden. On each enable it shows
 * the leave-challenge button only while a mini challenge runs. Resume hides the panel, leave stops
 * the challenge and hides the panel, and exit loads the main scene. GameOverMode hides resume and
 * leave, so of these three buttons only exit remains.
 */
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_GP_Pause_Manager : MonoBehaviour
    {
        public UIButton UIBtn_Resume = null;
        public UIButton UIBtn_LeaveChallenge = null;
        public UIButton UIBtn_Exit = null;

        private void OnEnable()
        {
            SetPanel();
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
            UIEventListener.Get(UIBtn_Resume.gameObject).onClick += Btn_Resume_OnClick;
            UIEventListener.Get(UIBtn_Exit.gameObject).onClick += Btn_Exit_OnClick;
            UIEventListener.Get(UIBtn_LeaveChallenge.gameObject).onClick += Btn_LeaveChallenge_OnClick;
        }

        public void GameOverMode()
        {
            UIBtn_Resume.gameObject.SetActive(false);
            UIBtn_LeaveChallenge.gameObject.SetActive(false);
        }

        void SetPanel()
        {
            // Runs on every enable, so a later opening can re-show the leave button that
            // GameOverMode hid, though never the resume button.
            UIBtn_LeaveChallenge.gameObject.SetActive(BaseGameplayManager.instance.IsInMiniChallenge());
        }

        void Btn_Resume_OnClick(GameObject theGO)
        {
            this.gameObject.SetActive(false);
        }

        void Btn_Exit_OnClick(GameObject theGO)
        {
            LevelStream.LoadLevel(LevelStream.MainScreen_SceneName, false);
        }

        void Btn_LeaveChallenge_OnClick(GameObject theGO)
        {
            BaseGameplayManager.instance.StopMiniChallenge();
            this.gameObject.SetActive(false);
        }
    }
}
