/*
 * Tracks which vehicles the player has unlocked and builds vehicle objects from static vehicle
 * data. Init must run first: it loads the stored unlock rows into Table_VehicleUnlockList, which
 * the DB check and the unlock method search and add to. Static vehicle data comes from DataManager
 * arrays indexed by 1-based ID through Get_PZB_VehicleData, which the prefab, unlock-condition and
 * part-unlock methods all go through. Unlocking writes a row with status DEF_VehicleUnlock to both
 * the list and DBSystemManager's cache, then raises OnVehicleUnlock and sends an analytics event.
 */
using UnityEngine;
using System.Collections.Generic;
namespace BrinoTia
{
	/*************************************************/
    // 遊戯系統 - 車輛系統 - 車輛管理者
    /*************************************************/
    public class VehicleSystemManager : MonoBehaviour
    {
        /******************************************/
        /* 部屋情報(クラス変数)
        /******************************************/
        #region

        //車両解放 声ファイル状態
        public static int DEF_VehicleUnlock = 1;
        /// <summary>
        /// With no initializer, DEF_VehicleLock and DEF_NoneVehicle are 0. IsVehicleUnlockInDB
        /// returns true only when a row's Unlock equals DEF_VehicleUnlock. A row holding
        /// DEF_VehicleLock or any other value, a missing row, or the ID DEF_NoneVehicle all give
        /// false.
        /// </summary>
        public static int DEF_VehicleLock; // 車両ロック声ファイル
        /// <summary>
        /// ID treated as no vehicle: IsVehicleUnlockInDB returns false for it, and UnlockVehicle
        /// returns at once without writing a row or raising the event.
        /// </summary>
        public static int DEF_NoneVehicle; // 車両ノーイチ声ファイル
        /// <summary>
        /// Returned by GetUnlockVehicleKM when no distance reward names the vehicle, so callers can
        /// tell it apart from a real distance.
        /// </summary>
        public static int DEF_NoneUnlockKM = -1; // 車両解放データに、アンロック距離のデータはない時の初期値

        #endregion
        /// <summary>
        /// Cached unlock rows, null until Init runs. Lookups by ID and new rows from UnlockVehicle
        /// both go through this list, so it matches what was inserted into the DB cache.
        /// </summary>
        private List<Table_VehicleUnlock> Table_VehicleUnlockList; // ボディ解放DB内容表示

        /**************************************************************/
        /* 変数の役目
        /**************************************************************/
        #region

        /*************************/
        ////////車両　イベントハンドラー////////
        /*************************/
        public static event System.Action<int> OnVehicleUnlock; // 解锁车辆触发事件

        #endregion
        /**************************************************************/
        /* 系統立ち上げ時の処理
        /**************************************************************/
        public void Init()
        {
            // DBよりデータを抜く
            Table_VehicleUnlockList = Game_Common.DBSystemManager.GetTableList<Table_VehicleUnlock>();
        }
        /**************************************************************/
        /* 車両　プレハブ生成
        /**************************************************************/
        public GameObject GenerateVehicle(int theID)
        {
            // Null for an ID outside 1..array length, in which case no prefab is looked up.
            DataManager.PZB_VehicleData pzb_VehicleData = Get_PZB_VehicleData(theID);
            if (pzb_VehicleData == null)
                return null;
            // プレハブ情報を基にプレハブゲット 生成
            return Instantiate(Game_Common.ResourceSystemManager.GetVehiclePrefab(pzb_VehicleData.PrefabPath));
        }
        /**************************************************************/
        /* 生成告示牌　生成
        /**************************************************************/
        public GameObject GenerateVehicleView(int theID)
        {
            // Same ID check as GenerateVehicle, but the prefab path comes from ViewPrefabPath.
            DataManager.PZB_VehicleData pzb_VehicleData = Get_PZB_VehicleData(theID);
            if (pzb_VehicleData == null)
                return null;
            // プレハブ情報を基にプレハブゲット 生成
            return Instantiate(Game_Common.ResourceSystemManager.GetVehicleViewPrefab(pzb_VehicleData.ViewPrefabPath));
        }
        /**************************************************************/
        /* DBから該当車両情報を取り解示されるかどうかを判断する
        /**************************************************************/
        public bool IsVehicleUnlockInDB(int theID)
        {
            // ゼロ車？　固定表示車／
            if (DEF_NoneVehicle == theID)
                return false;
            // IDに対応する情報をゲットする
            Table_VehicleUnlock tableVehicleUnlock = Table_VehicleUnlockList.Find(delegate (Table_VehicleUnlock data) { return data.ID == theID; });
            // 情報がない返し一律解示されないと判断する
            if (tableVehicleUnlock == null)
                return false;
            // (解示声ファイルかどうかを判定）
            if (DEF_VehicleLock == tableVehicleUnlock.Unlock)
                return false;
            else if (DEF_VehicleUnlock == tableVehicleUnlock.Unlock)
                return true;
            else
                return false;
        }
        /**************************************************************/
        /* "UnlockCondition"に基き、解示できるかどうかを判断する
        /**************************************************************/
        public bool IsVehicleUnlockInUC(int theID)
        {
            // IDに対応する情報をゲットする
            DataManager.PZB_VehicleData pzb_VehicleData = Get_PZB_VehicleData(theID);
            // データがない返し一律解示されないと判断する
            if (pzb_VehicleData == null)
                return false;
            // UnlockConditionにより解示されるかどうか
            return Game_Common.UnlockConditionSystemManager.IsUnlockConditionComplete(pzb_VehicleData.UnlockCoditionID);
        }
        /**************************************************************/
        /* 部品を消費し解锁
        /**************************************************************/
        public void UnlockVehicleByPart(int theID)
        {
            // The result is used here without a null check, so theID must be a valid 1-based
            // vehicle ID.
            DataManager.PZB_VehicleData pzb_VehicleData = Get_PZB_VehicleData(theID);
            // Parts are deducted by passing the negated cost before the vehicle is unlocked:
            // UnlockPartNum 5 calls AddVehiclePart(-5, theID).
            Game_Common.VehiclePartSystemManager.AddVehiclePart(pzb_VehicleData.UnlockPartNum * -1, theID);
            UnlockVehicle(theID);
        }
        /**************************************************************/
        /* 車両解示/呼出
        /**************************************************************/
        public void UnlockVehicle(int theID)
        {
            // ゼロ車？　固定表示車／
            if (DEF_NoneVehicle == theID)
                return;
            // IDに対応する情報をゲットする
            Table_VehicleUnlock tableVehicleUnlock = Table_VehicleUnlockList.Find(delegate (Table_VehicleUnlock data) { return data.ID == theID; });
            // A missing row means the vehicle was never recorded, so a new row is created already
            // marked unlocked and cached for insert. An existing row is updated only if its status
            // differs.
            if (tableVehicleUnlock == null)
            {// 情報がない返し 該当車両の情報をゲット
                Table_VehicleUnlock vehicleUnlock = new Table_VehicleUnlock();
                vehicleUnlock.ID = theID;
                vehicleUnlock.Unlock = DEF_VehicleUnlock;
                // 該当車両の情報をListに追加する
                Table_VehicleUnlockList.Add(vehicleUnlock);
                // DBに保存する
                Game_Common.DBSystemManager.CacheInsert<Table_VehicleUnlock>(vehicleUnlock);
            }
            else
            {// 情報あり
                // Skipping the update when the row is already unlocked avoids a repeated cache
                // write for the same state.
                if (DEF_VehicleUnlock != tableVehicleUnlock.Unlock)
                {
                    // 解示声ファイルに設定
                    tableVehicleUnlock.Unlock = DEF_VehicleUnlock;
                    // DBに保存
                    Game_Common.DBSystemManager.CacheUpdate<Table_VehicleUnlock>(tableVehicleUnlock);
                }
            }
            // This point is reached for any ID except DEF_NoneVehicle, even one already unlocked,
            // so the log, the event and the analytics call repeat on repeat calls.
            Debug.Log("New Vehicle Get : " + theID);
            //////////车辆UI解锁事件////////
            if (OnVehicleUnlock != null)
                OnVehicleUnlock(theID);
            //アナリティック送信
            QY_UnityAnalytics.VehicleUnlock(theID);
        }
        /**************************************************************/
        /* 解示 距離ゲット(IDで一対一関係)
        /**************************************************************/
        public int GetUnlockVehicleKM(int theID)
        {
            // Linear scan of the distance-reward table. The first entry whose VehicleID matches
            // wins, and its Distance is cast to int.
            for (int tmpLoop = 0; tmpLoop < Game_Common.DataManager.PZB_PlayerDisReward_Array.Length; tmpLoop++)
            {
                DataManager.PZB_PlayerDisReward pzb_DisReward = Game_Common.DataManager.PZB_PlayerDisReward_Array[tmpLoop];
                if (pzb_DisReward.VehicleID == theID)
                    return (int)pzb_DisReward.Distance;
            }
            return DEF_NoneUnlockKM;
        }
        /**************************************************************/
        /* 参数からPZB情報をゲット
        /**************************************************************/
        public DataManager.PZB_VehicleData Get_PZB_VehicleData(int theID)
        {
            // IDs are 1-based. With 10 entries, ID 10 maps to index 9, while ID 0 or ID 11 fails
            // the range test and yields null.
            if (theID <= Game_Common.DataManager.PZB_VehicleData_Array.Length && 1 <= theID)
                return Game_Common.DataManager.PZB_VehicleData_Array[theID - 1];
            return null;
        }
        public List<int> GetAllUnlockVehicleIDList()
        {
            List<int> tmpList = new List<int>();
            // Reads the table again through DBSystemManager instead of using
            // Table_VehicleUnlockList, and keeps only IDs whose status is DEF_VehicleUnlock.
            List<Table_VehicleUnlock> tmpTableList = Game_Common.DBSystemManager.GetTableList<Table_VehicleUnlock>();
            for (int tmpLoop = 0; tmpLoop < tmpTableList.Count; tmpLoop++)
            {
                if (DEF_VehicleUnlock == tmpTableList[tmpLoop].Unlock)
                    tmpList.Add(tmpTableList[tmpLoop].ID);
            }
            return tmpList;
        }
        public List<int> GetAllLockVehicleIDList()
        {
            // Every vehicle in the static data whose ID is not in the unlocked list counts as
            // locked, including vehicles with no unlock row at all. Contains makes this a linear
            // search for each vehicle.
            List<int> tmpListsUnlockList = GetAllUnlockVehicleIDList();
            List<int> tmpList = new List<int>();
            for (int tmpLoop = 0; tmpLoop < Game_Common.DataManager.PZB_VehicleData_Array.Length; tmpLoop++)
            {
                if (tmpListsUnlockList.Contains(Game_Common.DataManager.PZB_VehicleData_Array[tmpLoop].ID))
                    continue;
                else
                    tmpList.Add(Game_Common.DataManager.PZB_VehicleData_Array[tmpLoop].ID);
            }
            return tmpList;
        }

    }
}
