// Loads the game's prefabs from Resources.
using UnityEngine;

namespace BrinoTia
{
    public class ResourceSystemManager : MonoBehaviour
    {
        // 载具预制体
        public GameObject GetVehiclePrefab(string thePath)
        {
            // Resources.Load takes a path relative to a Resources folder, without extension, and
            // returns null when it finds no GameObject there.
            return Resources.Load<GameObject>(thePath);
        }

        // 载具展示预制体
        public GameObject GetVehicleViewPrefab(string thePath)
        {
            return Resources.Load<GameObject>(thePath);
        }
    }
}
