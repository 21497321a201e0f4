/*
 * Menu-scene top bar that shows coins and total kilometres, with back, reward-ad, shop and privacy
 * policy buttons. Each enable may show an interstitial unless ads are removed, and it saves the
 * game. The coin label follows a static coin-change event subscribed in Init and removed in
 * OnDestroy, and the ad button is polled every half second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_PlayerBar_Manager : MonoBehaviour
    {
        public UIButton UIBtn_Back = null;

        public UILabel UILabel_Coin = null;
        public UIButton UIBtn_UAd = null;

        public UILabel UILabel_KM = null;
        public UIButton UIBtn_Shop = null;

        public UIButton UIBtn_PrivacyPolicy = null;

        private void OnEnable()
        {
            if(!QY_AdmobManager.instance.IsRemoveAds())
            {
                QY_AdmobManager.instance.ShowInterstitialExceptFirst();
            }

            if (null != Game_Common.SaveLoadSystemManager)
            {
                Game_Common.SaveLoadSystemManager.SaveGame();
            }
        }

        // Use this for initialization
        void Start()
        {
            Init();
            // Started from Start rather than OnEnable, so the polling runs only until the bar is
            // first deactivated and is not restarted when the bar is shown again.
            StartCoroutine(BtnAdUpdate());
        }

        void Init()
        {
            SetPanel();

            // The static event holds a reference to this component, so the removal in OnDestroy is
            // what ends the subscription.
            PlayerDataSystemManager.OnCoinChange += CoinChangeEventListener;

            // These assignments replace any handler set before on each button.
            UIEventListener.Get(UIBtn_Back.gameObject).onClick = Btn_Back_OnClick;
            UIEventListener.Get(UIBtn_UAd.gameObject).onClick = Btn_Ad_OnClick;
            UIEventListener.Get(UIBtn_Shop.gameObject).onClick = Btn_Shop_OnClick;
            UIEventListener.Get(UIBtn_PrivacyPolicy.gameObject).onClick = Btn_PrivacyPolicy_OnClick;
        }

        void RefreshAdBtn()
        {
            UIBtn_UAd.gameObject.SetActive(QY_UnityAdsManager.IsReady());
        }

        void SetPanel()
        {
            SetMoney();
            SetKM();
        }

        void SetKM()
        {
            UILabel_KM.text = UI_Utility.DisKMToStr(Game_Common.PlayerDataSystemManager.PlayerDataTable.TotalDis) + " KM";
        }

        void SetMoney()
        {
            UILabel_Coin.text = Game_Common.PlayerDataSystemManager.GetCoin().ToString();
        }

        void Btn_Back_OnClick(GameObject theGO)
        {
            UIGO_MainScene_Manager.instance.BackToHierarchyUI();
        }

        public void Refresh()
        {
            SetMoney();
        }

        void CoinChangeEventListener(int theCoin)
        {
            Refresh();
        }

        void OnDestroy()
        {
            PlayerDataSystemManager.OnCoinChange -= CoinChangeEventListener;
        }

        void Btn_Ad_OnClick(GameObject theGO)
        {
            QY_UnityAdsManager.ShowRewardAd();
        }

        void Btn_Shop_OnClick(GameObject theGO)
        {
            // Opens the coin shop without closing the current panels, so the menu underneath keeps
            // its state.
            UIGO_MainScene_Manager.instance.OpenPanelGOWithOutClose(UIGO_MainScene_Manager.instance.UIGO_NoMoney_Manager.gameObject);
        }

        void Btn_PrivacyPolicy_OnClick(GameObject theGO)
        {
            WWW urlJump = new WWW("https://privacy.example/policy");
            // The address reaches Application.OpenURL through the WWW object's url property, which
            // opens it outside the game.
            Application.OpenURL(urlJump.url);
        }

        /// <summary>
        /// Started in Start; shows the ad button while an ad is ready, checked every 0.5 seconds.
        /// </summary>
        IEnumerator BtnAdUpdate()
        {
            while (true)
            {
                RefreshAdBtn();
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
