/*
 * Lists the user's own brands as rows fetched through APIHelper.GetOwnBrands, each showing logo,
 * category names, brand name and status, and lets a row be removed after a confirm dialog. Every
 * enable clears the grid and refetches. AdjustView resizes grid and content from the row count
 * after loading and after each removal, and brandDictionary ties each row's remove button to its
 * brand Id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using DG.Tweening;
using Lanvafen.Http;
using Lanvafen.MelvoVio.Models;

public class BrandManagerView : PersonalNextView {

	public GridLayoutGroup grid;
	public ScrollRect scrollRect;
	public Button applyButton;

	public GameObject content;

	Dictionary<GameObject,int> brandDictionary = new Dictionary<GameObject,int>();

	protected override void WhenAwake()
	{
		base.WhenAwake ();

		UIClickListener.Get (applyButton.gameObject).ClickHandler = OnApplyButtonClick;
	}

	void OnEnable(){
		for (int i = 0; i < grid.transform.childCount; i++) {
			Destroy(grid.transform.GetChild(i).gameObject);
		}
		ShowBrandList ();
	}

	void OnApplyButtonClick(GameObject go){
		Singleton<UIManager>.Instance.ShowUI (UIType.BrandApplyView,delegate{
			Singleton<UIManager>.Instance.HideUI (UIType.BrandManagerView);
		});
	}

	void OnRemoveButtonClick(GameObject go){

		MessageBoxView.DisplayWithContent("提示", "确定移除？", "确定", "取消", null, delegate {

			// Runs only from the dialog's confirm callback.
			APIHelper.RemoveBrand(brandDictionary[go],delegate(Empty result, HTTPStatus status){
				if(status == HTTPStatus.OK){

					// The row is the button's parent; DestroyImmediate removes it now, so
					// AdjustView's child count already excludes it, which Destroy, deferred to
					// frame end, would not.
					DestroyImmediate(go.transform.parent.gameObject);

					AdjustView();
				}
			});

		}, null);
	}

	void ShowBrandList(){
		APIHelper.GetOwnBrands (delegate(List<OwnBrand> result, HTTPStatus status) {
			APIHelper.DoWaiting ();
			
			if(status == HTTPStatus.OK){

				for(int i=0;i<result.Count;i++){
						GameObject clone = Instantiate(Resources.Load("UI/Prefabs/BrandSingleItem")) as GameObject;

						Transform tempParent = clone.transform;

						tempParent.SetParent(grid.transform,false);

						MJTextureLoader loader = new MJTextureLoader ();
						RawImage logo = tempParent.Find ("Logo").GetComponent<RawImage> ();
						// The loader's indexer supplies a texture at once, and the callback swaps
						// in the downloaded one when it arrives.
						logo.texture = loader[ConfigHelper.WebConfig.PicturePath+result[i].Logo,delegate(Texture2D tex) {
							logo.texture = tex;
						}];

						// A first- or second-level Id missing from ConfigHelper.Category leaves
						// that label empty.
						FirstLevel fistLevelCategory = ConfigHelper.Category.Categorys.Find((FirstLevel m) => {
							return m.Id == result[i].FirstLevelId;
						});

						tempParent.Find ("FirstLevel").GetComponent<Text> ().text = fistLevelCategory != null ? fistLevelCategory.Name : string.Empty;

						SecondLevel secondLevelCategory = fistLevelCategory == null ? null : fistLevelCategory.SecondLevels.Find((SecondLevel m) => {
							return m.Id == result[i].SecondLevelId;
						});

						tempParent.Find ("SecondLevel").GetComponent<Text> ().text = secondLevelCategory != null ? secondLevelCategory.Name : string.Empty;

						tempParent.Find ("BrandName").GetComponent<Text> ().text = result[i].Name.ToString ();

						tempParent.Find ("Status").GetComponent<Text> ().text = ConvertIDIntoStatus (result [i].Status);

						brandDictionary.Add(tempParent.Find("RemoveButton").gameObject,result[i].Id);

						UIClickListener.Get(tempParent.Find("RemoveButton").gameObject).ClickHandler = OnRemoveButtonClick;
				}

				AdjustView();
			}
		});
	}

	/// <summary>
	/// Each row is 170 units tall, so four rows give a 680-unit grid and content. Scrolling turns
	/// on from seven rows; the apply button sits at y -194 for up to three rows, -364 for four to
	/// six, and -619 beyond.
	/// </summary>
	public void AdjustView(){

		int childCount = grid.transform.childCount;

		float itemHeight = 170;

		grid.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (1868, childCount*itemHeight);

		if (grid.transform.childCount >= 1)
			grid.transform.GetChild (0).Find ("TopLine").gameObject.SetActive (false);

		content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (1868, 170*childCount);

		if (grid.transform.childCount >= 7)
			scrollRect.enabled = true;
		else
			scrollRect.enabled = false;

		if (grid.transform.childCount <= 3)
			applyButton.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0, -(300-106), 0);
		else if (grid.transform.childCount <= 6 && grid.transform.childCount >= 4)
			applyButton.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0, -(300-106+170), 0);
		else
			applyButton.gameObject.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0, -619, 0);
	}

	/// <summary>
	/// Maps status 1, 2 and 3 to their three labels; any other value yields an empty string.
	/// </summary>
	string ConvertIDIntoStatus(int status){

		string s = string.Empty;

		switch (status) {
		case 1:s = "审核中";
			break;
		case 2:s = "审核不通过";
			break;
		case 3:s = "正常";
			break;
		}

		return s;
	}
}
