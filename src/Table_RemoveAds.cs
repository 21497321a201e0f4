/*
 * SQLite row with an integer RemoveAds column keyed by the primary key ID; ToString formats both
 * values as text.
 */
using UnityEngine;
using SQLite4Unity3d;

namespace BrinoTia
{
    // 去除广告 Table_RemoveAds
    public class Table_RemoveAds
    {
        public Table_RemoveAds()
        {
        }

        #region Public Method

        public override string ToString()
        {
            return string.Format("ID : {0}, RemoveAds : {1}", ID, RemoveAds);
        }

        #endregion

        #region Getter And Setter

        // ID
        [PrimaryKey]
        public int ID { get; set; }

        // 是否已经去除广告
        public int RemoveAds { get; set; }

        #endregion

    }
}
