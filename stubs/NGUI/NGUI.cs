// Stand-in for the NGUI interface kit: widgets, labels, sliders, grids and buttons. Nothing is drawn;
// the host (example or test) reads the labels and sliders and clicks a button by sending it OnClick.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISlider : MonoBehaviour
{
	public float value;
}

/// <summary>Lays its active children out in a row of cells, in order.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(cellWidth * i++, 0, 0);
		}
	}
}

public class EventDelegate
{
	public delegate void Callback();

	Callback _callback;

	public EventDelegate(Callback call) { _callback = call; }

	public void Execute() { _callback(); }
}

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick list is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		current = this;
		foreach (var d in onClick.ToArray()) d.Execute();
		current = null;
	}
}
