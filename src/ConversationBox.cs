/*
 * Shows paged dialogue: Speak sets speaker, text and callbacks, SetText splits the text on '|'
 * into pages and shows the first, and every left click calls Advance, which shows the next page
 * or, with none left, hides the box and fires OnTextFinish.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ConversationBox : MonoBehaviour {
	
	public UILabel speakerName;
	public UILabel bodytext;
	
	public GameObject OKSprite;
	public GameObject ElipsisSprite;
	
	/// <summary>
	/// Pages not yet shown, joined again with '|'; empty means the current page is the last.
	/// </summary>
	string _text;
	
	public System.Action OnTextAdvance;
	public System.Action OnTextFinish;

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Advance();
		}
	}
	
	public void Speak(
		string speaker,
		string text,
		System.Action onFinish = null,
		System.Action onAdvance = null)
	{
		
		// Null clears the earlier callback, so a handler from a previous Speak does not fire again.
		OnTextFinish = onFinish;
		OnTextAdvance = onAdvance;
		
		SetSpeaker(speaker);
		SetText(text);
	}
	
	public void SetPosition(float x, float y, int w, int h)
	{
		transform.localPosition = new Vector3(x,y,0);
		var wgt = GetComponent<UIWidget>();
		
		wgt.width = w;
		wgt.height = h;
	}
	
	public void SetSpeaker(string speaker)
	{
		speakerName.text = speaker;
	}
	
	public void SetText(string text)
	{
		OKSprite.SetActive(false);
		ElipsisSprite.SetActive(false);
		
		// RemoveEmptyEntries drops blank pages, so "Hi|How are you|Bye" shows Hi and leaves "How
		// are you|Bye" with the ellipsis visible.
		var texts = new List<string>(text.Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries));
		// Empty text leaves no pages, so the next click closes the box.
		if(texts.Count == 0) {
			bodytext.text = string.Empty;
			_text = string.Empty;
		} else if(texts.Count == 1) {
			bodytext.text = texts[0];
			_text = string.Empty;
			OKSprite.SetActive(true);
		} else {
			bodytext.text = texts[0];
			texts.RemoveAt(0);
			_text = string.Join("|",texts.ToArray());
			ElipsisSprite.SetActive(true);
		}
	}
	
	public void Advance(bool finish = false)
	{
		if(finish || _text == string.Empty) {
			
			// Deactivating also stops Update, so clicks no longer advance until the box is shown
			// again.
			gameObject.SetActive(false);
			
			if(OnTextFinish != null) OnTextFinish();
		
		} else {
			SetText(_text);
			if(OnTextAdvance != null) OnTextAdvance();
		}
	}
	
}
