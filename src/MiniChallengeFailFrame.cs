/*
 * Fails the linked centre's challenge as soon as a collider whose root is tagged Player enters
 * this trigger.
 */
using UnityEngine;

namespace BrinoTia
{
    public class MiniChallengeFailFrame : MonoBehaviour
    {
        public BaseMiniChallengeCentre MC_Centre;
        
        void OnTriggerEnter(Collider theCollider)
        {
            if(theCollider.transform.root.CompareTag("Player") && null != MC_Centre)
            {
                MC_Centre.ChallengeFail();
            }
        }
    }
}
