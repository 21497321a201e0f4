/*
 * Steers an AI-flagged vehicle along waypoints handed out by the gameplay manager. Init must run
 * first; until it does, FixedUpdate returns early. On each physics step it moves to the next
 * waypoint once within one unit on the horizontal plane, then drives at full throttle.
 */
using UnityEngine;

namespace BrinoTia
{
    public class PoliceVehicleAI : MonoBehaviour
    {
        RCCCarControllerV2 VehicleController;

		GameObject TargetGO;

        public void Init()
        {
            VehicleController = transform.GetComponent<RCCCarControllerV2>();
            VehicleController.mobileController = false;
            VehicleController.AIController = true;

            TargetGO = (BaseGameplayManager.instance as SmashyMode_GameplayManager).GetNextPlayerWPGO(TargetGO);
        }
        void FixedUpdate()
        {
			if (null == VehicleController) {
				return;
			}

            float distToWp = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(TargetGO.transform.position.x, TargetGO.transform.position.z));
            if (distToWp <= 1)
            {
                TargetGO = (BaseGameplayManager.instance as SmashyMode_GameplayManager).GetNextPlayerWPGO(TargetGO);
            }
            AIDrive();
        }
        void AIDrive()
        {
			// Steering is the target's sideways offset in the car's local space, times 1.5. A
			// target 0.4 units to the right gives 0.6, and anything beyond about 0.67 units hits
			// the limit of 1.
			float inputValue = Mathf.Clamp(transform.InverseTransformDirection (TargetGO.transform.position - transform.position).x * 1.5f, -1f, 1f);
			inputValue = Mathf.Clamp(inputValue, -1, 1);
			VehicleController.steerInput = inputValue;

			VehicleController.gasInput = 1;
			VehicleController.brakeInput = 0;
        }
    }
}
