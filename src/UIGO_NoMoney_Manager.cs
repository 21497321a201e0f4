/*
 * Coin shop panel that lists every coin pack from the data array in a wrap content and starts a
 * purchase when a pack is clicked. Clicking a pack raises the main scene's wait overlay before
 * calling BuyCoin. A reward-ad button is shown only while an ad is ready, and closing the panel or
 * watching an ad hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_NoMoney_Manager : MonoBehaviour
    {
        public UIButton UIBtn_Close = null;
        public UIButton UIBtn_UAd = null;
        public UIWrapContent UIWC = null;

        // Polls every 0.5 seconds; the coroutine stops while the object is inactive, so it starts on
        // every enable.
        void OnEnable()
        {
            StartCoroutine(BtnAdUpdate());
        }

        // Use this for initialization
        void Start()
        {
            Init();
        }

        void Init()
        {
            InitUIWC();

            UIEventListener.Get(UIBtn_Close.gameObject).onClick += Btn_Close_OnClick;
            // Plain assignment replaces any earlier click handler on this button instead of adding
            // one, unlike the close button above.
            UIEventListener.Get(UIBtn_UAd.gameObject).onClick = Btn_Ad_OnClick;
        }

        void InitUIWC()
        {
            UIWC.onInitializeItem = OnUpdateItem;

            UIWC.minIndex = 0;
            // One item per coin pack; an empty array gives maxIndex -1.
            UIWC.maxIndex = Game_Common.DataManager.PZB_IAP_Coin_Array.Length - 1;

            UIWC.enabled = true;

            for (int i = 0; i < UIWC.transform.childCount; i++)
            {
                UIEventListener.Get(UIWC.transform.GetChild(i).gameObject).onClick += SVBtn_BuyCoin_OnClick;
            }
        }

        void OnUpdateItem(GameObject theGO, int theIndex, int theRealIndex)
        {
            // Pack IDs are stored one-based: real index 0 becomes parameter "1". The click handler
            // subtracts 1 to reach array element 0 again.
            int tempIndex = theRealIndex + 1;

            DataManager.PZB_IAP_Coin tempIAP_Data = Game_Common.DataManager.PZB_IAP_Coin_Array[tempIndex - 1];
            theGO.transform.Find("Label_Name").GetComponent<UILabel>().text = "" + tempIAP_Data.NameStr;
            theGO.transform.Find("Label_Coin").GetComponent<UILabel>().text = "+" + tempIAP_Data.Coin;

            theGO.transform.GetComponent<UIGO_Param>().ParamArray = new string[] { tempIndex.ToString() };
        }

        void RefreshAdBtn()
        {
            UIBtn_UAd.gameObject.SetActive(QY_UnityAdsManager.IsReady());
        }

        void Btn_Close_OnClick(GameObject theGO)
        {
            this.gameObject.SetActive(false);
        }

        void Btn_Ad_OnClick(GameObject theGO)
        {
            QY_UnityAdsManager.ShowRewardAd();
            // Hiding the panel also ends the BtnAdUpdate coroutine, since Unity stops coroutines
            // on deactivation; OnEnable starts it again.
            this.gameObject.SetActive(false);
        }

        IEnumerator BtnAdUpdate()
        {
            while (true)
            {
                RefreshAdBtn();
                yield return new WaitForSeconds(0.5f);
            }
        }

        void SVBtn_BuyCoin_OnClick(GameObject theGO)
        {
            UIGO_MainScene_Manager.instance.SwitchWait(true);
            // Reads the one-based ID written by OnUpdateItem for whichever pack the item currently
            // shows.
            int tempIndex = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[0]);

            DataManager.PZB_IAP_Coin tempIAP_Data = Game_Common.DataManager.PZB_IAP_Coin_Array[tempIndex - 1];

            QY_UnityIAPManager.instance.BuyCoin(tempIAP_Data.GameIAPID);
        }
    }
}
