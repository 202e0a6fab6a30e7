using System.Collections.Generic;

/// <summary>
/// A state's handler; returns whether it did its work.
/// </summary>
public delegate bool StateDelegate();

public class State
{
	public int index;
	public StateDelegate enter, update, exit;

	public State(int index, StateDelegate enter, StateDelegate update, StateDelegate exit)
	{
		this.index = index;
		this.enter = enter;
		this.update = update;
		this.exit = exit;
	}
}

/// <summary>
/// States keyed by their index; ChangeState exits the current state, then enters the new one.
/// </summary>
public class StateMachine
{
	private Dictionary<int, State> _states = new Dictionary<int, State>();
	private State _current;

	/// <summary>
	/// Below zero before any state is current.
	/// </summary>
	public int currentStateIndex
	{
		get { return _current != null ? _current.index : -1; }
	}

	public void AddState(State state)
	{
		_states[state.index] = state;
	}

	public void ChangeState(int index)
	{
		if (_current != null)
			_current.exit();
		_current = _states[index];
		_current.enter();
	}
}
