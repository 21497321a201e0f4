/*
 * Shows the upgrade state of each part slot of the vehicle currently in the view scene and opens
 * the per-part upgrade panel on click. PartItemArray index i stands for unit position i+1
 * throughout. Each OnEnable reads the viewed vehicle ID and refreshes the level labels and
 * new-markers. Start runs once, after the first OnEnable, and also tags each item with its index
 * and hooks its click handler.
 */
using UnityEngine;
using SQLite4Unity3d;
using static BrinoTia.DataManager;

namespace BrinoTia
{
	public class UIGO_VehicleUpgrade_Manager : MonoBehaviour 
	{
		public Transform[] PartItemArray;

		private int UpgradeVehicleID;

		/// <summary>
		/// Runs on every enable, so reopening the panel after a vehicle change shows that vehicle's
		/// slots.
		/// </summary>
		private void OnEnable()
		{
			UpgradeVehicleID = UIGO_MainScene_Manager.instance.UIGO_ViewScene_Manager.GetSceneVehicleID();
			for (int i = 0; i < PartItemArray.Length; i++) 
			{
				SetUnitItem(i);
			}
			SetAnyNew();
		}

		void Start()
		{
			Init();
		}

		private void Init()
		{
			InitPanel();
		}

		private void InitPanel()
		{
			InitAllUnitList();
		}

		private void InitAllUnitList()
		{
			for (int i = 0; i < PartItemArray.Length; i++) 
			{
				InitUnitItem(i);
			}
		}

		private void InitUnitItem(int theIndex)
		{
			// Out-of-range indexes are skipped. The click handler is added only here, and Start
			// runs once, so it is not added twice.
			if((0>theIndex)||(PartItemArray.Length<=theIndex)) return;
			SetUnitItem(theIndex);
			// The index is stored as a string for Btn_VehicleUnit_OnClick to parse back.
			PartItemArray[theIndex].GetComponent<UIGO_Param>().ParamArray = new string[]{ theIndex.ToString() };
			UIEventListener.Get(PartItemArray[theIndex].gameObject).onClick += Btn_VehicleUnit_OnClick;
		}

		private void SetUnitItem(int theIndex)
		{
			if((0>theIndex)||(PartItemArray.Length<=theIndex)) return;
			VehicleUpgradeSystemManager.VehicleUnitInfo CurrentVehicleUnitInfo = Game_Common.VehicleUpgradeSystemManager.GetVehicleUnitInfoByPos(UpgradeVehicleID, theIndex+1);
			PZB_VehicleInitUnitConfig currentPZB_VehicleInitUnitConfig = Game_Common.VehicleUpgradeSystemManager.GetPZB_VehicleInitUnitConfig(UpgradeVehicleID);
			// Below the slot's max level the label shows the level, e.g. " Lv 3"; at or above it,
			// the label shows "MAX".
			if(currentPZB_VehicleInitUnitConfig.GetPosUnitMaxLv(theIndex+1) > CurrentVehicleUnitInfo.UnitLv)
			{
				PartItemArray[theIndex].Find("Label").GetComponent<UILabel>().text = " Lv " + CurrentVehicleUnitInfo.UnitLv;
			}else
			{
				PartItemArray[theIndex].Find("Label").GetComponent<UILabel>().text = "MAX";
			}
			
		}

		public void Btn_VehicleUnit_OnClick(GameObject theGO)
		{
			// Converts the stored 0-based index to the 1-based unit position, e.g. "0" becomes 1.
			int theIndex = int.Parse(theGO.GetComponent<UIGO_Param>().ParamArray[0])+1;
			VehicleUpgradeSystemManager.VehicleUnitInfo CurrentVehicleUnitInfo = Game_Common.VehicleUpgradeSystemManager.GetVehicleUnitInfoByPos(UpgradeVehicleID, theIndex);
			PZB_VehicleInitUnitConfig currentPZB_VehicleInitUnitConfig = Game_Common.VehicleUpgradeSystemManager.GetPZB_VehicleInitUnitConfig(UpgradeVehicleID);
			// Slots already at max level do nothing on click.
			if(currentPZB_VehicleInitUnitConfig.GetPosUnitMaxLv(theIndex) > CurrentVehicleUnitInfo.UnitLv)
			{
				UIGO_MainScene_Manager.instance.UIGO_VehicleUnitUpgrade_Manager.ConfigVehicleUnit(UpgradeVehicleID, theIndex);
				UIGO_MainScene_Manager.instance.OpenPanelGO(UIGO_MainScene_Manager.instance.UIGO_VehicleUnitUpgrade_Manager.gameObject);
			}
		}

		private void SetAnyNew()
		{
			Game_Common.AnyNewSystemManager.NewVehicleUpgrade(UpgradeVehicleID);
			for (int i = 0; i < PartItemArray.Length; i++) 
			{
				// Clears every marker first; the two loops below then turn markers back on only
				// for this vehicle's listed positions.
				PartItemArray[i].gameObject.SendMessage("SwitchNewGO", false, SendMessageOptions.DontRequireReceiver);
			}
			for (int i = 0; i < Game_Common.AnyNewSystemManager.CanVehicleUnitUPList.Count; i++) 
			{
				if(UpgradeVehicleID != Game_Common.AnyNewSystemManager.CanVehicleUnitUPList[i].VehicleID) continue;
				// UnitPos is 1-based, so position 1 maps to PartItemArray[0].
				PartItemArray[Game_Common.AnyNewSystemManager.CanVehicleUnitUPList[i].UnitPos-1].gameObject.SendMessage("SwitchNewGO", true, SendMessageOptions.DontRequireReceiver);
			}
			for (int i = 0; i < Game_Common.AnyNewSystemManager.CanVehicleUnitMaterialInstallList.Count; i++) 
			{
				if(UpgradeVehicleID != Game_Common.AnyNewSystemManager.CanVehicleUnitMaterialInstallList[i].VehicleID) continue;
				PartItemArray[Game_Common.AnyNewSystemManager.CanVehicleUnitMaterialInstallList[i].UnitPos-1].gameObject.SendMessage("SwitchNewGO", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
