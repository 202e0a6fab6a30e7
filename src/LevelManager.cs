/*
 * On scene start, creates the GameManager from its prefab if none exists. If the game has no state
 * yet, it enters Overworld at this object's transform or Title, per startupState.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
	public GameManager managerPrefab;
	public GameManager.GameStates startupState;
	
	void Start ()
	{
		var gm = GameManager.Instance;
		
		if (gm == null)
		{
			var go = (GameObject)Instantiate(managerPrefab.gameObject);
			gm = go.GetComponent<GameManager>();
			gm.Init();
		}
		
		if (gm.State == GameManager.GameStates.None)
		{
			if (startupState == GameManager.GameStates.Overworld)
			{
				gm.ToOverworld(transform);
			}
			else if (startupState == GameManager.GameStates.Title)
			{
				gm.ToTitle();
			}
		}
	}
}
