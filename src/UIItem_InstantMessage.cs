/*
 * Short-lived text spawned from a prefab. On enable it destroys its whole object after VisualTime
 * seconds, or never when VisualTime is zero or negative.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIItem_InstantMessage : MonoBehaviour
    {
        public float VisualTime = 2.0f;

        public UILabel UILabel_Info = null;

        void OnEnable()
        {
            if (0 < VisualTime)
            {
                StartCoroutine(EndVisual());
            }
        }

        public void SetMessage(string theInfo)
        {
            UILabel_Info.text = theInfo;
        }

        IEnumerator EndVisual()
        {
            yield return new WaitForSeconds(VisualTime);
            Destroy(this.gameObject);
        }
    }
}
