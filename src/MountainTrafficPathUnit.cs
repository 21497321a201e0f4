using UnityEngine;

namespace BrinoTia
{
	/// <summary>
	/// Only a type for mountain-traffic path units; all behaviour comes from DriveFollowPathUnit.
	/// </summary>
	public class MountainTrafficPathUnit : DriveFollowPathUnit 
	{
		// Use this for initialization
		void Start () 
		{
		
		}
		
		// Update is called once per frame
		void Update () 
		{
		
		}
	}
}
