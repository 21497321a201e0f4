/*
 * Reusable title-and-text popup that hides itself VisualTime seconds after each enable. A zero or
 * negative VisualTime keeps it up until something else deactivates it. It is deactivated rather
 * than destroyed, so it can be shown again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrinoTia
{
    public class UIItem_Message : MonoBehaviour
    {
        public float VisualTime = 2.0f;

        public UILabel UILabel_Title = null;
        public UILabel UILabel_Info = null;

        void OnEnable()
        {
            if (0 < VisualTime)
            {
                StartCoroutine(EndVisual());
            }
        }

        public void SetMessage(string theTitle, string theInfo)
        {
            UILabel_Title.text = theTitle;
            UILabel_Info.text = theInfo;
        }

        IEnumerator EndVisual()
        {
            yield return new WaitForSeconds(VisualTime);
            this.gameObject.SetActive(false);
        }
    }
}
