// Sound service; nothing in the game plays sound yet, so it only takes its place in the init order.
using UnityEngine;

namespace BrinoTia
{
    public class AudioSystemManager : MonoBehaviour
    {
        public void Init()
        {
            // No sounds to prepare.
        }
    }
}
