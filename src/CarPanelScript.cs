/*
 * Runs the car menu panel. CarSequence turns widgets on in timed stages, lays out a six-by-four
 * grid of car buttons and restores the player's saved car and skin. Each car and skin button
 * carries a UIButtonMessage whose functionName is rewritten at runtime to a buy or a select
 * method, so the same button reaches whichever fits whether the item is owned. Money, owned cars,
 * owned skins and the current choice are read from and written to menuScript.pGlobals.globalsText,
 * and prices and base stats come from sharedText. Each car's Skins list keeps the currently chosen
 * skin number at index 0, and the selection and purchase methods keep that rule.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CarPanelScript : MonoBehaviour {
	
	public GameObject 	carPanel;
	public MenuScript 	menuScript;
	public Localization	localization;
	
	//Widgets
	public GameObject backButton;
	public GameObject brandingButton;
	public GameObject carBackground;
	public GameObject carButtons;
	public GameObject carCurrent;	
	public GameObject carCurrentUpgrade;
	public GameObject carCurrentUpgradeStroke;
	public bool upgradeFound;	
	public GameObject carCurrentStatusLabel;
	public GameObject carCurrentStatusLabelStroke;
	public GameObject carHeader;
	public GameObject carSelector;
	public GameObject cash;	
	public UILabel cashValueLabel;
	
	public GameObject raceButton;
	public GameObject skinButtons;
	public GameObject skinHeader;
	public GameObject skinSelector;
	
	public string selectedCar;
	public string viewCar;
	
	public UISprite carContainer;
	public UILabel carNameLabel;
	public UILabel carNameLabelStroke;
	public UILocalize carNameLocalize;

	public string skinNumberString = "1";
	
	/// <summary>
	/// Grid layout in local units: x = _startX + 74 * column and y = _startY - 74 * row. For
	/// example, column 2, row 3 gives (-148 + 148, 110 - 222) = (0, -112).
	/// </summary>
	int _columnSpacing = 74;
	int _rowSpacing = -74;
	int _startX = -148;
	int _startY = 110;
	/// <summary>
	/// Delay between each button's pop-in, so the 24 buttons take at least about 0.24 s to appear.
	/// </summary>
	float _interval = 0.01f;
	/// <summary>
	/// Set while the pointer hovers a car button, so ViewCar leaves the skin buttons alone during a
	/// preview.
	/// </summary>
	public bool previewing = false;
	
	/// <summary>
	/// Reused by ProcessButton; only x and y are ever assigned, so z stays 0 for every button.
	/// </summary>
	Vector3 _pos;
	Transform _t;	

	//Carselector	
	UISprite _sprite;
	int _skinNumber = 0;
	
	//Carbuttons
	string[] column1 = new string[] {"Chisai", "ADP", "Paiker", "HotRod"};
	/// <summary>
	/// Each name in these column arrays (column1 included) must equal a car button's GameObject
	/// name and a "&lt;name&gt;Skins" key in globalsText, because ProcessButton and
	/// SetCarButtonSkin look them up that way.
	/// </summary>
	string[] column2 = new string[] {"Taxi", "IceCreamTruck", "Schoolbus", "BigTruck"};
	string[] column3 = new string[] {"Eldorado", "Baja4A", "Rebel", "Panini"};
	string[] column4 = new string[] {"BajaBeetle", "Vice", "Baja1000", "Camaro"};
	string[] column5 = new string[] {"T1", "ChevyNova", "Hummer", "MonsterTruck"};
	string[] column6 = new string[] {"Police", "Murcielago", "R53", "Sunstorm"};
	
	/// <summary>
	/// Column index, advanced by BuildCarButtons and read by ProcessButton for the x position.
	/// </summary>
	int _cNumber;
	GameObject _carButton;
	string[][] pColumnList;

	void Start () {
		// Must succeed before OnCarPanel runs, since CarSequence, ViewCar and SelectCar all read
		// car names through it.
		localization = GameObject.Find("Localization").GetComponent<Localization>();
	}
	
	public void OnCarPanel () {
		StartCoroutine(CarSequence());
	}
	
	/// <summary>
	/// Opens the panel in three stages, separated by 0.5 s, 0.5 s and 0.4 s waits: header, then the
	/// car grid, then the current car, skins and the cash and navigation buttons.
	/// </summary>
	IEnumerator CarSequence(){
	
		carBackground.gameObject.active = true;
		carHeader.gameObject.active = true;
		menuScript.AnimateHeader("CarHeader");
		
		yield return new WaitForSeconds(0.5f);
		
		//Activate the carbuttons and do their animations
		carButtons.SetActiveRecursively(true);		
		// Order matters. Clear strips the hover messages and tweens added on an earlier opening
		// and shrinks every button to zero. Lock then marks every car as buyable with its price.
		// Unlock turns the owned cars back into select buttons. Running Unlock before Lock would
		// leave owned cars on BuyCar.
		ClearCarButtons();
		LockCarButtons();
		UnlockCarButtons();
		// Not awaited: the grid keeps popping in while the rest of this sequence continues.
		StartCoroutine(BuildCarButtons());
		
		yield return new WaitForSeconds(0.5f);

		carCurrent.SetActiveRecursively(true);
		selectedCar = menuScript.pGlobals.globalsText["PlayerCar"].s;
		carNameLabel.text = localization.Get(selectedCar + "Name");
		carNameLabelStroke.text = carNameLabel.text;
				
		//Skinheader and -buttons
		skinHeader.SetActiveRecursively(true);
		skinButtons.SetActiveRecursively(true);
		
		carSelector.active = true;
		skinSelector.active = true;
				
		selectedCar = menuScript.pGlobals.globalsText["PlayerCar"].s;
		// Car buttons are named after their car, so the saved car name finds its own button.
		GameObject selectedCarButton = GameObject.Find(selectedCar);
		// Skin clicks stay off while SelectCar sets things up, and car clicks have been off since
		// LockCarButtons. Both are turned back on only after the 0.4 s wait below.
		foreach (Transform tChild in skinButtons.transform){
			tChild.GetComponent<BoxCollider>().enabled = false;
		}
		SelectCar(selectedCarButton);
		
		yield return new WaitForSeconds(0.4f);
		foreach (Transform tChild in carButtons.transform){
			tChild.GetComponent<BoxCollider>().enabled = true;
		}
		foreach (Transform tChild in skinButtons.transform){
			tChild.GetComponent<BoxCollider>().enabled = true;
		}
		cash.SetActiveRecursively(true);
		UpdateCash();
		backButton.SetActiveRecursively(true);
		brandingButton.SetActiveRecursively(true);
		raceButton.SetActiveRecursively(true);
	}
	
	public void ClearCarButtons(){
		foreach (Transform tChild in carButtons.transform){			
			if (tChild.GetComponent<TweenScale>()){
				Destroy(tChild.GetComponent<TweenScale>());
			}			

			// The components are gathered into a list first, so they can be destroyed while the
			// list is walked.
			var targetComponents = new List<UIButtonMessage>(tChild.GetComponents<UIButtonMessage>());
 								
			foreach (UIButtonMessage buttonMessage in targetComponents){
				if (buttonMessage.functionName == "PreviewCar"){
					Destroy(buttonMessage);
				}
				
				if (buttonMessage.functionName == "UnPreviewCar"){
					Destroy(buttonMessage);
				}
			}
			
			// Zero scale is the starting point for the TweenScale that ProcessButton adds later.
			tChild.localScale = new Vector3(0f, 0f, 0f);
		}
	}	
	
	/// <summary>
	/// Gives every car button the locked state: its message calls BuyCar, its price label is shown
	/// and its collider is off. For example, a Cost of 5000 in sharedText CarSetting shows "$
	/// 5000".
	/// </summary>
	private void LockCarButtons(){
		UILabel uiLabel;		
		foreach (Transform tChild in carButtons.transform){
			UIButtonMessage buttonMessage = tChild.GetComponent<UIButtonMessage>();
			buttonMessage.target = carPanel;
			buttonMessage.functionName = "BuyCar";
			tChild.transform.Find("LabelBackground").gameObject.active = true;
			tChild.transform.Find("Label").gameObject.active = true;			
			int price = menuScript.pGlobals.sharedText["CarSetting"].d[tChild.name].d["Cost"].i;
			uiLabel = tChild.transform.Find("Label").GetComponent<UILabel>();			
			uiLabel.text = "$ " + price.ToString();
			tChild.GetComponent<BoxCollider>().enabled = false;							
		}
	}
	
	/// <summary>
	/// Rewires each owned car's button to SelectCar and hides its price label. BuyCar calls this
	/// again so a car just bought becomes selectable. Each name in UnlockedCars must match an
	/// active GameObject, because GameObject.Find returns null otherwise and the next line would
	/// throw.
	/// </summary>
	private void UnlockCarButtons(){
		List<DicEntry> cars = menuScript.pGlobals.globalsText["UnlockedCars"].l;		
		foreach (DicEntry suitableCar in cars){
			GameObject carSettingsGameObject = GameObject.Find(suitableCar.s);
			UIButtonMessage buttonMessage = carSettingsGameObject.GetComponent<UIButtonMessage>();
			buttonMessage.target = carPanel;
			buttonMessage.functionName = "SelectCar";
			carSettingsGameObject.transform.Find("Label").gameObject.active = false;
			carSettingsGameObject.transform.Find("LabelBackground").gameObject.active = false;
			buttonMessage.functionName = "SelectCar";
		}					
	}
	
	/// <summary>
	/// Walks the columns left to right and rows 0 to 3, waiting _interval after each button. Every
	/// column must hold at least four names.
	/// </summary>
	IEnumerator BuildCarButtons(){
		pColumnList = new string[][] {column1, column2, column3, column4, column5, column6};
		_cNumber = 0;
		foreach (String[] column in pColumnList){
			for (int i=0; i<4; i++){
				ProcessButton(i, column[i]);				
				yield return new WaitForSeconds(_interval);
			}
			_cNumber++;
		}
	}	
	
	/// <summary>
	/// Places the button at its grid cell, grows it from zero scale in 0.08 s, and adds hover
	/// messages that call PreviewCar on mouse over and UnPreviewCar on mouse out.
	/// </summary>
	void ProcessButton(int i, string carName){

		_carButton = GameObject.Find(carName);
		SetCarButtonSkin(carName);
		_t = _carButton.transform;
		_pos.x = _startX + (_columnSpacing * _cNumber);
		_pos.y = _startY + (i * _rowSpacing);
		_t.localPosition = _pos;
					
		//Start the animation of the button
		TweenScale tweenScale = _carButton.AddComponent<TweenScale>();
		tweenScale.duration = .08f;
		tweenScale.from = new Vector3(0f, 0f, 0f);
		tweenScale.method = UITweener.Method.EaseOut;
		
		UIButtonMessage buttonMessagePreview = _carButton.AddComponent<UIButtonMessage>();
		buttonMessagePreview.target = carPanel;
		buttonMessagePreview.functionName = "PreviewCar";
		buttonMessagePreview.trigger = UIButtonMessage.Trigger.OnMouseOver;
		
		UIButtonMessage buttonMessageUnPreview = _carButton.AddComponent<UIButtonMessage>();
		buttonMessageUnPreview.target = carPanel;
		buttonMessageUnPreview.functionName = "UnPreviewCar";
		buttonMessageUnPreview.trigger = UIButtonMessage.Trigger.OnMouseOut;
	}
	
	public void SetCarButtonSkin(string carName){
		// Index 0 of the car's Skins list is its current skin. For example, Taxi with list [3, 1]
		// gets the sprite "TaxiSkin3_Texture" on its "Image" child.
		_skinNumber = menuScript.pGlobals.globalsText[carName + "Skins"].l[0].i;
		_sprite = GenericFunctionsScript.FindChild(GameObject.Find(carName), "Image").GetComponent<UISprite>();
		_sprite.spriteName = carName + "Skin" + _skinNumber.ToString() + "_Texture";
	}
	
	/// <summary>
	/// Hides the skin widgets and dims the car picture to 60% alpha. The flag is set before
	/// ViewCar, so ViewCar skips ViewSkins for the hovered car.
	/// </summary>
	public void PreviewCar(GameObject go){		
		previewing = true;
		skinButtons.SetActiveRecursively(false);
		skinHeader.SetActiveRecursively(false);
		skinSelector.SetActiveRecursively(false);
		carContainer.color = new Color(1f, 1f, 1f, 0.6f);
		ViewCar(go.name);		
	}
	
	/// <summary>
	/// Undoes PreviewCar and shows the selected car again. With previewing cleared, ViewCar also
	/// redraws its skin buttons.
	/// </summary>
	public void UnPreviewCar(GameObject go){
		carCurrentStatusLabel.gameObject.active = false;
		carCurrentStatusLabelStroke.gameObject.active = false;
		previewing = false;
		skinButtons.SetActiveRecursively(true);
		skinHeader.SetActiveRecursively(true);
		skinSelector.SetActiveRecursively(true);
		carContainer.color = new Color(1f, 1f, 1f, 1f);
		ViewCar(selectedCar);
	}
	
	/// <summary>
	/// Shows a car's name, current skin and stats without changing the selection. Each stat is the
	/// base value from CarSetting plus the bought upgrade; for example, base 60 with upgrade 10
	/// shows "70%". The upgrades dictionary must hold all three stat keys, or its indexer throws
	/// KeyNotFoundException.
	/// </summary>
	public void ViewCar(string carName){
	
		viewCar = carName;
	
		upgradeFound = false;
		// Normal text and stroke colours, used for stats without an upgrade. Upgraded stats get
		// yellow text with a red stroke.
		Color color1 = new Color(240f / 255f, 245f / 255f, 250f / 255f, 255f / 255f);
		Color color2 = new Color(127f / 255f, 173f / 255f, 189f / 255f, 255f / 255f);
		carNameLabel.text = localization.Get(viewCar + "Name");
		carNameLabelStroke.text = carNameLabel.text;
		carContainer.spriteName = viewCar + "Skin" +
									menuScript.pGlobals.globalsText[viewCar + "Skins"].l[0].i +
									"_Texture";
									
		String[] upgradeList = {"MaxSpeed", "Handling", "Weight"};
		string tWidgetName;
		GameObject tWidget1;
		GameObject tWidget2;
		Dictionary<String, float> upgrades = GenericFunctionsScript.getUpgradeForCar(viewCar);
		foreach(String item in upgradeList)
		{
			tWidgetName = "CarCurrent" + item + "Value";
			tWidget1 = GameObject.Find(tWidgetName);
			tWidget2 = GameObject.Find(tWidgetName + "Stroke");
			float value = menuScript.pGlobals.sharedText["CarSetting"].d[viewCar].d[item].f;
			value += upgrades[item];
			tWidget1.GetComponent<UILabel>().text = value.ToString() + "%";
			tWidget2.GetComponent<UILabel>().text = value.ToString() + "%";
			if(upgrades[item] > 0.0001f)
			{
					tWidget1.GetComponent<UILabel>().color = Color.yellow;
					tWidget2.GetComponent<UILabel>().color = Color.red;
					GameObject.Find("CarCurrent" + item).GetComponent<UILabel>().color = Color.yellow;
					GameObject.Find("CarCurrent" + item + "Stroke").GetComponent<UILabel>().color = Color.red;
					upgradeFound = true;
			}
			if(upgrades[item] < 0.0001f)
			{
					tWidget1.GetComponent<UILabel>().color = color1;
					tWidget2.GetComponent<UILabel>().color = color2;
					GameObject.Find("CarCurrent" + item).GetComponent<UILabel>().color = color1;
					GameObject.Find("CarCurrent" + item + "Stroke").GetComponent<UILabel>().color = color2;
			}
		}
		// The upgrade badge shows only if at least one of the three stats has an upgrade.
		carCurrentUpgrade.gameObject.active = upgradeFound;
		carCurrentUpgradeStroke.gameObject.active = upgradeFound;
		
		
		
		if (!previewing){
			ViewSkins(viewCar);
		}
	}
	
	/// <summary>
	/// First resets all four skin buttons to the unowned state (BuySkin, icon and price label),
	/// then switches each owned skin to SelectSkin and hides its price. Skin numbers in the list
	/// must be 1 to 4 to match a "SkinN" button. Finally it moves the selector onto the index-0
	/// skin.
	/// </summary>
	public void ViewSkins(string carName){

		string tButtonName;
		GameObject go;
		int skinCount = 4;
		
		//initialize "Skin1" ... "Skin4" 
		for (int i=1; i < skinCount+1; i++){		
			tButtonName = "Skin" + i.ToString();
			go = GameObject.Find(tButtonName);			
			go.GetComponent<UIButtonMessage>().functionName = "BuySkin";
			go.GetComponent<UIButtonMessage>().target = carPanel;			
			go.transform.Find("Image").GetComponent<UISprite>().spriteName = carName + "Skin" + i.ToString() +
																			"Icon_Texture";
			go.transform.Find("Label").gameObject.active = true;
			go.transform.Find("LabelBackground").gameObject.active = true;
		}
		
		//initialize the bought skins based on their index; [0] is the current skin;
		List<DicEntry> skins = menuScript.pGlobals.globalsText[carName + "Skins"].l;

		foreach (DicEntry suitableSkin in skins){
			tButtonName = "Skin" + suitableSkin.i;
			go = GameObject.Find(tButtonName);
			go.GetComponent<UIButtonMessage>().functionName = "SelectSkin";
			go.GetComponent<UIButtonMessage>().target = carPanel;
			GameObject.Find(tButtonName).transform.Find("LabelBackground").gameObject.active = false;
			GameObject.Find(tButtonName).transform.Find("Label").gameObject.active = false;
		}
		
		// Index 0 is the car's current skin.
		UpdateSkinSelector("Skin" + menuScript.pGlobals.globalsText[carName + "Skins"].l[0].i.ToString());		
	}
	
	public void PreviewSkin(GameObject go){
		// Skin button names such as "Skin2" already contain "Skin", so ViewSkin builds, for
		// example, "TaxiSkin2_Texture".
		ViewSkin(go.name);
	}
	
	public void UnPreviewSkin(GameObject go){
		carCurrentStatusLabel.gameObject.active = false;
		carCurrentStatusLabelStroke.gameObject.active = false;
		// Returns to the skin last chosen through SelectSkin or BuySkin.
		ViewSkin("Skin" + skinNumberString);
	}
	
	public void ViewSkin(string skinName){
		carContainer.spriteName = selectedCar + skinName + "_Texture";
	}
	
	public void UpdateCarSelector(string carName){					
		// Moves the selection frame to the button's world position and resets its scale, which may
		// have been changed elsewhere.
		carSelector.transform.position = GameObject.Find(carName).GetComponent<Transform>().transform.position;
		carSelector.transform.localScale = new Vector3 (50f, 50f, 1f);
	}
	
	public void UpdateSkinSelector(string skinName){					
		skinSelector.transform.position = GameObject.Find(skinName).GetComponent<Transform>().transform.position;
		skinSelector.transform.localScale = new Vector3 (54f, 54f, 1f);
	}
	
	/// <summary>
	/// Like the first half of ViewSkins, but for selectedCar. It leaves the message targets and the
	/// selector alone; callers move the selector themselves.
	/// </summary>
	private void UpdateSkins(){
		string tButtonName;
		int skinCount = 4;
		GameObject go;
		
		//Objects 1 .. 4 are designated for skins; initialize them
		for (int i=1; i < skinCount+1; i++){		
			tButtonName = "Skin" + i.ToString();
			go = GameObject.Find(tButtonName);			
			go.GetComponent<UIButtonMessage>().functionName = "BuySkin";						
			go.transform.Find("Image").GetComponent<UISprite>().spriteName = selectedCar + "Skin" + i.ToString() +
																			"Icon_Texture";
			go.transform.Find("Label").gameObject.active = true;
			go.transform.Find("LabelBackground").gameObject.active = true;
		}

		List<DicEntry> skins = menuScript.pGlobals.globalsText[selectedCar + "Skins"].l;
		
		foreach (DicEntry suitableSkin in skins){
			tButtonName = "Skin" + suitableSkin.i;
			go = GameObject.Find(tButtonName);
			GameObject.Find(tButtonName).GetComponent<UIButtonMessage>().functionName = "SelectSkin";
			go.transform.Find("LabelBackground").gameObject.active = false;
			go.transform.Find("Label").gameObject.active = false;
		}
	}
	
	/// <summary>
	/// Makes the clicked car the player's car. The name is stored both in data.playerCar and in
	/// globalsText PlayerCar. It refreshes the stats as ViewCar does, undoes any preview dimming,
	/// moves the selector and then selects the car's current skin; saving happens inside
	/// SelectSkin.
	/// </summary>
	public void SelectCar(GameObject go){
		
		upgradeFound = false;
		Color color1 = new Color(240f / 255f, 245f / 255f, 250f / 255f, 255f / 255f);
		Color color2 = new Color(127f / 255f, 173f / 255f, 189f / 255f, 255f / 255f);
		
		selectedCar = go.name;
		menuScript.pGlobals.data.playerCar = selectedCar;
		menuScript.pGlobals.globalsText["PlayerCar"].s = selectedCar;
		
		carNameLabel.text = localization.Get(selectedCar + "Name");
		carNameLabelStroke.text = carNameLabel.text;
							
		//Display the proper set of upgrades for the selecteed car.
		String[] upgradeList = {"MaxSpeed", "Handling", "Weight"};
		string tWidgetName;
		GameObject tWidget1;
		GameObject tWidget2;
		Dictionary<String, float> upgrades = GenericFunctionsScript.getUpgradeForCar(selectedCar);
		foreach(String item in upgradeList)
		{
			tWidgetName = "CarCurrent" + item + "Value";
			tWidget1 = GameObject.Find(tWidgetName);
			tWidget2 = GameObject.Find(tWidgetName + "Stroke");
			float value = menuScript.pGlobals.sharedText["CarSetting"].d[selectedCar].d[item].f;
			value += upgrades[item];
			tWidget1.GetComponent<UILabel>().text = value.ToString() + "%";
			tWidget2.GetComponent<UILabel>().text = value.ToString() + "%";
			
			if(upgrades[item] > 0.0001f)
			{
					tWidget1.GetComponent<UILabel>().color = Color.yellow;
					tWidget2.GetComponent<UILabel>().color = Color.red;
					GameObject.Find("CarCurrent" + item).GetComponent<UILabel>().color = Color.yellow;
					GameObject.Find("CarCurrent" + item + "Stroke").GetComponent<UILabel>().color = Color.red;
					upgradeFound = true;
			}
			if(upgrades[item] < 0.0001f)
			{
					tWidget1.GetComponent<UILabel>().color = color1;
					tWidget2.GetComponent<UILabel>().color = color2;
					GameObject.Find("CarCurrent" + item).GetComponent<UILabel>().color = color1;
					GameObject.Find("CarCurrent" + item + "Stroke").GetComponent<UILabel>().color = color2;
			}
		}
		carCurrentUpgrade.gameObject.active = upgradeFound;
		carCurrentUpgradeStroke.gameObject.active = upgradeFound;
		
		menuScript.menuAudio.playSound(Resources.Load("Audio/MenuSelect_SFX") as AudioClip, false, 1f);
		
		carCurrentStatusLabel.gameObject.active = false;
		carCurrentStatusLabelStroke.gameObject.active = false;
		skinButtons.SetActiveRecursively(true);
		skinHeader.SetActiveRecursively(true);
		skinSelector.SetActiveRecursively(true);
		carContainer.color = new Color(1f, 1f, 1f, 1f);
		UpdateCarSelector(selectedCar);
		UpdateSkins();
		
		// This is the skin at index 0, so SelectSkin finds it there and its swap leaves the list
		// unchanged.
		GameObject skinGameObject = GameObject.Find("Skin"+ menuScript.pGlobals.globalsText[selectedCar + "Skins"].l[0].i.ToString());
		SelectSkin(skinGameObject);
	}
	
	public void SelectSkin(GameObject go){	
		
		// Button names are "Skin" followed by the number, so "Skin3" yields "3" and then 3.
		skinNumberString = go.name.Substring(4);
		Debug.Log("SelectSkin: " + skinNumberString);
		int skinNumber = int.Parse(skinNumberString);
		
		//Change the set skin to the one mentioned
		menuScript.pGlobals.globalsText["CarSkin"].i = skinNumber;
		
		//make sure the mentioned skin is in the listvector
		List<DicEntry> skins = menuScript.pGlobals.globalsText[selectedCar + "Skins"].l;
		int i;
		// Searches from the end. If a number appears twice, the later entry is the one swapped.
		for(i = skins.Count - 1; i >= 0; i--){
			if (skinNumber == skins[i].i){
				break;
			}
		}
		
		//The skin number was not found in the skins list!
		if (i < 0){
			throw new UnityException("The skin number " + skinNumber + " was not found in the skin list!");
		}
		
		
		//PlayerCarSkin0 is always the current selected one
		int currentSkinNumber = menuScript.pGlobals.globalsText[selectedCar + "Skins"].l[0].i;
		// Swaps the chosen entry into index 0, keeping the current-skin rule. For example, [1, 3,
		// 2] with skin 2 chosen (i = 2) becomes [2, 3, 1].
		menuScript.pGlobals.globalsText[selectedCar + "Skins"].l[0].i = menuScript.pGlobals.globalsText[selectedCar + "Skins"].l[i].i;
		menuScript.pGlobals.globalsText[selectedCar + "Skins"].l[i].i = currentSkinNumber;
		UserData.save();
		
		//Update the right carcontainer		
		carContainer.spriteName = selectedCar + "Skin" + skinNumber.ToString() + "_Texture";
		SetCarButtonSkin(selectedCar);
		carCurrentStatusLabel.gameObject.active = false;
		carCurrentStatusLabelStroke.gameObject.active = false;
		UpdateSkinSelector("Skin" + skinNumberString);
	}
	
	/// <summary>
	/// Called by name from the UIButtonMessage set in LockCarButtons. Money must be at least the
	/// cost; for example, 1200 with a cost of 1000 leaves 200. The purchase is saved before
	/// SelectCar, and UnlockCarButtons runs afterwards to rewire the bought car's button to
	/// SelectCar.
	/// </summary>
	void BuyCar(GameObject wishCar){
		string wishCarString = wishCar.name;		
		int cost = menuScript.pGlobals.sharedText["CarSetting"].d[wishCarString].d["Cost"].i;
		if (menuScript.pGlobals.globalsText["Money"].i >= cost)
		{
			menuScript.pGlobals.globalsText["Money"].i -= cost;
			menuScript.pGlobals.globalsText["UnlockedCars"].l.Add(new DicEntry(wishCarString));			
			menuScript.pGlobals.medalManager.updateMedal(MedalsManager.Medal.ALL_CARS, wishCarString);
			UserData.save();			
			menuScript.menuAudio.playSound(Resources.Load("Audio/MenuBuy_SFX") as AudioClip, false, 0.5f);
			Debug.Log("You've bought the car: " + wishCarString);			
			UpdateCash();			
			SelectCar(wishCar);
			UnlockCarButtons();
		}
		else{
			//Can't buy; notify user
			NotEnoughMoney();
			Debug.Log("You do not have enough money for car " + wishCarString);
		}
	}
	
	/// <summary>
	/// Plays the refusal sound and pops the status label and its stroke from 0 to scale 32 in 0.1
	/// s. Any earlier tween is removed first, so the pop replays on each refusal.
	/// </summary>
	public void NotEnoughMoney(){
		menuScript.menuAudio.playSound(Resources.Load("Audio/MenuCannotBuy_SFX") as AudioClip, false, 1f);
		carCurrentStatusLabel.gameObject.active = true;
		carCurrentStatusLabelStroke.gameObject.active = true;
		if (carCurrentStatusLabel.GetComponent<TweenScale>()){
			Destroy(carCurrentStatusLabel.GetComponent<TweenScale>());
		}
		TweenScale tweenScale = carCurrentStatusLabel.AddComponent<TweenScale>();
		tweenScale.from = new Vector3(0f, 0f, 0f);
		tweenScale.to = new Vector3(32f, 32f, 32f);
		tweenScale.duration = 0.1f;
		tweenScale.method = UITweener.Method.EaseOut;
		
		if (carCurrentStatusLabelStroke.GetComponent<TweenScale>()){
			Destroy(carCurrentStatusLabelStroke.GetComponent<TweenScale>());
		}
		TweenScale tweenScale2 = carCurrentStatusLabelStroke.AddComponent<TweenScale>();
		tweenScale2.from = new Vector3(0f, 0f, 0f);
		tweenScale2.to = new Vector3(32f, 32f, 32f);
		tweenScale2.duration = 0.1f;
		tweenScale2.method = UITweener.Method.EaseOut;
	}
	
	private void BuySkin(GameObject wishSkin){
		//BuySkin
		Debug.Log("BuySkin called from " + wishSkin);
		
		//get the skin name
		string wishSkinString = selectedCar + wishSkin.name;
		Debug.Log("So we want to purchase: " + wishSkinString);
		
		//Parse the name and the number
		string carNameString = wishSkinString.Substring(0, wishSkinString.IndexOf("Skin"));
		int skinNumber = int.Parse(wishSkinString.Substring(wishSkinString.Length-1));
		// Skin prices depend only on the skin number, not on the car, through keys such as
		// "CarSkin3Cost" in sharedText Misc.
		int skinCost = menuScript.pGlobals.sharedText["Misc"].d["CarSkin"+skinNumber+"Cost"].i;
		Debug.Log("Price of this skin is " + skinCost);
		
		//Check the price
		if (menuScript.pGlobals.globalsText["Money"].i >= skinCost){
		
			//Deduct price
			menuScript.pGlobals.globalsText["Money"].i -= skinCost;
		
			//Add skin as unlocked in the described car			
			menuScript.pGlobals.globalsText[carNameString + "Skins"].l.Insert(0, new DicEntry(skinNumber)); 
			menuScript.pGlobals.medalManager.updateMedal(MedalsManager.Medal.ALL_SKINS, wishSkinString);
			
			//Current playerselected skin is the new bought one
			skinNumberString = skinNumber.ToString();
			menuScript.pGlobals.globalsText["CarSkin"].i = skinNumber;
			UserData.save();
			carContainer.spriteName = selectedCar + "Skin" + skinNumber.ToString() + "_Texture";
			
			Debug.Log("Congratulations with the purchase of  carskin " + skinNumber + " of car " + carNameString);
			menuScript.menuAudio.playSound(Resources.Load("Audio/MenuBuy_SFX") as AudioClip, false, 0.5f);
			
			//Locked buttons don't have a skin; update
			UpdateSkins();
			
			//Update the car context button's skin, too!
			SetCarButtonSkin(selectedCar);
			
			//Select the skin in the graphical panel
			UpdateSkinSelector("Skin" + skinNumberString);
			
			//Update the cash
			UpdateCash();			
			
		} else {
		
			//Can't buy; notify user
			NotEnoughMoney();
			Debug.Log("You do not have enough money for carskin " + skinNumber + " of car " + carNameString);	
		}
	}
	
	/// <summary>
	/// Shows the balance as, for example, "$ 1500" and pulses the "CashValue" object from scale 64
	/// down to 32 over 0.3 s, after removing any running tween.
	/// </summary>
	private void UpdateCash(){		
		cashValueLabel.text = "$ " + menuScript.pGlobals.globalsText["Money"].i.ToString();
		if (GameObject.Find("CashValue").GetComponent<TweenScale>()){
			Destroy(GameObject.Find("CashValue").GetComponent<TweenScale>());
		}
		TweenScale cashValueTweenScale = GameObject.Find("CashValue").AddComponent<TweenScale>();
		cashValueTweenScale.from = new Vector3(64f, 64f, 64f);
		cashValueTweenScale.to = new Vector3(32f, 32f, 32f);
		cashValueTweenScale.duration = 0.3f;
		cashValueTweenScale.method = UITweener.Method.EaseInOut;
	}
	
	/// <summary>
	/// Hides the header, cash and navigation buttons, then shrinks the whole panel to zero scale
	/// over 0.3 s. The other widgets stay active and shrink along with the panel.
	/// </summary>
	public void CarPanelOut(){		
		carHeader.gameObject.active = false;
		cash.SetActiveRecursively(false);
		backButton.SetActiveRecursively(false);
		brandingButton.SetActiveRecursively(false);
		raceButton.SetActiveRecursively(false);
		if (carPanel.gameObject.GetComponent<TweenScale>()){
			Destroy(carPanel.gameObject.GetComponent<TweenScale>());
		}
		TweenScale tweenScale = carPanel.gameObject.AddComponent<TweenScale>();
		tweenScale.duration = .3f;
		tweenScale.to = new Vector3(0f, 0f, 0f);
		tweenScale.method = UITweener.Method.EaseIn;
	}
}
