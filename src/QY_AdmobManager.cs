/*
 * Wraps the Google Mobile Ads SDK for one interstitial ad and one rewarded video, and stores a
 * remove-ads flag. Awake publishes the component through the static instance, and Start
 * initializes the SDK, loads the first interstitial, hooks the reward events and loads the first
 * rewarded video. Closing a video requests the next one, and a granted reward raises
 * OnRewardShowFinished. The remove-ads flag is row ID 1 of the Table_RemoveAds table in
 * Game_Common.DBSystemManager, which RemoveAds writes and IsRemoveAds reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

namespace BrinoTia
{
    public class QY_AdmobManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so each new instance replaces the previous one.
        /// </summary>
        public static QY_AdmobManager instance;
        private string appId = "YOUR_ADMOB_APP_ID";
        private string adUnitInteId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
        private string adUnitRewardID = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

        InterstitialAd interstitial;
        RewardBasedVideoAd rewardBasedVideo;

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            MobileAds.Initialize(appId);
            RequestInterstitial();

            this.rewardBasedVideo = RewardBasedVideoAd.Instance;
            this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
            this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
            RequestRewardBasedVideo();
        }

        public void RequestInterstitial()
        {
            // The old ad object is destroyed before a new one takes its place in the field.
            if (null != this.interstitial)
            {
                this.interstitial.Destroy();
            }
            this.interstitial = new InterstitialAd(adUnitInteId);
            AdRequest request = new AdRequest.Builder().Build();
            this.interstitial.LoadAd(request);

            Debug.Log("ask to load interstitial ad");
        }

        public void ShowInterstitial()
        {
            // ShowInterstitial reads the interstitial field, so it must not be called before Start
            // has run RequestInterstitial.
            if(this.interstitial.IsLoaded())
            {
                this.interstitial.Show();
                Debug.Log("admob interstitial.Show()");
                QY_UnityAnalytics.AdmobInterstitialAdsShow();
            }
            else
            {
                // Nothing is shown on this call; a fresh load starts so that a later call can
                // succeed.
                RequestInterstitial();
            }
            Debug.Log("Try to show admob interstitial.Show()");
        }

        public void ShowInterstitialExceptFirst()
        {
            // The "First" key in PlayerPrefs outlives the session, so only the first call on a
            // device is skipped and every later call tries to show.
            if(PlayerPrefs.GetInt("First",0) == 0)
            {
                PlayerPrefs.SetInt("First", 1);
            }
            else
            {
                ShowInterstitial();
            }
        }

        public static event System.Action OnRewardShowFinished;
        private void RequestRewardBasedVideo()
        {
            AdRequest request = new AdRequest.Builder().Build();
            this.rewardBasedVideo.LoadAd(request, adUnitRewardID);
        }

        public bool IsRewardReady()
        {
            return this.rewardBasedVideo.IsLoaded();
        }

        public void ShowRewardAd()
        {
            if (this.rewardBasedVideo.IsLoaded())
            {
                this.rewardBasedVideo.Show();
            }
        }

        public void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            string type = args.Type;
            double amount = args.Amount;
            Debug.Log("User rewarded with: " + amount.ToString() + " " + type);
            // The event is raised only on a granted reward, not when the video is closed early.
            if(OnRewardShowFinished != null)
               OnRewardShowFinished();
        }

        public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            // The next video is requested on every close, so that IsRewardReady can turn true
            // again.
            RequestRewardBasedVideo();
        }

        public void RemoveAds()
        {
            List<Table_RemoveAds> dataList = Game_Common.DBSystemManager.GetTableList<Table_RemoveAds>();
            Table_RemoveAds removeAdsData = dataList.Find((Table_RemoveAds data) => data.ID == 1);
            // With no row yet, one is created, added to the list and inserted into the cache;
            // otherwise the existing row is updated.
            if (null == removeAdsData)
            {
                removeAdsData = new Table_RemoveAds();
                removeAdsData.ID = 1;
                removeAdsData.RemoveAds = 1;

                dataList.Add(removeAdsData);
                Game_Common.DBSystemManager.CacheInsert<Table_RemoveAds>(removeAdsData);
            }
            else
            {
                removeAdsData.RemoveAds = 1;
                Game_Common.DBSystemManager.CacheUpdate<Table_RemoveAds>(removeAdsData);
            }
        }

        public bool IsRemoveAds()
        {
            List<Table_RemoveAds> dataList = Game_Common.DBSystemManager.GetTableList<Table_RemoveAds>();
            Table_RemoveAds removeAdsData = dataList.Find((Table_RemoveAds data) => data.ID == 1);
            if (null == removeAdsData)
            {
                return false;
            }
            else
            {
                // Any value other than 1, or a missing row, counts as ads still enabled.
                if (removeAdsData.RemoveAds == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
