/*
 * Holds the player's saved row and changes the vehicle choice and coin balance on it in memory.
 * Init must run first, taking the first Table_PlayerData row. SaveManager queues that row as a
 * cache update, and each coin change raises the static OnCoinChange with the new balance.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace BrinoTia
{
	public class PlayerDataSystemManager : MonoBehaviour 
	{
        public Table_PlayerData PlayerDataTable;
        
        public void Init()
        {
            PlayerDataTable = Game_Common.DBSystemManager.GetTableList<Table_PlayerData>()[0];
        }
        
        public int GetCurrentVehicleID()
        {
            return PlayerDataTable.CurrentVehicleID;
        }
        
        public void SetCurrentVehicleID(int theVehicleID)
        {
            PlayerDataTable.CurrentVehicleID = theVehicleID;
        }
        
        public static event System.Action<int> OnCoinChange;
        public int GetCoin()
        {
            return PlayerDataTable.Coin;
        }
        
        public bool SpendCoin(int theCost)
        {
            // Spending succeeds only with enough coins: holding 100 and spending 100 leaves 0 and
            // returns true, while spending 101 returns false and changes nothing.
            if(theCost <= PlayerDataTable.Coin)
            {
                PlayerDataTable.Coin -= theCost;
                
    			if(null != OnCoinChange)
    			{
    				OnCoinChange(GetCoin());
    			}
                return true;
            }
            return false;
        }
        
        public void AddCoin(int theAdd)
        {
            PlayerDataTable.Coin += theAdd;
			if(null != OnCoinChange)
			{
				OnCoinChange(GetCoin());
			}
        }
        
        public void SaveManager()
        {
            Game_Common.DBSystemManager.CacheUpdate<Table_PlayerData>(PlayerDataTable);
        }
	}
}
