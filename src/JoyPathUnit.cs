/*
 * Acts as a checkpoint of the joy-path challenge, with the same hidden, active and prepared states
 * as the follow-path unit, and reports the player vehicle's trigger entry to its
 * JoyPathUnitCentre.
 */
using UnityEngine;

namespace BrinoTia
{
    public class JoyPathUnit : MonoBehaviour 
    {
        public enum EJPState
        {
            UnActive,
            Active,
            Prepare
        }

        public GameObject ActiveGO;
        public GameObject PrepareGO;
        protected JoyPathUnitCentre JP_Centre;

        public virtual void SetCentre(JoyPathUnitCentre theCentre)
        {
            JP_Centre = theCentre;
        }

        public virtual void SetState(EJPState theType)
        {
            // Active and Prepare swap the two child visuals; UnActive deactivates the unit's own
            // GameObject.
            switch (theType)
            {
                case EJPState.Active:
                    SetActiveState();
                    break;
                case EJPState.Prepare:
                    SetPrepareState();
                    break;
				case EJPState.UnActive:
					gameObject.SetActive(false);
					break;
                default:
                    break;
            }
        }

        protected virtual void SetActiveState()
        {
            ActiveGO.gameObject.SetActive(true);
            PrepareGO.gameObject.SetActive(false);
        }

        protected virtual void SetPrepareState()
        {
            ActiveGO.gameObject.SetActive(false);
            PrepareGO.gameObject.SetActive(true);
        }

		void OnTriggerEnter(Collider theCollider)
		{
			// The root tag test accepts any collider under the player vehicle; without a centre
			// set, entry is ignored.
			if(theCollider.transform.root.CompareTag("Player") && null != JP_Centre)
			{
				JP_Centre.VehicleEnter(this);
			}
		}
    }
}
