using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The place a battle is fought: team 1 stands in a row behind the stage's centre, team 2 in a row
/// ahead of it, turned to face team 1.
/// </summary>
public class BattleStage : MonoBehaviour
{
	public float teamDistance = 6;
	public float spacing = 3;

	public GameObject missPrefab;

	private List<BattleCharacter> _characters = new List<BattleCharacter>();

	public void AddToStage(int team, List<BattleCharacter> characters)
	{
		float side = team == 1 ? -teamDistance : teamDistance;
		var facing = team == 1 ? transform.rotation : transform.rotation * Quaternion.Euler(0, 180, 0);
		for (int i = 0; i < characters.Count; i++)
		{
			var t = characters[i].transform;
			t.position = transform.position + transform.forward * side + transform.right * ((i - (characters.Count - 1) / 2f) * spacing);
			t.rotation = facing;
			_characters.Add(characters[i]);
		}
	}

	public void Init()
	{
		gameObject.SetActive(true);
	}

	public void ClearStage()
	{
		gameObject.SetActive(false);
		_characters.Clear();
	}

	public void PlayMisses(BattleCharacter[] targets)
	{
		foreach (var bc in targets)
		{
			var go = (GameObject)Instantiate(missPrefab);
			go.transform.position = bc.transform.position;
			go.transform.eulerAngles = new Vector3(-90, 0, 0);
			go.GetComponent<ParticleSystem>().Play();
		}
	}
}
