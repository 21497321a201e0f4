/*
 * Shows a mini challenge prompt whose title and best value are set by callers. Clicking its button
 * starts the assigned challenge centre.
 */
using UnityEngine;

namespace BrinoTia
{
    public class UIGO_GP_MiniChallengeAsk_Manager : MonoBehaviour
    {
        public UILabel UILabel_Title = null;
        public UILabel UILabel_BestValue = null;
        public UIButton UIBtn_Challenge = null;

        /// <summary>
        /// Assigned from outside; while it is null, the challenge button click does nothing.
        /// </summary>
        public BaseMiniChallengeCentre MCCentre = null;

        // Use this for initialization
        void Start()
        {
            Init();
        }

        void Init()
        {
            UIEventListener.Get(UIBtn_Challenge.gameObject).onClick += Btn_Challenge_OnClick;
        }

        public void SetTitle(string theStr)
        {
            UILabel_Title.text = theStr;
        }

        public void SetBest(string theStr)
        {
            UILabel_BestValue.text = theStr;
        }

        void Btn_Challenge_OnClick(GameObject theGO)
        {
            if(null != MCCentre)
            {
                MCCentre.StartChallenge();
            }
        }
    }
}
