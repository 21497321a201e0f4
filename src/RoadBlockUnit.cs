/*
 * A road block path unit that reports itself to its centre through VehicleEnter when the Player
 * root enters.
 */
using UnityEngine;

namespace BrinoTia
{
	public class RoadBlockUnit : DriveFollowPathUnit 
	{
        
        void OnTriggerEnter(Collider theCollider)
        {
            if(theCollider.transform.root.CompareTag("Player") && null != DFP_Centre)
            {
                DFP_Centre.VehicleEnter(this);
            }
        }
	}
}
