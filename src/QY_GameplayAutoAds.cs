/*
 * Opens the gameplay ad UI again and again at a fixed interval unless ads were removed. The flag
 * is checked once in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class QY_GameplayAutoAds : MonoBehaviour
    {
        public float AdsTime;
        void Start()
        {
            if (QY_AdmobManager.instance.IsRemoveAds() == false)
            {
                StartCoroutine(AdsComing());
            }
        }

        IEnumerator AdsComing()
        {
            // AdsTime is in minutes, so 1.5 gives 90 seconds between attempts.
            float waitTime = AdsTime * 60;
            
            while (true)
            {
                yield return new WaitForSeconds(waitTime);
                // A skipped attempt still waits a full interval before the next check.
                if (QY_UnityAdsManager.IsReady() && null != UIGO_GameplayUI_Manager.instance)
                {
                    UIGO_GameplayUI_Manager.instance.UIGO_GP_Ads_Manager.gameObject.SetActive(true);
                    UIGO_GameplayUI_Manager.instance.UIGO_GP_Ads_Manager.StartAds();
                }
            }
        }

    }
}
