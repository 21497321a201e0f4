/*
 * Award popup that shows a coin amount and fills one slot per material entry. It hides itself
 * VisualTime seconds after each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIItem_ChallengeAward : MonoBehaviour
    {
        public float VisualTime = 2.0f;

        public UILabel UILabel_Coin = null;

        public GameObject[] GameMaterialGOArray = null;

        void OnEnable()
        {
            StartCoroutine(EndVisual());
        }

        public void SetCoinAward(int theCoin)
        {
            UILabel_Coin.text = "" + theCoin;
        }

        public void SetAllMaterialAward(Dictionary<int, int> theAllMaterialAwardDict)
        {
            int count = 0;

            // Entries fill slots in the dictionary's enumeration order, starting at 0, so the
            // dictionary must not hold more entries than the array has slots.
            foreach (KeyValuePair<int, int> item in theAllMaterialAwardDict)
            {
                SetMaterialAward(count, item.Key, item.Value);
                count++;
            }

            // Hides slots left over from a larger earlier award. For example, 2 entries with 4
            // slots hide slots 2 and 3.
            for(int i=count; i< GameMaterialGOArray.Length; i++)
            {
                GameMaterialGOArray[i].SetActive(false);
            }
        }

        void SetMaterialAward(int theIndex, int theID, int theNum)
        {
            DataManager.PZB_GameMaterial tempGameMaterial = Game_Common.GameMaterialSystemManager.GetPZB_GameMaterial(theID);
            GameMaterialGOArray[theIndex].GetComponent<UISprite>().spriteName = tempGameMaterial.ImageStr;
            GameMaterialGOArray[theIndex].transform.Find("Label_Num").GetComponent<UILabel>().text = "x" + theNum;
            // Activates the slot, since a smaller earlier award may have hidden it.
            GameMaterialGOArray[theIndex].SetActive(true);
        }

        IEnumerator EndVisual()
        {
            yield return new WaitForSeconds(VisualTime);
            this.gameObject.SetActive(false);
        }
    }
}
