/*
 * SQLite row for player progress: total distance, coins held and the selected vehicle's ID, keyed
 * by an integer primary key.
 */
using UnityEngine;

namespace BrinoTia
{
    public class Table_PlayerData
    {
        #region 属性
        /// <summary>
        /// 数据库表格 ID
        /// </summary>
        [SQLite4Unity3d.PrimaryKey]
        public int ID { get; set; }
        /// <summary>
        /// 记录的总路程
        /// </summary>
        public double TotalDis { get; set; }
        /// <summary>
        /// 记录的当前拥有金币
        /// </summary>
        public int Coin { get; set; }
        /// <summary>
        /// 当前使用的汽车模型的 ID
        /// </summary>
        public int CurrentVehicleID { get; set; }

        #endregion

        public override string ToString()
        {
            // Lists all four columns in declaration order; the distance is formatted with the
            // current culture's rules.
            return string.Format("ID : {0}, TotalDis : {1}, Coin : {2}, CurrentVehicleID : {3}",
                ID, TotalDis, Coin, CurrentVehicleID);
        }
    }
}
