/*
 * Signal handler: GotSculpture advances progression to GetMeg, then ToOverworld runs.
 */
using UnityEngine;

public class SculptureLeaveBattle : MonoBehaviour {
	
	[Signal]
	void LeaveBattle() {
		
		ProgressionManager.Me.GotSculpture();
		GameManager.Instance.ToOverworld();
	}
}
