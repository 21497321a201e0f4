/*
 * Counts down on a label, then shows an interstitial ad. It waits 15 seconds, requests the next
 * interstitial and hides its own object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_GP_Ads_Manager : MonoBehaviour
    {
        public UILabel UILabel_Time;

        public void StartAds()
        {
            StartCoroutine(AdsComing());
        }

        IEnumerator AdsComing()
        {
            int waitTime = 3;
            // Displays 3, 2, 1 one second apart; the loop exits when the count reaches 0, which is
            // never shown.
            do
            {
                UILabel_Time.text = "Ad In " + waitTime;
                yield return new WaitForSeconds(1.0f);
                waitTime--;
            } while (waitTime > 0);

            QY_AdmobManager.instance.ShowInterstitial();

            yield return new WaitForSeconds(15.0f);

            //re-create
            QY_AdmobManager.instance.RequestInterstitial();

            this.gameObject.SetActive(false);
        }
    }
}
