/*
 * Offers and withdraws a challenge: the Player root entering passes this trigger to
 * OpenChallengeAsk, and leaving calls CancelChallengeAsk.
 */
using UnityEngine;

namespace BrinoTia
{
    public class MiniChallengeTrigger : MonoBehaviour
    {
        public BaseMiniChallengeCentre MCCentre;
        
        void OnTriggerEnter(Collider theCollider)
        {
            if(theCollider.transform.root.CompareTag("Player") && null != MCCentre)
            {
                // The centres shown keep this trigger as MCTrigger and set its object active again
                // on completion.
                MCCentre.OpenChallengeAsk(this);
            }
        }
        
        void OnTriggerExit(Collider theCollider)
        {
            if(theCollider.transform.root.CompareTag("Player") && null != MCCentre)
            {
                MCCentre.CancelChallengeAsk();
            }
        }
    }
}
