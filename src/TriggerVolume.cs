/*
 * Fires Signals when colliders enter or leave this trigger, optionally only for objects tagged
 * Player, and by default only the first time.
 */
using UnityEngine;

[RequireComponent(typeof (Collider))]
public class TriggerVolume : MonoBehaviour
{

	public Signal OnEnter;
	public Signal OnEnterElsewhere;
	public Signal OnLeave;

	public bool playerOnly = true;
	public bool fireOnce = true;

	private bool _primed = true;
	
	void OnTriggerEnter(Collider col)
	{
		if (playerOnly)
		{
			if (col.CompareTag("Player"))
			{
				// With fireOnce set, _primed is shared by enter and leave, so whichever fires
				// first disarms both.
				if (false == fireOnce || this._primed)
				{
					this._primed = false;
					this.OnEnter.Invoke();
					// Enter invokes both OnEnter and OnEnterElsewhere, in that order.
					this.OnEnterElsewhere.Invoke();
				}
			}
		}
		else if (false == fireOnce || this._primed)
		{
			this._primed = false;
			this.OnEnter.Invoke();
			this.OnEnterElsewhere.Invoke();
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (playerOnly)
		{
			if (col.CompareTag("Player"))
			{
				if (false == this.fireOnce || this._primed)
				{
					this._primed = false;
					this.OnLeave.Invoke();
				}
			}
		}
		else if (false == this.fireOnce || this._primed)
		{
			this._primed = false;
			this.OnLeave.Invoke();
		}
	}
}
