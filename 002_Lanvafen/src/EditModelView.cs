/*
 * Runs the model-editing screen, where a right-hand bar of buttons switches between panels under
 * Panels and a shared FixedUI overlay shows only for the lighting and orientation panels.
 * WhenStart finds every child by name, maps five buttons to their panels in dicPanels, wires the
 * click handlers, then clicks the basic-info button so that panel opens first. Saving sends the
 * basic-info fields and the uploaded model link to the server. Both saving and re-uploading
 * discard the uploaded model and its helper objects before changing UI.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.Http;

public class EditModelView : ViewPresenter {
	private GameObject reuploadBtn;
	private GameObject basicInfoBtn;
	private GameObject productInfoBtn;
	private GameObject adjustSizeBtn;
	private GameObject adjustOrientationBtn;
	private GameObject addLightingBtn;
	private GameObject addTypeBtn;
	private GameObject saveBtn;

	private Transform panelsRoot;//父节点
	private GameObject basicInfoPanel;
	private GameObject productInfoPanel;
	private GameObject adjustSizePanel;
	private GameObject adjustOrientationPanel;
	private GameObject addLightingPanel;
	private GameObject addTypePanel;
	private GameObject typePicPanel;

	private GameObject fixedUI;

	//商品ID 换货和编辑的时候会用到
	public int goodID = -1;

	/// <summary>
	/// Maps each right-bar button to the panel it opens; looking up any other button throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<GameObject, GameObject> dicPanels = new Dictionary<GameObject, GameObject>();

	protected override void WhenStart() {
		base.WhenStart();
		fixedUI = transform.Find("FixedUI").gameObject;
		panelsRoot = transform.Find ("Panels");
		//初始化按钮
		Transform tfRightBar = transform.Find ("RightBar");
		reuploadBtn = tfRightBar.Find ("Reupload").gameObject;
		basicInfoBtn = tfRightBar.Find ("BasicInfo").gameObject;
		productInfoBtn = tfRightBar.Find ("ProductInfo").gameObject;
		adjustOrientationBtn = tfRightBar.Find ("Orientation").gameObject;
		addLightingBtn = tfRightBar.Find ("Lighting").gameObject;
		addTypeBtn = tfRightBar.Find ("AddType").gameObject;
		saveBtn = tfRightBar.Find ("Save").gameObject;
		//初始化分支
		basicInfoPanel = panelsRoot.transform.Find ("BasicInfoPanel").gameObject;
		productInfoPanel = panelsRoot.transform.Find ("ProductInfoPanel").gameObject;
		adjustOrientationPanel = panelsRoot.transform.Find ("AdjustOrientationPanel").gameObject;
		addLightingPanel = panelsRoot.transform.Find ("AddLightingPanel").gameObject;
		addTypePanel = panelsRoot.transform.Find ("AddTypePanel").gameObject;

		//设置面板字典
		dicPanels.Add (basicInfoBtn, basicInfoPanel);
		dicPanels.Add (productInfoBtn, productInfoPanel);
		dicPanels.Add (adjustOrientationBtn, adjustOrientationPanel);
		dicPanels.Add (addLightingBtn, addLightingPanel);
		dicPanels.Add (addTypeBtn, addTypePanel);


		//功能按钮点击监听
		UIClickListener.Get (basicInfoBtn).ClickHandler += (go) => {
			fixedUI.SetActive(false);
		};
		UIClickListener.Get (productInfoBtn).ClickHandler += (go) => {
			fixedUI.SetActive(false);
		};
		UIClickListener.Get (addLightingBtn).ClickHandler += (go) => {
			fixedUI.SetActive(true);
		};
		UIClickListener.Get (adjustOrientationBtn).ClickHandler += (go) => {
			fixedUI.SetActive(true);
		};
		UIClickListener.Get (addTypeBtn).ClickHandler += (go) => {
			fixedUI.SetActive(false);
		};


		UIClickListener.Get (reuploadBtn).ClickHandler += OnReuploadBtnClick;
		// addTypeBtn now has at least two handlers, run in the order added: the FixedUI hide
		// above, then OnAddTypeBtnClick.
		UIClickListener.Get (addTypeBtn).ClickHandler += OnAddTypeBtnClick;
		UIClickListener.Get (saveBtn).ClickHandler += OnSaveBtnClick;

		//添加footerbutton点击事件
		ToggleButton[] _buttons = tfRightBar.GetComponentsInChildren<ToggleButton>();
		foreach (ToggleButton b in _buttons)
		{
			UIClickListener.Get(b.gameObject).ClickHandler += OnToggleBtnClick;
		}

		MyToggleGroup tb = new MyToggleGroup (_buttons);

		//默认设置
		UIClickListener.Get (basicInfoBtn).OnClick();

		// Material picking on the uploaded model is disabled while this screen is in use.
		Singleton<UploadModelManager>.Instance.model.GetComponent<MaterialsPicker>().enabled = false;

	}

	private void OnToggleBtnClick(GameObject go){
		OpenPanel (dicPanels [go]);
	}

	/// <summary>
	/// Returns at once if the panel is already showing; otherwise hides every active mapped panel
	/// first, so only the requested mapped panel stays visible.
	/// </summary>
	private void OpenPanel (GameObject panel) {
		if(panel.activeSelf){
			return;
		}
		foreach(KeyValuePair<GameObject, GameObject> kv in dicPanels){
			if(kv.Value.activeSelf) {
				kv.Value.SetActive(false);
			}
		}
		panel.SetActive (true);
	}

	private void OnReuploadBtnClick(GameObject go){
		//回到上传步骤
		DropModel();
		Singleton<UIManager>.Instance.DestroyUI(UIType.EditModelView);
		Singleton<UIManager>.Instance.ShowUI(UIType.UploadModelView);
	}

	private void OnAddTypeBtnClick(GameObject go){
		if (dicPanels [go].activeSelf){
			return;
		}
		//addTypePanel 只有一种情况，无缓存
		//关闭所有panel
		for(int i =0 ; i < panelsRoot.childCount; i++){
			GameObject child = panelsRoot.GetChild(i).gameObject;
			if(child.activeSelf){
				child.SetActive(false);
			}
		}
		//开启对应panel
		dicPanels[go].SetActive (true);

		//恢复toggle button为非激活状态
		Transform tfRightBar = transform.Find ("RightBar");
		ToggleButton[] _buttons = tfRightBar.GetComponentsInChildren<ToggleButton>();
		// Switches off each active toggle, so no bar button stays highlighted while the add-type
		// panel is open.
		foreach (ToggleButton b in _buttons){
			if(b.isActive)
				b.IsOn(false);
		}
	}

	private void OnSaveBtnClick(GameObject go){
		GoodBasicInfoPanel info = basicInfoPanel.GetComponent<GoodBasicInfoPanel>();
		// An empty or null name stops the save with error code -1, before any request or waiting
		// state starts.
		if (string.IsNullOrEmpty(info.Name)) {
			HTTPEvents.ErrorHandle(-1, "名称不能为空！");
			return;
		}
		APIHelper.DoWaiting();
		// Sends the basic-info panel's fields and the uploaded model's link; the callback acts
		// only on HTTPStatus.OK, so on any other status the model and this view stay in place.
		APIHelper.AddGoods(-1, info.Name, info.Categorys, info.StyleId, info.ColorType, info.Length, info.Width, info.Height, Singleton<UploadModelManager>.Instance.modelLink, null, string.Empty, string.Empty, null, string.Empty, 0, info.BrandId, info.Tags, info.AccessLevel, (result, status) => {
			if (status == HTTPStatus.OK) {
				//我的物品重新载入, 列出新物品
				DropModel();
				Singleton<UIManager>.Instance.DestroyUI(UIType.MyGoodView);
				Singleton<UIManager>.Instance.BackUI();
			}
		});
	}

	//离开编辑时移走上传的模型和它的辅助物体
	private void DropModel(){
		// The helper root and the uploaded model are both destroyed here; callers do this before
		// switching UI so neither object outlives the edit screen.
		Destroy(EditModelManager.instance.AiderRoot.gameObject);
		Destroy(Singleton<UploadModelManager>.Instance.model);
	}
}
