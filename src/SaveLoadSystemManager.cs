/*
 * Saves game data in two steps: the player row is queued on the calling thread, then a new
 * background thread writes the database cache. IsSaving and SaveCacheTimes are static and so
 * shared by every instance; ClearSave resets both.
 */
using UnityEngine;
using System.Xml.Serialization;
using LitJson;
using System.Threading;
using SQLite4Unity3d;

namespace BrinoTia
{
    public class SaveLoadSystemManager : MonoBehaviour
    {
        public static bool IsSaving = false;
        public static int SaveCacheTimes = 0;
        
        public static void ClearSave()
        {
            IsSaving = false;
            SaveCacheTimes = 0;
        }
        
        public void SaveGame()
        {
            if(IsSaving)
            {
                return;
            }
            
            SaveCacheTimes = 0;
		
			Game_Common.PlayerDataSystemManager.SaveManager();
			Thread theSaveThread = new Thread(SaveGameSafe);
			theSaveThread.Start();
		}
		
		private void SaveGameSafe(){
			try{
				Game_Common.DBSystemManager.SaveCacheAndUpdate();
			}
			catch(SQLiteException theSQLiteException){
				Debug.LogError(theSQLiteException);
				// A failed write is logged, sets SaveCacheTimes to 2 and is rethrown on the worker
				// thread.
				SaveCacheTimes = 2;
				throw theSQLiteException;
			}	
		}

        public void LoadGame()
        {
        }
        
        private void SaveCache()
        {
        }
    }
}
