/*
 * Popup showing the icon of an unlocked vehicle, with the sprite name taken from that vehicle's
 * data by ID. It hides itself VisualTime seconds after each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIItem_VehicleUnlock : MonoBehaviour
    {
        public float VisualTime = 2.0f;
        public UISprite UISprite_CarIcon = null;

        void OnEnable()
        {
            StartCoroutine(EndVisual());
        }

        public void SetVehicle(int theVehicleID)
        {
            DataManager.PZB_VehicleData tempVehicleData = Game_Common.VehicleSystemManager.Get_PZB_VehicleData(theVehicleID);
            UISprite_CarIcon.spriteName = tempVehicleData.ImagePath;
        }

        IEnumerator EndVisual()
        {
            yield return new WaitForSeconds(VisualTime);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Empty, so an OnClick message sent to this object has no effect.
        /// </summary>
        void OnClick()
        {
            
        }
    }
}
