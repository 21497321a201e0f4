/*
 * When the Player root touches this obstacle, it records itself on the centre before failing the
 * challenge, so a continue can hide it.
 */
using UnityEngine;

namespace BrinoTia
{
    public class RoadBlockObstacle : MonoBehaviour
    {
        public RoadBlockUnitCentre MC_Centre;
        
        void OnTriggerEnter(Collider theCollider)
        {
            if(theCollider.transform.root.CompareTag("Player") && null != MC_Centre)
            {
                MC_Centre.SetColliderObstacle(this);
                MC_Centre.ChallengeFail();
            }
        }
    }
}
