/*
 * SQLite row that pairs an integer primary key with one integer UseNum column.
 */
using UnityEngine;

namespace BrinoTia
{
    public class Table_CollectionPartGet
    {
        #region 属性
        /// <summary>
        /// 数据库表格 ID
        /// </summary>
        [SQLite4Unity3d.PrimaryKey]
        public int ID { get; set; }
        public int UseNum { get; set; }

        #endregion

        public override string ToString()
        {
            // Writes both columns into a single line for debug output.
            return string.Format("ID : {0}, UseNum : {1}",
                ID, UseNum);
        }
    }
}
