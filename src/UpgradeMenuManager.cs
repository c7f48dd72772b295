/*
 * Runs a shop screen that spends a saved coin balance on levels for three abilities, each with two
 * upgradable stats. Every upgrade method reads the stored level, subtracts CalculatePrice for that
 * level from coins, writes the new balance and the incremented level back to PlayerPrefs, then
 * calls UpdateStats. UpdateStats is the one refresh path: it rereads every level, writes current
 * and next stat values into child Text objects found by name, shows each price and makes a button
 * interactable only when coins cover that price. The coins field mirrors the "coinsGained"
 * preference, so each change to it is saved at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeMenuManager : MonoBehaviour {

	public RectTransform energyBar;
	public RectTransform tbBar;
	public RectTransform xRayBar;

	public RectTransform xRayBuy;
	public RectTransform tbBuy;

	public Button upgradeEnergy0Btn;	
	public Button upgradeEnergy1Btn;

	public Button upgradeTB0Btn;
	public Button upgradeTB1Btn;

	public Button upgradeXRay0Btn;
	public Button upgradeXRay1Btn;

	public Button tbBuyBtn;
	public Button xRayBuyBtn;

	public Text coinsText;

	/// <summary>
	/// In-memory copy of the "coinsGained" preference; the upgrade methods change both together so
	/// the two stay equal.
	/// </summary>
	private int coins;

	/// <summary>
	/// Price of the first thermobeam energy level, shown on the buy panel and returned by
	/// CalculatePrice at level 0.
	/// </summary>
	private int tbPrice = 50;
	private int xRayPrice = 100;

	void Start () {
		// GetInt returns 0 when the key was never saved, so a first run starts with no coins and
		// every ability at level 0.
		coins = PlayerPrefs.GetInt ("coinsGained");
		UpdateStats();
	}

	/// <summary>
	/// The flag picks which stat is raised: true for capacity, false for regeneration. The price
	/// comes from the level before the increment, matching the label UpdateStats showed for that
	/// button.
	/// </summary>
	public void UpgradeEnergy(bool capacity){
		if(capacity){
			int currentLevel = PlayerPrefs.GetInt("Abilities.Energy.CapacityLevel");
			int price = CalculatePrice(0,true,currentLevel);
			coins -= price;
			
			PlayerPrefs.SetInt("coinsGained",coins);

			currentLevel++;
			PlayerPrefs.SetInt("Abilities.Energy.CapacityLevel",currentLevel);

			UpdateStats();


		}else{
			int currentLevel = PlayerPrefs.GetInt("Abilities.Energy.RegenerationLevel");
			int price = CalculatePrice(0,false,currentLevel);
			coins -= price;

			PlayerPrefs.SetInt("coinsGained",coins);
			
			currentLevel++;
			PlayerPrefs.SetInt("Abilities.Energy.RegenerationLevel",currentLevel);
			
			UpdateStats();
		}
	}

	/// <summary>
	/// True raises the energy-use level, false the cooldown level. From level 0, CalculatePrice
	/// returns xRayPrice, so this first purchase also makes UpdateStats swap the buy panel for the
	/// stat bar.
	/// </summary>
	public void UpgradeXray(bool energy){
		if(energy){
			int currentLevel = PlayerPrefs.GetInt("Abilities.XRay.EnergyLevel");
			int price = CalculatePrice(2,true,currentLevel);
			coins -= price;
			
			PlayerPrefs.SetInt("coinsGained",coins);
			
			currentLevel++;
			PlayerPrefs.SetInt("Abilities.XRay.EnergyLevel",currentLevel);
			
			UpdateStats();
			
			
		}else{
			int currentLevel = PlayerPrefs.GetInt("Abilities.XRay.CooldownLevel");
			int price = CalculatePrice(2,false,currentLevel);
			coins -= price;
			
			PlayerPrefs.SetInt("coinsGained",coins);
			
			currentLevel++;
			PlayerPrefs.SetInt("Abilities.XRay.CooldownLevel",currentLevel);
			
			UpdateStats();
		}
	}

	/// <summary>
	/// Same steps as UpgradeXray, for ability index 1 with tbPrice as the level-0 energy price.
	/// </summary>
	public void UpgradeTB(bool energy){
		if(energy){
			int currentLevel = PlayerPrefs.GetInt("Abilities.TB.EnergyLevel");
			int price = CalculatePrice(1,true,currentLevel);
			coins -= price;
			
			PlayerPrefs.SetInt("coinsGained",coins);
			
			currentLevel++;
			PlayerPrefs.SetInt("Abilities.TB.EnergyLevel",currentLevel);
			
			UpdateStats();
			
			
		}else{
			int currentLevel = PlayerPrefs.GetInt("Abilities.TB.CooldownLevel");
			int price = CalculatePrice(1,false,currentLevel);
			coins -= price;
			
			PlayerPrefs.SetInt("coinsGained",coins);
			
			currentLevel++;
			PlayerPrefs.SetInt("Abilities.TB.CooldownLevel",currentLevel);
			
			UpdateStats();
		}
	}

	/// <summary>
	/// Each block follows the same pattern: read a level, fill the bar's Text children whose names
	/// match, then price the matching button. Children with other names are left untouched.
	/// </summary>
	private void UpdateStats(){
		//xRay first
		int currentLevel = PlayerPrefs.GetInt ("Abilities.XRay.EnergyLevel");
		// Energy level 0 means the ability is not owned yet: the bar is hidden and only the buy
		// panel shows.
		if (currentLevel == 0) {
			xRayBar.gameObject.SetActive (false);
			xRayBuy.gameObject.SetActive(true);

			if(coins < xRayPrice){
				xRayBuyBtn.interactable = false;
			}else{
				xRayBuyBtn.interactable = true;
			}

		} else {
			xRayBar.gameObject.SetActive (true);
			xRayBuy.gameObject.SetActive (false);

			// Each level cuts energy use by 1/s from 20; at level 3 the bar shows 18/s now and
			// 17/s next.
			int currentValue = 20 - (currentLevel - 1);
			int nextValue = 20 - currentLevel;

			foreach (Transform child in xRayBar) {
				if (child.name == "EnergyUseCurrentNum") {
					Text text = child.GetComponent<Text> ();
					text.text = "" + currentValue + "/s";
				} else if (child.name == "EnergyUseNextNum") {
					Text text = child.GetComponent<Text> ();
					text.text = "" + nextValue + "/s";
				}
			}
		}

		foreach (Transform child in upgradeXRay0Btn.transform) {
			if (child.name == "Price") {
				Text text = child.GetComponent<Text> ();
				// At level 0 this is xRayPrice, the same cost the buy button shows.
				int price = CalculatePrice (2, true, currentLevel);
				text.text = "" + price;

				if (price > coins) {
					upgradeXRay0Btn.interactable = false;
				} else {
					upgradeXRay0Btn.interactable = true;
				}
			}
		}

		//cooldown
		currentLevel = PlayerPrefs.GetInt ("Abilities.XRay.CooldownLevel");
		// At level 0 the cooldown labels keep whatever text they already had, and the bar is
		// hidden anyway unless energy was bought.
		if (currentLevel != 0) {
			int currentValue = 20 - (currentLevel - 1);
			int nextValue = 20 - currentLevel;

			foreach (Transform child in xRayBar) {
				if (child.name == "CooldownCurrentNum") {
					Text text = child.GetComponent<Text> ();
					text.text = "" + currentValue + "s";
				} else if (child.name == "CooldownNextNum") {
					Text text = child.GetComponent<Text> ();
					text.text = "" + nextValue + "s";
				}
			}

		}

		foreach (Transform child in upgradeXRay1Btn.transform) {
			if (child.name == "Price") {
				Text text = child.GetComponent<Text> ();
				// Cooldown prices are level*90, so level 0 prices at 0 and level 2 at 180.
				int price = CalculatePrice (2, false, currentLevel);
				text.text = "" + price;
				
				if (price > coins) {
					upgradeXRay1Btn.interactable = false;
				} else {
					upgradeXRay1Btn.interactable = true;
				}
			}
		}


		//thermobeam stuff
		currentLevel = PlayerPrefs.GetInt ("Abilities.TB.EnergyLevel");
		if (currentLevel == 0) {
			tbBar.gameObject.SetActive (false);
			tbBuy.gameObject.SetActive(true);

			if(coins < tbPrice){
				tbBuyBtn.interactable = false;
			}else{
				tbBuyBtn.interactable = true;
			}
			
		} else {
			tbBar.gameObject.SetActive (true);
			tbBuy.gameObject.SetActive (false);

			// Each level cuts thermobeam energy use by 2 from 50; level 4 shows 44 now and 42
			// next.
			int currentValue = 50 - 2 * (currentLevel - 1);
			int nextValue = 50 - 2 * currentLevel;
			
			foreach (Transform child in tbBar) {
				if (child.name == "EnergyUseCurrentNum") {
					Text text = child.GetComponent<Text> ();
					text.text = "" + currentValue;
				} else if (child.name == "EnergyUseNextNum") {
					Text text = child.GetComponent<Text> ();
					text.text = "" + nextValue;
				}
			}
		}

		foreach (Transform child in upgradeTB0Btn.transform) {
			if (child.name == "Price") {
				Text text = child.GetComponent<Text> ();
				int price = CalculatePrice (1, true, currentLevel);
				text.text = "" + price;
				
				if (price > coins) {
					upgradeTB0Btn.interactable = false;
				} else {
					upgradeTB0Btn.interactable = true;
				}
			}
		}

		//cooldown
		currentLevel = PlayerPrefs.GetInt ("Abilities.TB.CooldownLevel");
		if (currentLevel != 0) {
			// Each level cuts the cooldown by 0.2 s from 5 s; level 2 gives 4.8 s now and 4.6 s
			// next. These are floats, so the text comes from float formatting.
			float currentValue = 5f - 0.2f * (currentLevel - 1);
			float nextValue = 5f - 0.2f * (currentLevel);
			
			foreach (Transform child in tbBar) {
				if (child.name == "CooldownCurrentNum") {
					Text text = child.GetComponent<Text> ();
					text.text = "" + currentValue + "s";
				} else if (child.name == "CooldownNextNum") {
					Text text = child.GetComponent<Text> ();
					text.text = "" + nextValue + "s";
				}
			}
			
		}

		foreach (Transform child in upgradeTB1Btn.transform) {
			if (child.name == "Price") {
				Text text = child.GetComponent<Text> ();
				int price = CalculatePrice (1, false, currentLevel);
				text.text = "" + price;
				
				if (price > coins) {
					upgradeTB1Btn.interactable = false;
				} else {
					upgradeTB1Btn.interactable = true;
				}
			}
		}



		//then energy
		currentLevel = PlayerPrefs.GetInt ("Abilities.Energy.CapacityLevel");
		// Capacity has no buy step and starts at level 0: 100 plus 10 per level, so level 2 shows
		// 120 now and 130 next.
		foreach (Transform child in energyBar) {
			if (child.name == "CapacityCurrentNum") {
				Text text = child.GetComponent<Text> ();
				text.text = "" + (100 + 10 * (currentLevel));
			} else if (child.name == "CapacityNextNum") {
				Text text = child.GetComponent<Text> ();
				text.text = "" + (100 + 10 * (currentLevel + 1));
			}
		}

		foreach (Transform child in upgradeEnergy0Btn.transform) {
			if (child.name == "Price") {
				Text text = child.GetComponent<Text> ();
				// Energy prices grow from level+1, so even level 0 costs 30 (capacity) or 35
				// (regeneration).
				int price = CalculatePrice (0, true, currentLevel);
				text.text = "" + price;

				if (price > coins) {
					upgradeEnergy0Btn.interactable = false;
				} else {
					upgradeEnergy0Btn.interactable = true;
				}
			}
		}

		currentLevel = PlayerPrefs.GetInt ("Abilities.Energy.RegenerationLevel");
		foreach (Transform child in energyBar) {
			if (child.name == "RegenCurrentNum") {
				Text text = child.GetComponent<Text> ();
				// Regeneration is 1/s plus 0.4/s per level; level 1 shows 1.4/s now and 1.8/s
				// next.
				text.text = "" + (1f + 0.4f * (currentLevel)) + "/s";
			} else if (child.name == "RegenNextNum") {
				Text text = child.GetComponent<Text> ();
				text.text = "" + (1f + 0.4f*(currentLevel+1)) + "/s";
			}
		}

		foreach (Transform child in upgradeEnergy1Btn.transform) {
			if (child.name == "Price") {
				Text text = child.GetComponent<Text> ();
				int price = CalculatePrice (0, false, currentLevel);
				text.text = "" + price;
				
				if (price > coins) {
					upgradeEnergy1Btn.interactable = false;
				} else {
					upgradeEnergy1Btn.interactable = true;
				}
			}
		}

		// Written last so the shown balance matches the coins value used for every interactable
		// check above.
		coinsText.text = "" + coins;
		
	}

	/// <summary>
	/// ability is 0 for energy, 1 for thermobeam, 2 for x-ray; type true is the first stat
	/// (capacity or energy use), false the second. Any other ability index returns 0.
	/// </summary>
	private int CalculatePrice(int ability, bool type, int level){
		switch(ability){
		case 0:
			if(type){
				return (level+1)*30;
			}
			else{
				return (level+1)*35;
			}
		case 1:
			if(type){
				// Level 0 returns the purchase price, and later levels use level*50, so level 1
				// and level 0 both cost 50 with the default tbPrice.
				if(level == 0){
					return tbPrice;
				}
				else{
					return level*50;
				}
			}
			else{
				return level*45;
			}
		case 2:
			if(type){
				if(level == 0){
					return xRayPrice;
				}
				else{
					return level*80;
				}
			}
			else{
				return level*90;
			}
		}

		return 0;
	}

	public void Back(){
		// Loads the scene at build index 0.
		Application.LoadLevel (0);
	}

	public void StartLevel(){
		// Uses the build index stored under "currentLevel"; a missing key reads as 0, the same
		// scene Back loads.
		int nextLevel = PlayerPrefs.GetInt ("currentLevel");
		Application.LoadLevel (nextLevel);
	}

}
