/*
 * Reports one overtake per arming when the player's vehicle enters this trigger, messaging the
 * mini-challenge centre if one exists. ReSet rearms it and zeroes the parent's local rotation.
 */
using UnityEngine;

namespace BrinoTia
{
    public class VehicleOvertake : MonoBehaviour
    {
        bool IsOvertaked = false;

        public void ReSet()
        {
            IsOvertaked = false;
            transform.parent.localRotation = Quaternion.identity;
        }

        private void OnTriggerEnter(Collider theCollider)
        {
            if (theCollider.transform.root.CompareTag("Player"))
            {
                if (!IsOvertaked)
                {
					BaseMiniChallengeCentre mcc = BaseGameplayManager.instance.GetMCCentre();
					// The flag is set before the null check, so the overtake is used up even when
					// no centre is active.
					IsOvertaked = true;
					if (null != mcc)
					{
						mcc.gameObject.SendMessage("VehicleOvertake", SendMessageOptions.DontRequireReceiver);
					}
                }
            }
        }
    }
}
