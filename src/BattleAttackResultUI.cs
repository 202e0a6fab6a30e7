/*
 * Shows one result message by writing it into the assigned label.
 */
using UnityEngine;

public class BattleAttackResultUI : MonoBehaviour {

	public UILabel text;

	public void ShowMessage(string msg)
	{
		this.text.text = msg;
	}
}
