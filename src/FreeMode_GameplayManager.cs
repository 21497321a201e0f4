/*
 * A MonoBehaviour whose Start and Update hooks contain no code.
 */
using UnityEngine;

namespace BrinoTia
{
    // 自由模式
    public class FreeMode_GameplayManager : MonoBehaviour
    {
        void Start()
        {
        
        }

        void Update()
        {
        
        }
    }
}
