/*
 * Shows RPM, speed and gear on three labels and reports distance travelled to the gameplay
 * manager, using repeating coroutines started in Start.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RCCDashboardInputs))]
public class RCCNGUIDashboardDisplay : MonoBehaviour {


	private RCCDashboardInputs inputs;
	public UILabel RPMLabel;
	public UILabel KMHLabel;
	public UILabel GearLabel;
	void Start(){
		inputs = GetComponent<RCCDashboardInputs>();
		StartCoroutine("LateDisplay");
		StartCoroutine (KMUpdate());
	}
	IEnumerator LateDisplay(){

		while (true) {
			yield return new WaitForSeconds (0.04f);
			RPMLabel.text = inputs.RPM.ToString ("0");
			KMHLabel.text = inputs.KMH.ToString ("0");
			GearLabel.text = inputs.Gear >= 0 ? (inputs.Gear + 1).ToString("0") : "R";
		}

	}

	IEnumerator KMUpdate(){
		while (true) {
			yield return new WaitForSeconds (1);
			// This runs once a second, so KMH divided by 3600 is the kilometres covered in that
			// second. For example, 72 km/h adds 0.02.
			BrinoTia.BaseGameplayManager.instance.AddPlayerDis (inputs.KMH / 3600);
		}
	}
}
