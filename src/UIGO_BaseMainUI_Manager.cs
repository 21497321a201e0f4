using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    /// <summary>
    /// Base of the UI roots: opens panels and walks back through the ones opened before.
    /// </summary>
    public class UIGO_BaseMainUI_Manager : MonoBehaviour
    {
        // The scene sets the first entry to the home panel.
        public List<GameObject> HierarchyList = new List<GameObject>();

        /// <summary>
        /// Closes nothing here; each root closes its own panels.
        /// </summary>
        public virtual void CloseAllPanel()
        {
        }

        public void OpenPanelGO(GameObject theGO)
        {
            CloseAllPanel();
            theGO.SetActive(true);
            HierarchyList.Add(theGO);
        }

        // Shown on top; the open panels and the hierarchy stay as they are.
        public void OpenPanelGOWithOutClose(GameObject theGO)
        {
            theGO.SetActive(true);
        }

        /// <summary>
        /// Drops the last panel and shows the one before it; the home panel is never dropped.
        /// </summary>
        public void BackToHierarchyUI()
        {
            if (1 < HierarchyList.Count)
            {
                HierarchyList.RemoveAt(HierarchyList.Count - 1);
            }

            CloseAllPanel();
            HierarchyList[HierarchyList.Count - 1].SetActive(true);
        }
    }
}
