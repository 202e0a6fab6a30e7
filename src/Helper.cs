/*
 * Registers itself in Awake as Helper.Me and keeps one conversation box. MakeConversationBox
 * creates the box from the prefab on first use, then reparents, resets and activates that same
 * instance for each caller.
 */
using UnityEngine;

public class Helper : MonoBehaviour
{
	public static Helper Me;

	public GameObject ConversationBoxPrefab;

	public GameObject ConversationBoxInstance;

	public static ConversationBox MakeConversationBox(Transform parent)
	{
		var me = Helper.Me;
		if (me.ConversationBoxInstance == null)
		{
			me.ConversationBoxInstance = (GameObject)Instantiate(me.ConversationBoxPrefab);
		}
		var go = me.ConversationBoxInstance;

		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;

		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;

		go.SetActive(true);

		return go.GetComponent<ConversationBox>();
	}

	void Awake()
	{
		Helper.Me = this;
	}
}
