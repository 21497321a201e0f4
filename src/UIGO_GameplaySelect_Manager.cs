/*
 * Registers click handlers for the free-mode and traffic-mode buttons in Start. Both handlers have
 * empty bodies, so a click on either button changes nothing.
 */
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_GameplaySelect_Manager : MonoBehaviour
    {
        public UIButton UIBtn_FreeMode = null;
        public UIButton UIBtn_TrafficMode = null;

        // Use this for initialization
        void Start()
        {
            Init();
        }

        void Init()
        {
            UIEventListener.Get(UIBtn_FreeMode.gameObject).onClick += Btn_FreeMode_OnClick;
            UIEventListener.Get(UIBtn_TrafficMode.gameObject).onClick += Btn_TrafficMode_OnClick;
        }

        private void Btn_FreeMode_OnClick(GameObject theGO)
        {
            
        }

        private void Btn_TrafficMode_OnClick(GameObject theGO)
        {
            
        }
    }
}
