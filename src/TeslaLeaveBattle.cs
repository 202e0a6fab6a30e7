/*
 * Signal handler: GotTesla advances progression to Lunch, then ToOverworld runs.
 */
using UnityEngine;

public class TeslaLeaveBattle : MonoBehaviour {

	[Signal]
	void LeaveBattle() {
		
		ProgressionManager.Me.GotTesla();
		GameManager.Instance.ToOverworld();
	}
}
