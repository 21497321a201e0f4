/*
 * Sells coin packs through Unity IAP. Init registers each pack from the config as a consumable
 * product, and the store answers through the IStoreListener callbacks. A granted purchase adds
 * that pack's coins and saves the game. The store controller arrives only in OnInitialized, so a
 * BuyCoin before then logs and gives up. The purchase callbacks and the not-initialised case all
 * turn off the main scene's wait indicator.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace BrinoTia
{
    /// <summary>
    /// Coin packs through Unity IAP; sits on the Game_Common object, which calls Init from Start.
    /// </summary>
    public class QY_UnityIAPManager : MonoBehaviour, IStoreListener
    {
        public static QY_UnityIAPManager instance;

        // Null until the store has initialised.
        IStoreController StoreController = null;

        void Awake()
        {
            // The static instance points to whichever manager ran Awake last.
            instance = this;
        }

        /// <summary>
        /// Registers every coin pack under its GameIAPID, with its iOS and Google Play IDs.
        /// </summary>
        public void Init()
        {
            ConfigurationBuilder tBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (DataManager.PZB_IAP_Coin tIAP_Data in Game_Common.DataManager.PZB_IAP_Coin_Array)
            {
                IDs tIDs = new IDs();
                tIDs.Add(tIAP_Data.IOSID, AppleAppStore.Name);
                tIDs.Add(tIAP_Data.GPID, GooglePlay.Name);
                // Consumable lets the same pack be bought again and again.
                tBuilder.AddProduct(tIAP_Data.GameIAPID, ProductType.Consumable, tIDs);
            }
            UnityPurchasing.Initialize(this, tBuilder);
        }

        public void BuyCoin(string theGameIAPID)
        {
            if (null == StoreController)
            {
                Debug.Log("IAP not initialised, cannot buy " + theGameIAPID);
                HideWait();
                return;
            }
            // The result comes back later, through ProcessPurchase or OnPurchaseFailed.
            StoreController.InitiatePurchase(StoreController.products.WithID(theGameIAPID));
        }

        public void OnInitialized(IStoreController theController, IExtensionProvider theExtensions)
        {
            StoreController = theController;
        }

        public void OnInitializeFailed(InitializationFailureReason theError)
        {
            Debug.Log("IAP init failed: " + theError);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs theArgs)
        {
            string tID = theArgs.purchasedProduct.definition.id;
            // The bought product is matched back to its config row by GameIAPID; an ID with no row
            // grants nothing but is still completed.
            DataManager.PZB_IAP_Coin tIAP_Data = System.Array.Find(Game_Common.DataManager.PZB_IAP_Coin_Array, data => data.GameIAPID == tID);
            if (null != tIAP_Data)
            {
                Game_Common.PlayerDataSystemManager.AddCoin(tIAP_Data.Coin);
                Game_Common.SaveLoadSystemManager.SaveGame();
            }
            HideWait();
            // Complete tells Unity IAP the purchase is handled; by then the coins have been added
            // and the game saved.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product theProduct, PurchaseFailureReason theReason)
        {
            Debug.Log("IAP purchase failed: " + theReason);
            HideWait();
        }

        void HideWait()
        {
            if (null != UIGO_MainScene_Manager.instance)
            {
                UIGO_MainScene_Manager.instance.SwitchWait(false);
            }
        }
    }
}
