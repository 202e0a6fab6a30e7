using UnityEngine;

/// <summary>
/// A behaviour that runs its modes through a state machine.
/// </summary>
public class StateBehaviour : MonoBehaviour
{
	protected StateMachine sm = new StateMachine();
}
