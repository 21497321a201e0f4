/*
 * Acts as one checkpoint of a follow-the-path challenge: its centre switches it between hidden,
 * active and prepared looks, and when the player's vehicle drives into its trigger collider it
 * reports itself to that centre.
 */
using UnityEngine;

namespace BrinoTia
{
	/// <summary>
	/// DriveFollowPath Unit for Mini Challenge
	/// </summary>
    public class DriveFollowPathUnit : MonoBehaviour 
    {
        public enum EDFPState
        {
            UnActive,
            Active,
            Prepare
        }

        public GameObject ActiveGO;
        public GameObject PrepareGO;
        protected DriveFollowPathUnitCentre DFP_Centre;

        public virtual void SetCentre(DriveFollowPathUnitCentre theCentre)
        {
            DFP_Centre = theCentre;
        }

        public virtual void SetState(EDFPState theType)
        {
            // Active and Prepare swap which child visual is shown; UnActive hides the whole unit,
            // children included.
            switch (theType)
            {
                case EDFPState.Active:
                    SetActiveState();
                    break;
                case EDFPState.Prepare:
                    SetPrepareState();
                    break;
				case EDFPState.UnActive:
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
			// Checking the root's tag lets any collider in the player vehicle's hierarchy count; a
			// unit with no centre set ignores entries.
			if(theCollider.transform.root.CompareTag("Player") && null != DFP_Centre)
			{
				DFP_Centre.VehicleEnter(this);
			}
		}
    }
}
