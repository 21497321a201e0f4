/*
 * Popup showing a vehicle's icon and collected-part count, both looked up by vehicle ID. It hides
 * itself VisualTime seconds after each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIItem_VehiclePartCollection : MonoBehaviour
    {
        public UILabel UILabel_Part = null;
        public float VisualTime = 2.0f;
        public UISprite UISprite_CarIcon = null;

        void OnEnable()
        {
            StartCoroutine(EndVisual());
        }

        public void SetPart(int theNowPartNum, int theTotalPartNum, int theVehicleID)
        {
            DataManager.PZB_VehicleData tempVehicleData = Game_Common.VehicleSystemManager.Get_PZB_VehicleData(theVehicleID);
            UISprite_CarIcon.spriteName = tempVehicleData.ImagePath;
            // Formatted as now/total; for example, 2 and 6 give "2/6".
            UILabel_Part.text = "" + theNowPartNum + "/" + theTotalPartNum;
        }

        IEnumerator EndVisual()
        {
            yield return new WaitForSeconds(VisualTime);
            this.gameObject.SetActive(false);
        }
    }
}
