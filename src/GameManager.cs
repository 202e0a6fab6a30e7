/*
 * Controls the game's states: Awake registers this object as Instance and builds two state
 * machines. One covers the five game states; the other is an on/off menu whose entry sets
 * timeScalar to 0 and whose exit sets it back to 1. The To... methods switch game state. The enter
 * and exit handlers enable or disable the player mover and its camera, hide the player during
 * battle and start the battle coroutine. Init makes sure a camera, a Helper and an
 * InterfaceManager exist, creating missing ones from prefabs.
 */
using UnityEngine;

public class GameManager : StateBehaviour
{
	public Helper helperPrefab;
	public InterfaceManager interfacePrefab;
	public Camera camPrefab;
	public PlayerMover playerPrefab;

	public static GameManager Instance = null;
	public GameStates State
	{
		get {
			// Index 0 and any negative index both read as None.
			if (sm.currentStateIndex > 0)
				return (GameStates)sm.currentStateIndex;
			else
				return GameStates.None;
		}

		private set { sm.ChangeState((int)value); }
	}

	public Camera cam;

	private Speaker _currentSpeaker;
	
	public enum GameStates
	{
		None=0,
		Title=1,
		Overworld=2,
		Conversation=3,
		Battle=4,
	}

	private StateMachine _menuSM = new StateMachine();
	public enum MenuStates
	{
		Off,
		On,
	}
	public float timeScalar = 1;

	void Awake()
	{
		Instance = this;
		
		sm.AddState(new State((int)GameStates.None, enterNONE, updateNONE, exitNONE));
		sm.AddState(new State((int)GameStates.Title, enterTITLE, updateTITLE, exitTITLE));
		sm.AddState(new State((int)GameStates.Overworld, enterOVERWORLD, updateOVERWORLD, exitOVERWORLD));
		sm.AddState(new State((int)GameStates.Conversation, enterCONVERSATION, updateCONVERSATION, exitCONVERSATION));
		sm.AddState(new State((int)GameStates.Battle, enterBATTLE, updateBATTLE, exitBATTLE));
		
		sm.ChangeState((int)GameStates.None);



		_menuSM.AddState(new State((int)MenuStates.Off, enterMENUOFF, updateMENUOFF, exitMENUOFF));
		_menuSM.AddState(new State((int)MenuStates.On, enterMENUON, updateMENUON, exitMENUON));

		_menuSM.ChangeState((int)MenuStates.Off);
	}
	
	void Start ()
	{
		Init();
	}

	void Update()
	{
		// Backquote toggles the cursor lock at any time, overriding what the states set.
		if (Input.GetKeyDown(KeyCode.BackQuote))
		{
			Screen.lockCursor = !Screen.lockCursor;
		}
	}
	
	public void Init()
	{
		// Camera
		cam = Camera.main;
		// The prefab camera is used only when the scene has no main camera.
		if (cam == null)
		{
			var tempCamGO = (GameObject)Instantiate(camPrefab.gameObject);
			cam = tempCamGO.camera;
		}
		
		// Helper.Me and InterfaceManager.Instance are how existing instances are detected, so only
		// missing ones are created.
		if (Helper.Me == null)
		{
			Instantiate(helperPrefab.gameObject);
		}
		
		if (InterfaceManager.Instance == null)
		{
			Instantiate(interfacePrefab.gameObject);
		}
	}

	public void ToOverworld(Transform spawnPoint)
	{
		// The player is spawned at the spawn point only when none exists; an existing player stays
		// where it is.
		if (PlayerMover.Instance == null)
		{
			Instantiate(playerPrefab.gameObject, spawnPoint.position, spawnPoint.rotation);
		}
		ToOverworld();
	}

	public void ToOverworld()
	{
		sm.ChangeState((int)GameStates.Overworld);
	}

	public bool ToConversation(Speaker spk)
	{
		// Only one conversation at a time: another request returns false until exitCONVERSATION
		// clears _currentSpeaker.
		if (_currentSpeaker == null)
		{
			_currentSpeaker = spk;
			sm.ChangeState((int)GameStates.Conversation);
			return true;
		}
		return false;
	}

	public void ToBattle(BattleManager bm)
	{
		// Active must be set before the state change, because enterBATTLE starts
		// BattleManager.Active.Battle.
		BattleManager.Active = bm;
		sm.ChangeState((int)GameStates.Battle);
	}

	public void ToTitle()
	{
		sm.ChangeState((int)GameStates.Title);
	}

	#region State Delegates

	bool enterNONE()
	{
		return true;
	}
	bool updateNONE()
	{
		return false;
	}
	bool exitNONE()
	{
		return true;
	}
	
	bool enterTITLE()
	{
		return true;
	}
	bool updateTITLE()
	{
		return false;
	}
	bool exitTITLE()
	{
		return true;
	}

	bool enterOVERWORLD()
	{
		Screen.lockCursor = true;

		if (PlayerMover.Instance != null)
		{
			PlayerMover.Instance.enabled = true;
			PlayerMover.Instance.cam.enabled = true;
			PlayerMover.Instance.cam.CatchCam();
			PlayerMover.Instance.velocity = Vector3.zero;
		}
		return true;
	}
	bool updateOVERWORLD()
	{
		return false;
	}
	bool exitOVERWORLD()
	{
		if (PlayerMover.Instance != null)
		{
			PlayerMover.Instance.enabled = false;
			PlayerMover.Instance.cam.ReleaseCam();
			PlayerMover.Instance.cam.enabled = false;
		}
		return true;
	}

	bool enterCONVERSATION()
	{
		PlayerMover.Instance.animator.SetFloat("Speed", 0);
		return true;
	}
	bool updateCONVERSATION()
	{
		return false;
	}
	bool exitCONVERSATION()
	{
		_currentSpeaker = null;
		return true;
	}


	bool enterBATTLE()
	{
		if (PlayerMover.Instance != null)
		{
			PlayerMover.Instance.gameObject.SetActive(false);
		}
		// The outer battle coroutine runs on this GameManager; the rounds it starts run on the
		// BattleManager.
		StartCoroutine(BattleManager.Active.Battle());
		return true;
	}
	bool updateBATTLE()
	{
		return false;
	}
	bool exitBATTLE()
	{
		if (PlayerMover.Instance != null)
		{
			PlayerMover.Instance.gameObject.SetActive(true);
		}
		return true;
	}

	bool enterMENUON()
	{
		timeScalar = 0;
		return true;
	}
	bool updateMENUON()
	{
		return false;
	}
	bool exitMENUON()
	{
		timeScalar = 1;
		return true;
	}

	bool enterMENUOFF()
	{
		return true;
	}
	bool updateMENUOFF()
	{
		return false;
	}
	bool exitMENUOFF()
	{
		return true;
	}

	#endregion
}
