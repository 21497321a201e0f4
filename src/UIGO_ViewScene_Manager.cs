/*
 * Shows one vehicle model at VehiclePos and its performance figures in the main scene. Start
 * spawns the player's current vehicle through SetVehicle, which also records ViewVehicleID for
 * other panels to read through GetSceneVehicleID. RefreshVehicleInfo fills the speed, acceleration
 * and brake slots (indexes 0, 1 and 2) and their total. ShowVehicleInfoUp briefly swaps slots for
 * gain labels, and a coroutine restores the normal view 1.2 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static BrinoTia.DataManager;
using LitJson;

namespace BrinoTia
{
	public class UIGO_ViewScene_Manager : MonoBehaviour 
	{
		public Transform VehiclePos;
		public GameObject VehicleInfoGO;
		public UILabel UILabel_TotalPI;
		public List<UIWidget> UIWidget_P_List;
		public List<UILabel> UILabel_UP_List;

		private int ViewVehicleID;
		private GameObject VehicleGO;

		void Start () 
		{
			Init();
		}

		void Init()
		{
			SpawnPlayerCurrentVehicle();
		}

		public void SpawnPlayerCurrentVehicle()
		{
			SetVehicle(Game_Common.PlayerDataSystemManager.GetCurrentVehicleID());
		}

		public int GetSceneVehicleID()
		{
			return ViewVehicleID;
		}

		public void SetVehicle(int theID)
		{
			// Setting the ID already shown does nothing; since ViewVehicleID starts at 0, a first
			// call with ID 0 returns here.
			if(ViewVehicleID == theID) return;
			ViewVehicleID = theID;
			// The previous model is destroyed before the new one is made. The ID is stored even if
			// no model comes back, and in that case the info is not refreshed.
			QY_Utility.DestroyAllChildren(VehiclePos.gameObject);
			VehicleGO = Game_Common.VehicleSystemManager.GenerateVehicleView(theID);
			if(null != VehicleGO)
			{
				// Resets the local transform so the model sits at VehiclePos with unit scale and
				// no rotation.
				VehicleGO.transform.parent = VehiclePos;
				VehicleGO.transform.localPosition = Vector3.zero;
				VehicleGO.transform.localScale = new Vector3(1,1,1);
				VehicleGO.transform.localEulerAngles = Vector3.zero;
				RefreshVehicleInfo();
			}
		}

		public void SwitchVehicleInfo(bool theIsShow)
		{
			VehicleInfoGO.SetActive(theIsShow);
		}

		public void RefreshVehicleInfo()
		{
			DataSetPZB_UnitPerformanceImprovement currentVehicleFinalPerformanceInfo;
			currentVehicleFinalPerformanceInfo = Game_Common.VehicleUpgradeSystemManager.GetVehicleFinalPerformanceDisplay(ViewVehicleID);
			UIWidget_P_List[0].transform.Find("Label_P").GetComponent<UILabel>().text = "" + (int)(currentVehicleFinalPerformanceInfo.MaxSpeed);
			UIWidget_P_List[1].transform.Find("Label_P").GetComponent<UILabel>().text = "" + (int)(currentVehicleFinalPerformanceInfo.Accelerate);
			UIWidget_P_List[2].transform.Find("Label_P").GetComponent<UILabel>().text = "" + (int)(currentVehicleFinalPerformanceInfo.Brake);
			// Each figure and the total are truncated separately, so 120.6, 80.7 and 60.9 show as
			// 120, 80 and 60 with a total of 262.
			UILabel_TotalPI.text = "" + (int)(currentVehicleFinalPerformanceInfo.MaxSpeed+currentVehicleFinalPerformanceInfo.Accelerate+currentVehicleFinalPerformanceInfo.Brake);
			for (int i = 0; i < UILabel_UP_List.Count; i++) 
			{
				UILabel_UP_List[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < UIWidget_P_List.Count; i++) 
			{
				UIWidget_P_List[i].gameObject.SetActive(true);
			}
		}

		public void ShowVehicleInfoUp(DataSetPZB_UnitPerformanceImprovement theDataSetPZB_UPI)
		{
			if(theDataSetPZB_UPI.MaxSpeed > 0)
			{
				// Only positive gains are shown, each scaled by its own parameter; e.g. a brake
				// gain of 2 with Param_C 3.5 shows "7".
				ShowVehicleInfoUp(0,theDataSetPZB_UPI.MaxSpeed*Game_Common.VehicleUpgradeSystemManager.VPDParam.Param_A);
			}
			if(theDataSetPZB_UPI.Accelerate > 0)
			{
				ShowVehicleInfoUp(1,theDataSetPZB_UPI.Accelerate*Game_Common.VehicleUpgradeSystemManager.VPDParam.Param_B);
			}
			if(theDataSetPZB_UPI.Brake > 0)
			{
				ShowVehicleInfoUp(2,theDataSetPZB_UPI.Brake*Game_Common.VehicleUpgradeSystemManager.VPDParam.Param_C);
			}
		}

		public void ShowVehicleInfoUp(int theIndex, double theUPNum)
		{
			UIWidget_P_List[theIndex].gameObject.SetActive(false);
			UILabel_UP_List[theIndex].text = "" + (int)(theUPNum);
			UILabel_UP_List[theIndex].gameObject.SetActive(true);
			// Each call starts its own restore coroutine, so three gains lead to three refreshes
			// after 1.2 s.
			StartCoroutine(ShowVehicleInfoUpCoroutine());
		}

		IEnumerator ShowVehicleInfoUpCoroutine()
		{
			yield return new WaitForSeconds(1.2F);
			RefreshVehicleInfo();
		}
	}
}
