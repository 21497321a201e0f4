/*
 * Hooks the panel's button in Start so that a click returns to the main scene through the loading
 * scene, with the banner flag off.
 */
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_GP_Level_Complete : MonoBehaviour
    {
        public UIButton UIBtn_MainScene = null;

        // Use this for initialization
        void Start()
        {
            Init();
        }

        void Init()
        {
            UIEventListener.Get(UIBtn_MainScene.gameObject).onClick += Btn_MainScene_OnClick;
        }

        void Btn_MainScene_OnClick(GameObject theGO)
        {
            LevelStream.LoadLevel(LevelStream.MainScreen_SceneName, false);
        }
    }
}
