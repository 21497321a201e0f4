/*
 * Base row shape for the per-scene SQLite tables: an integer primary key, a completion count and a
 * best distance.
 */
using UnityEngine;

namespace BrinoTia
{
    public class Table_BaseMC
    {
        #region 属性
        /// <summary>
        /// 数据库表格 ID
        /// </summary>
        [SQLite4Unity3d.PrimaryKey]
        public int ID { get; set; }
        /// <summary>
        /// 记录的通关次数
        /// </summary>
        public int CompleteTimes { get; set; }
        /// <summary>
        /// 记录的最好路程
        /// </summary>
        public double BestValue { get; set; }
        #endregion

        public override string ToString()
        {
            // Writes all three columns into one line for logging.
            return string.Format("ID : {0}, UseNum : {1}, BestValue : {2}",
                ID, CompleteTimes, BestValue);
        }
    }
}
