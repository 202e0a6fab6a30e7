using UnityEngine;

/// <summary>
/// Someone in the level to talk to; a '|' in text splits it into pages.
/// </summary>
public class Speaker : MonoBehaviour
{
	public string speakerName;
	public string text;

	/// <summary>
	/// Called by name through a Signal; refused while another conversation runs.
	/// </summary>
	[Signal]
	void Talk()
	{
		if (GameManager.Instance.ToConversation(this))
		{
			var box = Helper.MakeConversationBox(InterfaceManager.Instance.conversationBoxRoot);
			box.Speak(speakerName, text, OnFinish);
		}
	}

	void OnFinish()
	{
		GameManager.Instance.ToOverworld();
	}
}
