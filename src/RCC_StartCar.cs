/*
 * On start, enables control on the attached car controller, then calls its KillOrStartEngine
 * routine.
 */
using UnityEngine;

namespace BrinoTia
{
    public class RCC_StartCar : MonoBehaviour
    {
        void Start()
        {
            transform.GetComponent<RCCCarControllerV2>().canControl = true;
            transform.GetComponent<RCCCarControllerV2>().KillOrStartEngine();
        }
    }
}
