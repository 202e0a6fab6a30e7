/*
 * Drives the story progression as a state machine: Awake registers one state per ProgressionStates
 * value, each with enter, update and exit delegates, and starts in None. Transitions come from the
 * [Signal] methods and from GotSculpture and GotTesla; the enter and exit delegates show and hide
 * scene objects such as briefings, characters and titles. Every update delegate returns false and
 * every enter and exit delegate returns true.
 */
using UnityEngine;

public class ProgressionManager : StateBehaviour {
	
	public static ProgressionManager Me;
	
	public enum ProgressionStates
	{
		None = 0,
		Mission = 1,
		Sculpture = 2,
		TeslaCoil = 3,
		Lunch = 4,
		GetMeg = 5,
		Victory = 6
	}
	
	public ProgressionStates State {
		get {
			// Any index at or below zero reads as None; others are cast straight to the enum.
			if(sm.currentStateIndex > 0) return (ProgressionStates) sm.currentStateIndex;
			return ProgressionStates.None;
		}
		
		private set {	
			sm.ChangeState((int)value);
		}
	}
	
	/// <summary>
	/// Scene objects toggled by the enter and exit delegates; all must be assigned, since each is
	/// used without a null check.
	/// </summary>
	public GameObject MuBriefing, MuNameConversation, MuGoGetMeg, MuVictorySpeech, NinjasBySculpture, ParkSculpture, VictoryTitle, MegAtWork, MegAtPlay, NinjasByTesla;

	void Awake() {
	
		Me = this;
		
		sm.AddState(new State(
			(int)ProgressionStates.None,
			new StateDelegate(enterNONE),
			new StateDelegate(updateNONE),
			new StateDelegate(exitNONE)));
		
		sm.AddState(new State(
			(int)ProgressionStates.Mission,
			new StateDelegate(enterMISSION),
			new StateDelegate(updateMISSION),
			new StateDelegate(exitMISSION)));
		
		sm.AddState(new State(
			(int)ProgressionStates.Sculpture,
			new StateDelegate(enterSCULPTURE),
			new StateDelegate(updateSCULPTURE),
			new StateDelegate(exitSCULPTURE)));
		
		sm.AddState(new State(
			(int)ProgressionStates.Lunch,
			new StateDelegate(enterLUNCH),
			new StateDelegate(updateLUNCH),
			new StateDelegate(exitLUNCH)));

		sm.AddState(new State(
			(int)ProgressionStates.GetMeg,
			new StateDelegate(enterMEG),
			new StateDelegate(updateMEG),
			new StateDelegate(exitMEG)));
		
		sm.AddState(new State(
			(int)ProgressionStates.TeslaCoil,
			new StateDelegate(enterTESLA),
			new StateDelegate(updateTESLA),
			new StateDelegate(exitTESLA)));
		
		sm.AddState(new State(
			(int)ProgressionStates.Victory,
			new StateDelegate(enterVICTORY),
			new StateDelegate(updateVICTORY),
			new StateDelegate(exitVICTORY)));

		sm.ChangeState((int)ProgressionStates.None);
	}

	void Start () {
		Init();
	}
	
	void Update () {
	}
	
	public void Init()
	{
	}

	
	#region States
	/// <summary>
	/// Private methods like these can still be reached by name through Unity's SendMessage, which
	/// Signal.Invoke uses.
	/// </summary>
	[Signal]
	void ToMission() {
		sm.ChangeState((int)ProgressionStates.Mission);
		Debug.Log("ToMISSION");
	}
	
	[Signal]
	void ToSculpture() {
		sm.ChangeState((int)ProgressionStates.Sculpture);
		Debug.Log("ToSCULPTURE");
	}
	
	[Signal]
	void ToGetMeg() {
		
		sm.ChangeState((int)ProgressionStates.GetMeg);
		Debug.Log("ToGETMEG");
	}
	
	[Signal]
	void ToTesla() {
		
		sm.ChangeState((int)ProgressionStates.TeslaCoil);
		Debug.Log("ToTESLA");
	}
	
	[Signal]
	void ToVictory() {
		
		sm.ChangeState((int)ProgressionStates.Victory);
		Debug.Log("ToVICTORY");
	}
	
	
	/// <summary>
	/// Called by SculptureLeaveBattle when leaving that battle; moves straight to GetMeg.
	/// </summary>
	public void GotSculpture() {
		
		sm.ChangeState((int)ProgressionStates.GetMeg);
	}
	
	/// <summary>
	/// Called by TeslaLeaveBattle; moves to Lunch, whose enter delegate changes nothing in the
	/// scene.
	/// </summary>
	public void GotTesla() {
		sm.ChangeState((int)ProgressionStates.Lunch);
	}
	#endregion
	#region None
	bool enterNONE() {
		return true;
	}
	
	bool updateNONE() {
		return false;
	}
	
	bool exitNONE() {
		
		return true;
	}
	#endregion
	#region Mission
	bool enterMISSION() {
		MuBriefing.SetActive(true);
	
		MuNameConversation.SetActive(false);
		
		Debug.Log("EnterMISSION");
		return true;
	}
	
	bool updateMISSION() {
		return false;
	}
	
	bool exitMISSION() {
		
		return true;
	}
	#endregion
	#region Sculpture
	bool enterSCULPTURE() {
		NinjasBySculpture.SetActive(true);
		return true;
	}
	
	bool updateSCULPTURE() {
		return false;
	}
	
	/// <summary>
	/// Clears the briefing, the ninjas and the park sculpture together when the Sculpture state is
	/// left.
	/// </summary>
	bool exitSCULPTURE() {
		
		MuBriefing.SetActive(false);
		NinjasBySculpture.SetActive(false);
		
		ParkSculpture.SetActive(false);
		
		return true;
	}
	#endregion
	#region Lunch
	bool enterLUNCH() {
		return true;
	}
	
	bool updateLUNCH() {
		return false;
	}
	
	bool exitLUNCH() {
		
		return true;
	}
	#endregion
	#region Victory
	bool enterVICTORY() {
	
		VictoryTitle.SetActive(true);
		MuNameConversation.SetActive(true);
		Debug.Log("EnterVICTORY");
		return true;
	}
	
	bool updateVICTORY() {
		return false;
	}
	
	bool exitVICTORY() {

		return true;
	}
	#endregion
	#region Meg
	/// <summary>
	/// MegAtPlay stays on until the Tesla state is exited.
	/// </summary>
	bool enterMEG() {
		MuGoGetMeg.SetActive(true);
		MegAtWork.SetActive(false);
		MegAtPlay.SetActive(true);
		return true;
	}
	
	bool updateMEG() {
		return false;
	}
	
	bool exitMEG() {
		
		return true;
	}
	#endregion
	#region Tesla
	bool enterTESLA() {
	
		NinjasByTesla.SetActive(true);
	
		return true;
	}
	
	bool updateTESLA() {
		return false;
	}
	
	/// <summary>
	/// MuVictorySpeech is shown on leaving TeslaCoil, not on entering Victory, which only shows
	/// VictoryTitle and MuNameConversation.
	/// </summary>
	bool exitTESLA() {
		
		MegAtPlay.SetActive(false);
		NinjasByTesla.SetActive(false);
		
		MuVictorySpeech.SetActive(true);
		
		return true;
	}
	#endregion

}
