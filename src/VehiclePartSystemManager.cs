// Collected parts per car (Table_VehiclePart, keyed by the car's PartID).
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    /// <summary>
    /// Keeps the collected part counts in the save database, keyed by the PartID from each car's
    /// config, and checks them against the count a car needs to unlock.
    /// </summary>
    public class VehiclePartSystemManager : MonoBehaviour
    {
        private List<Table_VehiclePart> Table_VehiclePartList;

        public void Init()
        {
            // Holds the database's cached list itself, so rows added here are also returned by
            // later GetTableList calls.
            Table_VehiclePartList = Game_Common.DBSystemManager.GetTableList<Table_VehiclePart>();
        }

        /// <summary>
        /// Adds theNum (negative spends) to the row of the car's PartID, inserting it when missing.
        /// </summary>
        public void AddVehiclePart(int theNum, int theVehicleID)
        {
            // Rows are keyed by the car's PartID, so cars sharing a PartID share one count.
            int PartID = Game_Common.VehicleSystemManager.Get_PZB_VehicleData(theVehicleID).PartID;
            Table_VehiclePart TempData = Table_VehiclePartList.Find((Table_VehiclePart data) => { return data.ID == PartID; });
            if (null == TempData)
            {
                TempData = new Table_VehiclePart();
                TempData.ID = PartID;
                TempData.PartNum = theNum;
                // The new row goes into the list and is queued as an insert; later changes to it
                // before a save reuse that queued entry.
                Table_VehiclePartList.Add(TempData);
                Game_Common.DBSystemManager.CacheInsert<Table_VehiclePart>(TempData);
            }
            else
            {
                // Adding a negative theNum spends parts: holding 3 and adding -2 leaves 1.
                TempData.PartNum += theNum;
                Game_Common.DBSystemManager.CacheUpdate<Table_VehiclePart>(TempData);
            }
        }

        // 部件数量足够解锁
        public bool IsVehiclePartEnough(int theVehicleID)
        {
            DataManager.PZB_VehicleData VehicleData = Game_Common.VehicleSystemManager.Get_PZB_VehicleData(theVehicleID);
            Table_VehiclePart TempData = Table_VehiclePartList.Find((Table_VehiclePart data) => { return data.ID == VehicleData.PartID; });
            // A car with no row never has enough; with 10 needed, holding 10 is enough.
            return null != TempData && VehicleData.UnlockPartNum <= TempData.PartNum;
        }
    }
}
