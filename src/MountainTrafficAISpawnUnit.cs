/*
 * Marks one checkpoint of the mountain traffic challenge. While Active, it waits for the player to
 * drive out, which tells the centre to advance and turns this unit UnActive. While UnActive, it
 * hides any AI vehicle root that enters it. SUIndex, set by the centre, decides where newly
 * spawned traffic is placed.
 */
using UnityEngine;

namespace BrinoTia
{
    public class MountainTrafficAISpawnUnit : MonoBehaviour
    {
        public enum EMTSUState
        {
            UnActive,
            Active
        }
        
        protected MountainTrafficUnitCentre MT_Centre;
        
        public EMTSUState EMTSUType;
        
        public int SUIndex;
        
        public virtual void SetCentre(MountainTrafficUnitCentre theCentre)
        {
            MT_Centre = theCentre;
        }
        
        public virtual void SetState(EMTSUState theType)
        {
            switch(theType)
            {
                case EMTSUState.Active:
                    EMTSUType = theType;
                    break;
                case EMTSUState.UnActive:
                    EMTSUType = theType;
                    break;
            }
        }
        
        void OnTriggerEnter(Collider theCollider)
        {
            // Only UnActive units remove AI, so traffic is taken out at units the player has
            // already passed and at the first unit, which starts UnActive.
            if(theCollider.transform.root.CompareTag("AI") && null != MT_Centre && EMTSUState.UnActive == EMTSUType)
            {
                MT_Centre.AIEnter(theCollider.transform.root.gameObject);
            }
        }
        
        void OnTriggerExit(Collider theCollider)
        {
            if(theCollider.transform.root.CompareTag("Player") && null != MT_Centre && EMTSUState.Active == EMTSUType)
            {
                MT_Centre.PlayerExit();
                
                SetState(EMTSUState.UnActive);
            }
        }
    }
}
