/*
 * Builds and toggles the battle screen: status panels for enemy and own characters, a pool of
 * attack entries, a lazily made result message, round-end buttons and four banners. Setup methods
 * instantiate panels from a prefab, wire clicks to BattleManager.Active, and leave the grid hidden
 * until a Show call; Show methods reveal a group and set clickability, Hide methods only
 * deactivate. Cleanup destroys the created panels, entries and result object and clears the
 * round-end handlers, so the next battle starts with empty lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BattleUIManager : MonoBehaviour {
	
	public GameObject characterStatusPrefab;
	public UIGrid enemyStatusRoot;
	public UIGrid ownStatusRoot;
	
	/// <summary>
	/// Panels are kept in creation order, matching the character lists passed to the setup methods;
	/// Cleanup empties them.
	/// </summary>
	public List<BattleCharacterStatusUI> enemyStatusUIs = new List<BattleCharacterStatusUI>();
	public List<BattleCharacterStatusUI> ownStatusUIs = new List<BattleCharacterStatusUI>();
	
	
	public GameObject battleResultPrefab;
	BattleAttackResultUI _battleResultInstance;
	public Transform battleResultRoot;
	
	public void Cleanup ()
	{
		foreach(var status in enemyStatusUIs) {
			Destroy(status.gameObject);
		}
		enemyStatusUIs.Clear();
		
		foreach(var status in ownStatusUIs) {
			Destroy(status.gameObject);
		}
		ownStatusUIs.Clear();

		Destroy(_battleResultInstance.gameObject);
		
		foreach(var attack in _attacks) {
			Destroy(attack.gameObject);
		}
		
		_attacks.Clear();
			
		continueButton.onClick.Clear();
		runAwayButton.onClick.Clear();
		
		// Roots and banners stay in the scene and are only hidden, ready for the next setup and
		// show calls.
		enemyStatusRoot.gameObject.SetActive(false);
		ownStatusRoot.gameObject.SetActive(false);
		attackRoot.gameObject.SetActive(false);
		roundEndRoot.gameObject.SetActive(false);
		
		fightStart.SetActive(false);
		victory.SetActive(false);
		defeat.SetActive(false);
		runAway.SetActive(false);
	}
	
	public GameObject fightStart, victory, defeat, runAway;
	
	public void ShowFightStart()
	{
		fightStart.SetActive(true);
	}
	
	public void HideFightStart()
	{
		fightStart.SetActive(false);
	}
	
	public void ShowVictory()
	{
		victory.SetActive(true);
	}
	
	public void HideVictory()
	{
		victory.SetActive(false);
	}
	
	public void ShowDefeat()
	{
		defeat.SetActive(true);
	}
	
	public void HideDefeat()
	{
		defeat.SetActive(false);
	}
	
	public void ShowRunAway()
	{
		runAway.SetActive(true);
	}
	
	public void HideRunAway()
	{
		runAway.SetActive(false);
	}

	public void SetupEnemyButtons(List<BattleCharacter> bcs)
	{
		foreach(BattleCharacter bc in bcs) {
			// One panel is created per character; each click goes to OnPickCharacter of the
			// BattleManager that is Active at this moment, not one set later.
			GameObject btn = (GameObject) GameObject.Instantiate(characterStatusPrefab);
			
			btn.transform.ParentAndZero(enemyStatusRoot.transform);
			
			var button = btn.GetComponent<UIButton>();
			button.onClick.Add(new EventDelegate(BattleManager.Active.OnPickCharacter));
			
			var status = btn.GetComponent<BattleCharacterStatusUI>();
			status.SetTarget(bc);
			
			enemyStatusUIs.Add(status);
		}
		
		// Layout happens once here; the grid then stays hidden until ShowEnemyButtons.
		enemyStatusRoot.Reposition();
		
		
		enemyStatusRoot.gameObject.SetActive(false);
	}

	public void ShowEnemyButtons(bool asButton)
	{	
		enemyStatusRoot.gameObject.SetActive(true);
		
		foreach(var status in enemyStatusUIs) {
			
			// A knocked-out character is never clickable; others are clickable only when asButton
			// is true, so false shows the panels as read-only status.
			if(status.target.numbers.IsKO) status.collider.enabled = false;
			else status.collider.enabled = asButton;
		}
	}

	public void HideEnemyButtons()
	{
		enemyStatusRoot.gameObject.SetActive(false);
		
	}
	
	
	public void SetupOwnButtons(List<BattleCharacter> bcs)
	{
		foreach(BattleCharacter bc in bcs) {
			GameObject btn = (GameObject) GameObject.Instantiate(characterStatusPrefab);
			
			btn.transform.ParentAndZero(ownStatusRoot.transform);
			
			var button = btn.GetComponent<UIButton>();
			button.onClick.Add(new EventDelegate(BattleManager.Active.OnPickCharacter));
			
			var status = btn.GetComponent<BattleCharacterStatusUI>();
			status.SetTarget(bc);
			
			ownStatusUIs.Add(status);
		}
		
		ownStatusRoot.Reposition();

		ownStatusRoot.gameObject.SetActive(false);
	}

	public void ShowOwnButtons(bool asButton)
	{
		ownStatusRoot.gameObject.SetActive(true);
		
		foreach(var status in ownStatusUIs) {
			
			if(status.target.numbers.IsKO) status.collider.enabled = false;
			else status.collider.enabled = asButton;
		}
	}

	public void HideOwnButtons()
	{
		ownStatusRoot.gameObject.SetActive(false);
	}

	public void ShowBattleResult(string text)
	{
		// The instance is made once and then only reactivated; HideBattleResult deactivates it but
		// keeps it for reuse.
		if(_battleResultInstance == null)
		{
			GameObject resultObj = (GameObject) GameObject.Instantiate(this.battleResultPrefab);
			resultObj.transform.ParentAndZero(battleResultRoot);
			
			this._battleResultInstance = resultObj.GetComponent<BattleAttackResultUI>();
		}
		
		this._battleResultInstance.gameObject.SetActive(true);
		this._battleResultInstance.ShowMessage(text);
		
	}
	
	public void HideBattleResult()
	{
		this._battleResultInstance.gameObject.SetActive(false);
	}
	
	#region auxiliary
	
	/// <summary>
	/// Pool of attack entries reused across ShowAttacks calls; its order matches the last list
	/// shown.
	/// </summary>
	List<BattleAttackUI> _attacks = new List<BattleAttackUI>();
	public GameObject attackPrefab;
	
	public UIGrid attackRoot;
	
	
	public Transform roundEndRoot;
	public UIButton continueButton;
	public UIButton runAwayButton;
	
	/// <summary>
	/// Resizes the pool to the list, then refreshes every entry: with 3 entries and 5 attacks two
	/// are created, with 1 attack two are destroyed from the end.
	/// </summary>
	public void ShowAttacks(List<BattleAttack> a)
	{
		while(_attacks.Count < a.Count) {
			GameObject o = (GameObject) GameObject.Instantiate(attackPrefab);
			
			o.transform.ParentAndZero(attackRoot.transform);
			
			var ui = o.GetComponent<BattleAttackUI>();
			UIButton but = o.GetComponent<UIButton>();
			// The click handler is added only when an entry is created, so reused entries keep
			// their single delegate.
			but.onClick.Add(new EventDelegate(BattleManager.Active.OnPickAttack));
			
			_attacks.Add(ui);
		}
		
		
		while(_attacks.Count > a.Count) {
			Destroy(_attacks[_attacks.Count-1].gameObject);
			_attacks.RemoveAt(_attacks.Count-1);
		}
		
		for(int i=0;i<a.Count;i++) {
			_attacks[i].SetAttackInfo(a[i]);
		
		}
		
		attackRoot.gameObject.SetActive(true);
		attackRoot.Reposition();

	}
	
	public void HideAttacks()
	{
		attackRoot.gameObject.SetActive(false);

	}
	
	public void SetupRoundEndButtons()
	{
		// Clearing before adding keeps repeated calls from stacking duplicate handlers and drops
		// any bound to an earlier BattleManager.
		continueButton.onClick.Clear();
		continueButton.onClick.Add(new EventDelegate(BattleManager.Active.ContinueRound));
		runAwayButton.onClick.Clear();
		runAwayButton.onClick.Add(new EventDelegate(BattleManager.Active.RunAway));
	}
	
	public void ShowEndRound()
	{
		roundEndRoot.gameObject.SetActive(true);
	}
	
	public void HideEndRound()
	{
		roundEndRoot.gameObject.SetActive(false);
	}

	
	#endregion
}
