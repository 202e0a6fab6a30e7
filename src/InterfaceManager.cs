/*
 * Static Instance, set in Awake, exposes the conversation root and battle UI.
 */
using UnityEngine;

public class InterfaceManager : MonoBehaviour {

	public static InterfaceManager Instance;
	
	public Transform conversationBoxRoot;

	public BattleUIManager battleUI;

	void Awake()
	{
		Instance = this;
	}
}
