/*
 * Lets the user choose a second-level category from a panel built from ConfigHelper.Category, then
 * search brands in it while typing, and submits both IDs through APIHelper.ApplyForBrand.
 * selectedLevelID and selectedBrandID are the shared state. Choosing a different category or
 * typing resets the brand, and only clicking a result label sets it. Input changes are ignored
 * until a category is chosen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.Http;
using Lanvafen.MelvoVio.Models;

public class BrandApplyView : PersonalNextView {

	public GameObject addCategoryButton;
	public GameObject brandApplyButton;
	public GameObject createBrandButton;
	public Text categoryText;
	public InputField brandInput;
	public GameObject searchList;

	/// <summary>
	/// Filled once in WhenAwake from the search list's children; the search code writes indexes 0
	/// to 4, so at least five Text children are needed.
	/// </summary>
	Text[] labels;

	/// <summary>
	/// -1 means no category chosen; for the brand, -1 means no search result is picked.
	/// </summary>
	int selectedLevelID = -1;
	int selectedBrandID = -1;

	/// <summary>
	/// Maps each second-level button of the open selection panel to its category Id, and each shown
	/// result label to its brand Id.
	/// </summary>
	Dictionary<GameObject,int> secondLevelDic = new Dictionary<GameObject, int>();
	Dictionary<GameObject,int> resultListDic = new Dictionary<GameObject,int>();

	/// <summary>
	/// Set just before OnLabelClick writes the picked name into brandInput, so the change event
	/// that follows is consumed without a new search or clearing selectedBrandID.
	/// </summary>
	bool isClickResultItem;

	protected override void WhenAwake()
	{
		base.WhenAwake ();

		UIClickListener.Get(addCategoryButton).ClickHandler = OnSelectedCategoryButtonClick;
		UIClickListener.Get(brandApplyButton).ClickHandler = OnBrandApplyButtonClick;
		UIClickListener.Get(createBrandButton).ClickHandler = OnCreateBrandButtonClick;

		brandInput.onValueChanged.AddListener (OnInputValueChanged);

		labels = searchList.GetComponentsInChildren<Text>();

		for(int i=0;i<labels.Length;i++)
			UIClickListener.Get(labels[i].gameObject).ClickHandler += OnLabelClick;

		searchList.gameObject.SetActive (false);

	}

	void Update(){
		// While the list is shown, any held left button asks IsHitUI about the list background,
		// with a callback that hides the list.
		if(searchList.activeSelf){
			if(Input.GetMouseButton(0)){
				UIUtility.IsHitUI(searchList.transform.Find("Backgroud"),null,delegate {
					searchList.SetActive(false);
				});
			}
		}
	}

	void OnCreateBrandButtonClick(GameObject go){
		Singleton<UIManager>.Instance.ShowUI (UIType.CreateBrandView,delegate{
			Singleton<UIManager>.Instance.HideUI(UIType.BrandApplyView);
		});
	}

	void OnBrandApplyButtonClick(GameObject go){
		// Sends the IDs as they stand, -1 included; only an OK status leaves the view via BackUI.
		APIHelper.ApplyForBrand (selectedLevelID,selectedBrandID,delegate(Empty result,HTTPStatus status){
			if(status == HTTPStatus.OK)
				Singleton<UIManager>.Instance.BackUI();
		});
	}

	void OnLabelClick(GameObject go){
		if (go.GetComponent<Text>().text == "无") {
			searchList.SetActive(false);
			return;
		}

		isClickResultItem = true;
		brandInput.text = go.GetComponent<Text> ().text;
		selectedBrandID = resultListDic [go];
		searchList.SetActive (false);
	}

	void OnSelectedCategoryButtonClick(GameObject go){

		GameObject temp = Instantiate(Resources.Load("UI/Prefabs/BrandSelectView")) as GameObject;

		UIClickListener.Get (temp.transform.Find ("Close").gameObject).ClickHandler = OnCloseBrandSelectView;

		temp.transform.SetParent(gameObject.transform,false);

		// Keys from an earlier panel belong to buttons of that panel, so the map is rebuilt.
		secondLevelDic.Clear ();

		for (int i = 0; i < ConfigHelper.Category.Categorys.Count; i++) {

			float basicX = 199.5f;

			GameObject clone = Instantiate(Resources.Load("UI/Prefabs/BrandSelectSingleItem")) as GameObject;
			clone.transform.SetParent(temp.transform.Find("BrandSelectView/Grid"),false);

			clone.transform.Find("FirstLevelButton/Text").GetComponent<Text>().text = ConfigHelper.Category.Categorys[i].Name;

			for(int j=0;j<ConfigHelper.Category.Categorys[i].SecondLevels.Count;j++){
				GameObject tempSecondLevel = Instantiate(Resources.Load("UI/Prefabs/SecondLevelButton")) as GameObject;

				tempSecondLevel.GetComponentInChildren<Text>().text = ConfigHelper.Category.Categorys[i].SecondLevels[j].Name;

				secondLevelDic.Add(tempSecondLevel, ConfigHelper.Category.Categorys[i].SecondLevels[j].Id);

				tempSecondLevel.transform.SetParent(clone.transform,false);

				// Buttons run left to right, 58 + 31 per character wide, each centered half its
				// width past a 26-unit gap, with integer halving. For a two-character name: width
				// 120, center 199.5 + 26 + 60 = 285.5, next gap from 345.5.
				int secondLevelNameLength = ConfigHelper.Category.Categorys[i].SecondLevels[j].Name.Length;
				float width = (58+31*secondLevelNameLength)/2;
				basicX = basicX + 26 + width;

				tempSecondLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(basicX,0);
				basicX+= width;
				tempSecondLevel.GetComponent<RectTransform> ().sizeDelta = new Vector2 (58 + 31 * secondLevelNameLength, 58);

				tempSecondLevel.GetComponent<ToggleButton>().ClickAction = OnSecondTagButtonClick;
			}
		}

		ToggleButton[] secondLevelButtons = temp.GetComponentsInChildren<ToggleButton> ();
		MyToggleGroup toggleGroup =  new MyToggleGroup (secondLevelButtons);

	}

	void OnSecondTagButtonClick(GameObject go){

		// A brand picked under another category is let go, its name too.
		if (secondLevelDic [go] != selectedLevelID) {
			selectedBrandID = -1;
			brandInput.text = string.Empty;
		}
		selectedLevelID = secondLevelDic [go];

		categoryText.text = go.transform.parent.Find ("FirstLevelButton").GetComponentInChildren<Text> ().text + " - " + go.GetComponentInChildren<Text> ().text;

		BrandSelectView view = go.GetComponentInParent<BrandSelectView> ();

		// Stops further clicks on the panel during the 0.3 s fade before it is destroyed.
		view.GetComponent<CanvasGroup> ().blocksRaycasts = false;

		view.GetComponent<CanvasGroup>().DOFade(0,0.3f).OnComplete(delegate {Destroy(go.GetComponentInParent<BrandSelectView>().gameObject);}).Play();
	}

	void OnCloseBrandSelectView(GameObject go){
		Destroy (go.GetComponentInParent<BrandSelectView>().gameObject);
	}

	void OnInputValueChanged(string s){
		
		if (selectedLevelID == -1)
			return;

		if (isClickResultItem) {
			searchList.SetActive(false);
			isClickResultItem = false;
			return;
		}

		// Typing drops any brand picked earlier until a result is clicked again.
		selectedBrandID = -1;

		if (brandInput.text == string.Empty) {
			searchList.SetActive(false);
			return;
		}
		APIHelper.SearchBrand(selectedLevelID,brandInput.text,delegate(List<Brand> result, HTTPStatus status){

			searchList.SetActive(true);

			if(status == HTTPStatus.OK){

				if(brandInput.text == string.Empty){
					searchList.SetActive(false);
					return;
				}
				
				// At most five results are shown; with three results, labels 0 to 2 are filled and
				// 3 and 4 hidden.
				if(result.Count>=5){
					resultListDic.Clear();
					for(int i=0;i<5;i++){
						labels[i].gameObject.SetActive(true);
						labels[i].text = result[i].Name;
						resultListDic.Add(labels[i].gameObject, result[i].Id);
					}
				}
				else if (result.Count > 0){
					resultListDic.Clear();
					for(int i=0; i<result.Count; i++){
						labels[i].gameObject.SetActive(true);
						labels[i].text = result[i].Name;
						resultListDic.Add(labels[i].gameObject, result[i].Id);
					}
					for(int i=result.Count; i<5; i++)
						labels[i].gameObject.SetActive(false);
				}
				else{
					labels[0].text = "无";

					for(int i=1; i<5; i++)
						labels[i].gameObject.SetActive(false);
				}
			}
		});
	}
}
