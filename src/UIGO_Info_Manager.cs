/*
 * Drives a popup panel with an info label and a set of award objects, and hides the panel when OK
 * is clicked. Start calls Init once, which wires the OK handler. Callers then use SetPanel to fill
 * the text and hand each award pair on to SetAwardUnit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_Info_Manager : MonoBehaviour
    {
        public UILabel UILabel_Info;

        public GameObject[] UIGO_AwardArray;

        public UIButton UIBtn_OK;

        void Start()
        {
            Init();
        }

        public void Init()
        {
            InitPanel();

            UIEventListener.Get(UIBtn_OK.gameObject).onClick = OKOnClick;
        }

        public void InitPanel()
        {

        }

        public void UpdatePanel()
        {

        }

        void CloseAllAward()
        {
            for (int i = 0; i < UIGO_AwardArray.Length; i++)
            {
                UIGO_AwardArray[i].SetActive(false);
            }
        }

        public void SetPanel(string theStr, KeyValuePair<int, int>[] theArray)
        {
            // Hides all award objects first, so none stay active from an earlier call.
            CloseAllAward();
            SetLabel(theStr);
            // A null array is allowed and leaves only the label set.
            if (theArray != null)
            {
                for (int i = 0; i < theArray.Length; i++)
                {
                    // Slot indices are one-based: the pair at array position 0 goes in as index 1.
                    SetAwardUnit(i + 1, theArray[i].Key, theArray[i].Value);
                }
            }
        }

        public void SetLabel(string theStr)
        {
            UILabel_Info.text = theStr;
        }
        public void SetAwardUnit(int theIndex, int theGameItemId, int theNum)
        {

        }


        public void OKOnClick(GameObject theGO)
        {
            this.gameObject.SetActive(false);
        }
    }
}
