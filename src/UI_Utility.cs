using UnityEngine;

namespace BrinoTia
{
    /// <summary>
    /// Small UI helpers shared by the panels.
    /// </summary>
    public static class UI_Utility
    {
        // One decimal; 12.34 km shows "12.3".
        public static string DisKMToStr(double theKM)
        {
            return theKM.ToString("0.0");
        }

        /// <summary>
        /// Instantiates the prefab under the grid with a reset local position and scale.
        /// </summary>
        public static GameObject AddUIGridItemByPrefab(UIGrid theGrid, GameObject thePrefab)
        {
            GameObject tItem = GameObject.Instantiate(thePrefab);
            tItem.transform.parent = theGrid.transform;
            tItem.transform.localPosition = Vector3.zero;
            tItem.transform.localScale = new Vector3(1, 1, 1);
            return tItem;
        }
    }
}
