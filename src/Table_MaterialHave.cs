/*
 * SQLite row storing how many of one material the player holds. ID is the material ID, and
 * GameMaterialSystemManager reads and updates these rows.
 */
using UnityEngine;
using SQLite4Unity3d;

namespace BrinoTia
{
    // 材料获取 Table_MaterialHave
    public class Table_MaterialHave
    {
        public Table_MaterialHave()
        {
        }

        #region Public Method

        public override string ToString()
        {
            return string.Format("ID : {0}, HaveNum : {1}", ID, HaveNum);
        }

        #endregion

        #region Getter And Setter

        // ID
        [PrimaryKey]
        public int ID { get; set; }

        // 持有数量
        public int HaveNum { get; set; }

        #endregion

    }
}
