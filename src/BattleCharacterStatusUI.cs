/*
 * Status panel for one battle character; SetTarget hooks UpdateStats to the character's callbacks,
 * which then show KO text or refresh three sliders.
 */
using UnityEngine;

public class BattleCharacterStatusUI : MonoBehaviour {
	
	public BattleCharacter target;
	
	public UISlider calmSlider,apathySlider,guardedSlider;
	
	public GameObject KOText;
	
	public UILabel nameText;
	
	public void SetTarget(BattleCharacter t)
	{
		target = t;
		nameText.text = target.characterName;
		
		// Assignment replaces any earlier handler, so only the last panel bound to this character
		// refreshes.
		target.OnDamage = UpdateStats;
		target.OnStart = UpdateStats;
		
		calmSlider.gameObject.SetActive(true);
		apathySlider.gameObject.SetActive(true);
		guardedSlider.gameObject.SetActive(true);
		
		KOText.SetActive(false);
	}
	
	void UpdateStats()
	{
		if(target.numbers.IsKO) {
			
			calmSlider.gameObject.SetActive(false);
			apathySlider.gameObject.SetActive(false);
			guardedSlider.gameObject.SetActive(false);
			
			KOText.SetActive(true);
		} else {
			
			// Stats run 0 to 100 and are inverted: calmVsRage 25 puts the slider at 0.75.
			calmSlider.value = 1-target.numbers.calmVsRage/100f;
			apathySlider.value = 1-target.numbers.apathyVsPassion/100f;
			guardedSlider.value = 1-target.numbers.guardedVsGraceful/100f;
			
		}
	}
}
