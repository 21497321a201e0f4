/*
 * Handles the play mode panel. The Free button saves the game when a save manager exists and loads
 * the city scene; the Level button opens the game level panel through the main scene manager.
 */
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_PlayMode_Manager : MonoBehaviour
    {
        public UIButton UIBtn_Free;
        public UIButton UIBtn_Level;

        // Use this for initialization
        void Start()
        {
            Init();
        }
        private void Init()
        {
            UIEventListener.Get(UIBtn_Free.gameObject).onClick += Btn_Free_OnClick;
            UIEventListener.Get(UIBtn_Level.gameObject).onClick += Btn_Level_OnClick;
        }
        private void Btn_Free_OnClick(GameObject theGO)
        {
            if (null != Game_Common.SaveLoadSystemManager)
            {
                Game_Common.SaveLoadSystemManager.SaveGame();
            }
            // Free mode sets no jump level before the city scene is loaded.
            Game_Common.GameLevelSystemManager.JumpLevel = null;
            LevelStream.LoadLevel(LevelStream.City_B_SceneName, false);
        }

        private void Btn_Level_OnClick(GameObject theGO)
        {
            UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_GameLevel_Manager.gameObject);
        }
    }
}
