/*
 * Builds a horizontally scrolling price list for a house plan: one column per room decoration and
 * per public decoration, each listing its item prices and a room total, with a grand total in the
 * top bar. RequestInventory fetches the list and ShowInventory fills the columns from pooled
 * copies of hidden templates. RefreshRoom writes the prices as "¥" plus a whole number, and the
 * totals are later recomputed by parsing that text back. Category toggles filter the items and
 * rebuild everything from the stored inventory. An ERP order number can be bound to the list,
 * which locks the input.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;

/// <summary>
/// Shows the decoration list and opens the room detail view; the enter* fields carry the opened
/// column across that round trip.
/// </summary>
public class DecorationListView : PersonalNextView {
	private enum ScrollBtn
	{
		TurnLeftBtn = 0,
		TurnRightBtn = 1,
	};

	/// <summary>
	/// These lookups are keyed by each column's detail button, so a button maps to the name, area
	/// and total passed to the detail view.
	/// </summary>
	private Dictionary<GameObject, string> dicRoomName = new Dictionary<GameObject, string>();
	private Dictionary<GameObject, string> dicRoomArea = new Dictionary<GameObject, string>();
	private Dictionary<GameObject, string> dicRoomTotalPrice = new Dictionary<GameObject, string>();
	private Dictionary<GameObject, RoomDeco> dicRoomDeco = new Dictionary<GameObject, RoomDeco>();
	private Dictionary<GameObject, PublicDeco> dicPublicDeco = new Dictionary<GameObject, PublicDeco>();

	public HousePlanInfo planInfo;
	private GameObject topBar;
	private GameObject bottomBar;
	private GridLayoutGroup bottomBarGrid;
	private GameObject turnLeftBtn, turnRightBtn, syncInventoryBtn, downloadInventoryBtn, mask;
	/// <summary>
	/// The scroll maths treats this as the grid's anchored x when scrolled fully to the start.
	/// </summary>
	private float bottomGridStartPosX;
	public PublicDeco enterPublicDeco;
	public RoomDeco enterRoomDeco;
	public bool isInventoryChanged;
	public DecoList inventory = new DecoList();
	private bool isScrolling;
	/// <summary>
	/// Sibling index of the opened column within the bottom grid; -1 means nothing is open.
	/// </summary>
	public int enterRoomIndex = -1;

	private GameObject artificialCategoryBtn, furnitureCategoryBtn, materialCategoryBtn; //人工辅材，家居用品，家装主材
	private GameObject updateERPbtn, createERPbtn;
	private InputField erpInputField;
	private GameObject clearOrderNumBtn;
	/// <summary>
	/// Holds the categories currently shown; all three are added at start, so every item shows
	/// until a toggle removes one.
	/// </summary>
	private List<string> inventoryCategory = new List<string>();

	private GameObject roomChildTemplate, roomTemplate, noneDecoTemplate;
	private List<GameObject> roomChildPool = new List<GameObject>();
	private List<GameObject> roomPool = new List<GameObject>();
	private List<GameObject> noneDecoPool = new List<GameObject>();
	/// <summary>
	/// Maps each pool list to its template so GetFromPool can instantiate when that list is empty.
	/// </summary>
	private Dictionary<List<GameObject>, GameObject> dicPool = new Dictionary<List<GameObject>, GameObject>();
	private Transform pool;

	protected override void WhenStart ()
	{
		base.WhenStart ();
		// Zero asks for the existing list; the sync button passes one to regenerate it.
		RequestInventory (0);

		topBar = transform.Find ("ScrollView/Content/TopBar").gameObject;
		bottomBar = transform.Find ("ScrollView/Content/BottomBar").gameObject;
		bottomBarGrid = bottomBar.transform.Find ("Scrollview/Grid").GetComponent<GridLayoutGroup> ();
		turnLeftBtn = transform.Find ("ScrollView/Content/TurnLeftButton").gameObject;
		turnRightBtn = transform.Find ("ScrollView/Content/TurnRightButton").gameObject;
		syncInventoryBtn = topBar.transform.Find ("Price/SyncListButton").gameObject;
		downloadInventoryBtn = topBar.transform.Find ("Price/DownloadListButton").gameObject;
		artificialCategoryBtn = topBar.transform.Find ("ManualMaterial/Check").gameObject;
		materialCategoryBtn = topBar.transform.Find ("MainMaterial/Check").gameObject;
		furnitureCategoryBtn = topBar.transform.Find ("Furniture/Check").gameObject;
		createERPbtn = topBar.transform.Find ("ERP/Create").gameObject;
		updateERPbtn = topBar.transform.Find ("ERP/Update").gameObject;
		erpInputField = topBar.transform.Find ("ERP/InputField").GetComponent<InputField> ();
		clearOrderNumBtn = topBar.transform.Find ("ERP/ClearNum").gameObject;
		mask = transform.Find ("Mask").gameObject;

		roomChildTemplate = transform.Find ("Templates/PriceItemOfRoomItemOfDecorationList").gameObject;
		roomTemplate = transform.Find ("Templates/RoomItemOfDecorationList").gameObject;
		noneDecoTemplate = transform.Find ("Templates/NoListIcon").gameObject;

		pool = transform.Find ("Pool");

		UIClickListener.Get (createERPbtn).ClickHandler = OnCreateERPBtnClick;
		UIClickListener.Get (updateERPbtn).ClickHandler = OnUpdateERPBtnClick;
		UIClickListener.Get (clearOrderNumBtn).ClickHandler = OnClearERPNumBtnClick;

		UIClickListener.Get (turnRightBtn).ClickHandler = delegate(GameObject go) {
			OnScrollBtnClick (ScrollBtn.TurnRightBtn);
		};
		UIClickListener.Get (turnLeftBtn).ClickHandler = delegate(GameObject go) {
			OnScrollBtnClick (ScrollBtn.TurnLeftBtn);
		};
		UIClickListener.Get (syncInventoryBtn).ClickHandler = OnSynchronizeDecoListBtnClick;
		UIClickListener.Get (downloadInventoryBtn).ClickHandler = OnDownLoadDecoListClick;
		UIClickListener.Get (artificialCategoryBtn).ClickHandler += delegate(GameObject go) {
			OnCategoryBtnClick (go, "人工辅材");
		};
		UIClickListener.Get (materialCategoryBtn).ClickHandler += delegate(GameObject go) {
			OnCategoryBtnClick (go, "家装主材");
		};
		UIClickListener.Get (furnitureCategoryBtn).ClickHandler += delegate(GameObject go) {
			OnCategoryBtnClick (go, "家居用品");
		};

		inventoryCategory.Add ("人工辅材");
		inventoryCategory.Add ("家居用品");
		inventoryCategory.Add ("家装主材");

		dicPool.Add (roomChildPool, roomChildTemplate);
		dicPool.Add (roomPool, roomTemplate);
		dicPool.Add (noneDecoPool, noneDecoTemplate);
	}

	/// <summary>
	/// On return from the detail view, only the column that was opened is rebuilt (and the top total
	/// recounted), and only if the detail view flagged a change. The entry fields are then reset so
	/// the next enable does nothing.
	/// </summary>
	private void OnEnable ()
	{
		if (enterRoomIndex > -1 && isInventoryChanged) {
			Transform room = bottomBarGrid.transform.GetChild (enterRoomIndex);
			RefreshRoom (room, enterRoomDeco, enterPublicDeco);
			RefreshDecorationTotalPrice ();
			ResetEnterParam ();
		}
	}

	private void OnSynchronizeDecoListBtnClick (GameObject go)
	{
		MessageBoxView.DisplayWithContent ("警告", "此操作将按最新的装修方案重新生成一份清单，原清单将被覆盖。",
			"确定", "取消", string.Empty, delegate() {
				// The count is read first and child 0 is taken each time, because re-parenting
				// into the pool removes it from the grid.
				int count = bottomBarGrid.transform.childCount;
				for (int i = 0; i < count; i++) {
					PutInToPool (bottomBarGrid.transform.GetChild (0).gameObject, roomPool);
				}
				RequestInventory (1);
			}, null, null);
	}

	public void OnDownLoadDecoListClick (GameObject go)
	{
		FileBrowserController controller = Singleton<UIManager>.Instance.GetController (UIType.FileBrowserView) as FileBrowserController;
		Singleton<UIManager>.Instance.ShowUI (UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.Directory, string.Empty);
		// The chosen directory comes back through OnSelectFile, which passes it with the plan id
		// to the download helper.
		controller.Callback = OnSelectFile;
	}

	private void OnSelectFile (string path)
	{
		HousePlanHelper.DownloadDecoList (planInfo.Id, path);
	}

	private void OnScrollBtnClick (ScrollBtn scrollBtn)
	{
		// Clicks during a running tween are ignored; OnComplete clears the flag after 0.28 s.
		if (isScrolling == false) {
			isScrolling = true;
			float to = 0f;
			RectTransform t = bottomBarGrid.gameObject.GetComponent<RectTransform> ();
			// A step is three 530.2-wide columns (1590.6), the width of one page.
			float leftPos = GetBottomGridLeftPos ();
			if (scrollBtn == ScrollBtn.TurnLeftBtn) {
				// Moving toward the start is clamped at bottomGridStartPosX, and the target then
				// lies 70 units past it. Otherwise the remainder of the offset from the far end is
				// subtracted to land on a column edge. Example: 8 columns, start 0, leftPos -2651,
				// x -2400. The target is -809.4, the remainder is 251, and the result is -1060.4.
				to = (t.anchoredPosition.x + 1590.6f > bottomGridStartPosX) ? bottomGridStartPosX : t.anchoredPosition.x + 1590.6f;
				if (to == bottomGridStartPosX) {
					to += 70f;
				} else {
					float from = Mathf.Abs ((leftPos - t.anchoredPosition.x) % 530.2f);
					to = to - from;
				}
			} else {
				// Mirror of the left case, aligned to the start instead. Example: start 0, x -200,
				// 8 columns. The target is -1790.6, the remainder is 200, and the result is
				// -1590.6.
				to = (t.anchoredPosition.x - 1590.6f < leftPos) ? leftPos : t.anchoredPosition.x - 1590.6f;
				if (to == leftPos) {
					to -= 70f;
				} else {
					float delta = Mathf.Abs ((bottomGridStartPosX - t.anchoredPosition.x) % 530.2f);
					to = to + delta;
				}
			}
			t.DOAnchorPosX (to, 0.28f).OnComplete (delegate() {
				isScrolling = false;
			}).Play ();
		}
	}

	private void OnRoomDetailBtnClick (GameObject go, RoomDeco roomDeco)
	{
		enterRoomDeco = roomDeco;
		// The button sits under Title under the column, so the grandparent's index is the column's
		// position in the bottom grid. OnEnable uses it to find the column to rebuild.
		enterRoomIndex = go.transform.parent.parent.GetSiblingIndex ();
		// The callback hides this view once the detail view is shown; the column's name, area and
		// total come from the button-keyed lookups.
		Singleton<UIManager>.Instance.ShowUI (UIType.RoomDecoDetailView, delegate() {
			Singleton<UIManager>.Instance.HideUI (UIType.DecorationListView, null);
		}, dicRoomName [go], dicRoomArea [go], dicRoomTotalPrice [go], roomDeco, planInfo.Id, inventory, null, inventoryCategory);
	}

	private void OnRoomDetailBtnClick (GameObject go, PublicDeco publicDeco)
	{
		enterPublicDeco = publicDeco;
		// A room opened before without a change leaves its deco here, and RefreshRoom prefers it.
		enterRoomDeco = null;
		enterRoomIndex = go.transform.parent.parent.GetSiblingIndex ();
		Singleton<UIManager>.Instance.ShowUI (UIType.RoomDecoDetailView, delegate() {
			Singleton<UIManager>.Instance.HideUI (UIType.DecorationListView, null);
		}, dicRoomName [go], dicRoomArea [go], dicRoomTotalPrice [go], null, planInfo.Id, inventory, publicDeco, inventoryCategory);
	}

	private void RequestInventory (int isRebuild)
	{
		APIHelper.DoWaiting ();
		APIHelper.GetDecoList (planInfo.Id, isRebuild, delegate(DecoList r, HTTPStatus s) {
			if (s == HTTPStatus.OK) {
				// Keys are reused buttons, so old entries are dropped before new columns are
				// drawn.
				ClearDic ();
				inventory = r;
				ShowInventory (inventory);
			} else {
				// On any non-OK status the ERP input resets and the mask covers the view.
				UnBindERPStatus ();
				NotSupportCurDecorationData ();
			}
		});
	}

	private void ShowInventory (DecoList decoList)
	{
		// An existing bound order number puts the ERP input straight into its locked state.
		if (string.IsNullOrEmpty (decoList.BindOrderNum))
			UnBindERPStatus ();
		else
			BindERPStatus (decoList.BindOrderNum);

		string cityStr = string.Empty;
		// Without a city id, a fixed default city name is shown.
		if (planInfo.CityId > 0) {
			cityStr = ConfigHelper.Citys.Find (m => m.Id == planInfo.CityId).Name;
		} else {
			cityStr = "厦门";
		}

		topBar.transform.Find ("DecorationList/Content").GetComponent<Text> ().text = cityStr + "  " + planInfo.InnerArea + "㎡  " + planInfo.HouseLayout;

		// Room decorations come first and public decorations after them, so a column's sibling
		// index follows this order. New columns are appended, so callers that re-show must first
		// return the existing ones to the pool.
		for (int i = 0; i < inventory.RoomDecos.Count; i++) {
			GameObject go = GetFromPool (roomPool);
			go.transform.SetParent (bottomBarGrid.transform, false);
			RefreshRoom (go.transform, inventory.RoomDecos [i]);
		}

		for (int i = 0; i < inventory.PublicDecos.Count; i++) {
			GameObject go = GetFromPool (roomPool);
			go.transform.SetParent (bottomBarGrid.transform, false);
			RefreshRoom (go.transform, null, inventory.PublicDecos [i]);
		}

		RefreshDecorationTotalPrice ();
		// Width is one column per child, e.g. 6 columns give 3181.2.
		SetGridSize (bottomBarGrid.transform, 530.2f * bottomBarGrid.transform.childCount, 777f);
	}

	private void NotSupportCurDecorationData ()
	{
		turnRightBtn.SetActive (false);
		turnLeftBtn.SetActive (false);
		updateERPbtn.SetActive (false);
		mask.SetActive (true);
	}

	private float GetBottomGridLeftPos ()
	{
		// Three columns fit on screen, so only the extra ones scroll. Example: with 5 columns the
		// far end is start minus 1060.4.
		return bottomBarGrid.transform.childCount > 3 ? bottomGridStartPosX - (bottomBarGrid.transform.childCount - 3) * 530.2f : bottomGridStartPosX;
	}

	private void PutInToPool (GameObject child, List<GameObject> pool)
	{
		child.transform.SetParent (this.pool, false);
		// The check keeps an object from being listed twice and later handed out twice.
		if (pool.Contains (child) == false) {
			pool.Add (child);
		}
	}

	/// <summary>
	/// Passing a list not registered in dicPool throws when a new copy is needed.
	/// </summary>
	private GameObject GetFromPool (List<GameObject> pool)
	{
		GameObject go = null;
		if (pool.Count > 0) {
			go = pool [0];
			pool.RemoveAt (0);
		} else {
			go = UnityEngine.Object.Instantiate (dicPool [pool]);
		}
		return go;
	}

	private void RefreshRoomItemBg (Transform roomGrid)
	{
		for (int i = 0; i < roomGrid.childCount; i++) {
			Transform child = roomGrid.GetChild (i);
			// Rows alternate backgrounds, light on even indices.
			if (i % 2 == 0) {
				child.Find ("LightBg").gameObject.SetActive (true);
				child.Find ("DarkBg").gameObject.SetActive (false);
			} else {
				child.Find ("LightBg").gameObject.SetActive (false);
				child.Find ("DarkBg").gameObject.SetActive (true);
			}
		}
	}

	private void RefreshRoom (Transform room, RoomDeco roomDeco = null, PublicDeco publicDeco = null)
	{
		// Old rows and any empty-list icon go back to their pools first, so a reused column starts
		// blank.
		InitRoom (room);

		Transform roomGrid = room.Find ("ScrollView/Grid");
		GameObject detailBtn = room.Find ("Title/DetailButton").gameObject;

		float roomTotalPrice = 0f;
		bool isRoomEmpty = true;
		string roomName = string.Empty;
		string roomArea = string.Empty;

		// If both arguments are given, roomDeco wins; publicDeco is then ignored.
		if (roomDeco != null) {
			AddKeyValueToDic (dicRoomDeco, detailBtn, roomDeco);
			UIClickListener.Get (detailBtn).ClickHandler = delegate(GameObject go) {
				OnRoomDetailBtnClick (go, dicRoomDeco [detailBtn]);
			};

			roomName = roomDeco.Name;
			roomArea = roomDeco.Area.ToString ();

			if (roomDeco.DecoItems != null) {
				for (int i = 0; i < roomDeco.DecoItems.Count; i++) {
					if (IsInventoryContainsCategory (roomDeco.DecoItems [i].Category)) {
						Transform t = CreateItemForRoom (roomGrid, roomDeco.DecoItems [i]);
						// The row's text is "¥" plus the amount times price rounded with format
						// "0", so dropping the first character leaves an integer. Example: 2.5 ×
						// 120 gives "¥300", which adds 300.
						roomTotalPrice += int.Parse (t.Find ("Price").GetComponent<Text> ().text.Substring (1));
						isRoomEmpty = false;
					}
				}
			}

			if (roomDeco.PublicDecoItems != null) {
				for (int i = 0; i < roomDeco.PublicDecoItems.Count; i++) {
					if (IsInventoryContainsCategory (roomDeco.PublicDecoItems [i].Category)) {
						Transform t = CreateItemForRoom (roomGrid, roomDeco.PublicDecoItems [i]);
						roomTotalPrice += int.Parse (t.Find ("Price").GetComponent<Text> ().text.Substring (1));
						isRoomEmpty = false;
					}
				}
			}
		} else if (publicDeco != null) {
			AddKeyValueToDic (dicPublicDeco, detailBtn, publicDeco);
			UIClickListener.Get (detailBtn).ClickHandler = delegate(GameObject go) {
				OnRoomDetailBtnClick (go, dicPublicDeco [go]);
			};

			roomName = publicDeco.Name;
			roomArea = publicDeco.Area.ToString ();

			for (int i = 0; i < publicDeco.PublicDecoItems.Count; i++) {
				if (IsInventoryContainsCategory (publicDeco.PublicDecoItems [i].Category)) {
					Transform t = CreateItemForRoom (roomGrid, publicDeco.PublicDecoItems [i]);
					roomTotalPrice += int.Parse (t.Find ("Price").GetComponent<Text> ().text.Substring (1));
					isRoomEmpty = false;
				}
			}
		}

		// The same formatted total feeds the title and the detail view;
		// RefreshDecorationTotalPrice parses it back from the title.
		AddKeyValueToDic (dicRoomTotalPrice, detailBtn, "¥" + roomTotalPrice.ToString ());
		AddKeyValueToDic (dicRoomName, detailBtn, roomName);
		AddKeyValueToDic (dicRoomArea, detailBtn, roomArea);

		room.Find ("Title/PriceText").GetComponent<Text> ().text = "¥" + roomTotalPrice.ToString ();
		room.Find ("Title/Classify").GetComponent<Text> ().text = roomName;
		room.Find ("Title/AreaText").GetComponent<Text> ().text = roomArea;

		// A column with no shown items gets placeholder rows instead of a sized list.
		if (isRoomEmpty) {
			ShowEmptyRoom (roomGrid);
		} else {
			RefreshRoomItemBg (roomGrid);
			// Each row is 98.4 tall, so 3 rows give a height of 295.2.
			SetGridSize (roomGrid, 486f, 98.4f * roomGrid.childCount);
		}
	}

	private Transform CreateItemForRoom (Transform roomGrid, DecoItem deco)
	{
		Transform roomItem = GetFromPool (roomChildPool).transform;
		roomItem.SetParent (roomGrid, false);
		// Pooled rows may have been hidden by ShowEmptyRoom, so both labels are switched back on.
		roomItem.Find ("Name").gameObject.SetActive (true);
		roomItem.Find ("Price").gameObject.SetActive (true);
		roomItem.Find ("Name").GetComponent<Text> ().text = deco.Name;
		roomItem.Find ("Price").GetComponent<Text> ().text = "¥" + (deco.Amount * deco.Price).ToString ("0");
		return roomItem;
	}

	/// <summary>
	/// Same as the DecoItem overload, for public decoration items.
	/// </summary>
	private Transform CreateItemForRoom (Transform roomGrid, PublicDecoItem deco)
	{
		Transform roomItem = GetFromPool (roomChildPool).transform;
		roomItem.SetParent (roomGrid, false);
		roomItem.Find ("Name").gameObject.SetActive (true);
		roomItem.Find ("Price").gameObject.SetActive (true);
		roomItem.Find ("Name").GetComponent<Text> ().text = deco.Name;
		roomItem.Find ("Price").GetComponent<Text> ().text = "¥" + (deco.Amount * deco.Price).ToString ("0");
		return roomItem;
	}

	private bool IsInventoryContainsCategory (string category)
	{
		var result = false;
		// With the artificial-materials category shown, it acts as a catch-all. Furniture and main
		// materials still need their own entries, but any other category counts as shown. Without
		// it, a category must be listed.
		if (inventoryCategory.Contains ("人工辅材") == false) {
			result = inventoryCategory.Contains (category);
		} else {
			if (category == "家居用品" || category == "家装主材") {
				result = inventoryCategory.Contains (category);
			} else {
				result = true;
			}
		}
		return result;
	}

	private void RefreshDecorationTotalPrice ()
	{
		int decorationTotalPrice = 0;
		for (int i = 0; i < bottomBarGrid.transform.childCount; i++) {
			// Sums each column title's "¥" text. Example: ¥300 and ¥1200 give ¥1500.
			string roomTotalPrice = bottomBarGrid.transform.GetChild (i).Find ("Title/PriceText").GetComponent<Text> ().text.Substring (1);
			decorationTotalPrice += int.Parse (roomTotalPrice);
		}
		topBar.transform.Find ("Price/TotalPrice").GetComponent<Text> ().text = "¥" + decorationTotalPrice;
	}

	private void SetGridSize (Transform grid, float width, float heigh)
	{
		grid.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, heigh);
	}

	private void ShowEmptyRoom (Transform roomGrid)
	{
		// Six blank striped rows fill the column; 6 × 98.4 gives the 590.4 height.
		for (int j = 0; j < 6; j++) {
			Transform roomItem = GetFromPool (roomChildPool).transform;
			roomItem.SetParent (roomGrid, false);
			roomItem.Find ("Name").gameObject.SetActive (false);
			roomItem.Find ("Price").gameObject.SetActive (false);
		}
		RefreshRoomItemBg (roomGrid);

		GameObject icon = GetFromPool (noneDecoPool);
		// The icon goes under ScrollView, next to the grid. InitRoom looks for it there by its
		// instantiated name "NoListIcon(Clone)".
		icon.transform.SetParent (roomGrid.parent, false);
		icon.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-4.9f, 0f);
		SetGridSize (roomGrid, 486f, 590.4f);
	}

	private void InitRoom (Transform room)
	{
		Transform noneDecoTemp = room.Find ("ScrollView/NoListIcon(Clone)");
		if (noneDecoTemp != null) {
			PutInToPool (noneDecoTemp.gameObject, noneDecoPool);
		}
		Transform roomGrid = room.Find ("ScrollView/Grid");
		int count = roomGrid.childCount;
		// The count is captured because each move to the pool shifts the next row to index 0.
		for (int i = 0; i < count; i++) {
			PutInToPool (roomGrid.GetChild (0).gameObject, roomChildPool);
		}
	}

	private void ClearDic ()
	{
		dicRoomName.Clear ();
		dicRoomArea.Clear ();
		dicRoomTotalPrice.Clear ();
		dicRoomDeco.Clear ();
		dicPublicDeco.Clear ();
	}

	private void ResetEnterParam ()
	{
		enterPublicDeco = null;
		enterRoomDeco = null;
		enterRoomIndex = -1;
	}

	/// <summary>
	/// Dictionary.Add throws on an existing key, and detail buttons are reused across refreshes, so
	/// existing values are overwritten.
	/// </summary>
	private void AddKeyValueToDic<K, V> (Dictionary<K, V> dic, K key, V value)
	{
		if (dic.ContainsKey (key)) {
			dic [key] = value;
		} else {
			dic.Add (key, value);
		}
	}

	private void OnCategoryBtnClick (GameObject btn, string category)
	{
		// A toggle reporting active removes the category; an inactive one adds it. The membership
		// test keeps either step from running twice.
		if (btn.GetComponent<ToggleButton> ().isActive) {
			if (IsInventoryContainsCategory (category)) {
				inventoryCategory.Remove (category);
			}
		} else {
			if (IsInventoryContainsCategory (category) == false) {
				inventoryCategory.Add (category);
			}
		}
		OnCategoryBtnClick ();
	}

	/// <summary>
	/// Rebuilds every column from the stored inventory without a new request.
	/// </summary>
	public void OnCategoryBtnClick ()
	{
		int count = bottomBarGrid.transform.childCount;
		for (int i = 0; i < count; i++) {
			PutInToPool (bottomBarGrid.transform.GetChild (0).gameObject, roomPool);
		}
		ShowInventory (inventory);
	}

	private void UnBindERPStatus ()
	{
		erpInputField.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
		erpInputField.text = string.Empty;
		erpInputField.interactable = true;
		updateERPbtn.SetActive (false);
		createERPbtn.SetActive (true);
		clearOrderNumBtn.SetActive (false);
	}

	/// <summary>
	/// Unlike UnBindERPStatus, this also focuses the input.
	/// </summary>
	private void OnClearERPNumBtnClick (GameObject go)
	{
		// This only resets the field locally; inventory.BindOrderNum keeps its value.
		erpInputField.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1f);
		erpInputField.text = string.Empty;
		clearOrderNumBtn.SetActive (false);
		updateERPbtn.SetActive (false);
		createERPbtn.SetActive (true);
		erpInputField.interactable = true;
		erpInputField.ActivateInputField ();
	}

	private void OnCreateERPBtnClick (GameObject go)
	{
		APIHelper.DoWaiting ();
		// On a non-OK status the field stays editable and unchanged.
		APIHelper.OrderDecoList (planInfo.Id, erpInputField.text, delegate(Empty r, HTTPStatus s) {
			if (s == HTTPStatus.OK) {
				BindERPStatus (erpInputField.text);
			}
		});
	}

	private void OnUpdateERPBtnClick (GameObject go)
	{
		APIHelper.DoWaiting ();
		// Sends the same request as create, with the field's current text.
		APIHelper.OrderDecoList (planInfo.Id, erpInputField.text, delegate(Empty r, HTTPStatus s) {
			if (s == HTTPStatus.OK) {
				BindERPStatus (erpInputField.text);
			}
		});
	}

	private void BindERPStatus (string num)
	{
		erpInputField.interactable = false;
		erpInputField.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.5529412f);
		erpInputField.text = num;
		// Storing the number keeps the locked state when ShowInventory redraws from this
		// inventory.
		inventory.BindOrderNum = num;
		updateERPbtn.SetActive (true);
		createERPbtn.SetActive (false);
		clearOrderNumBtn.SetActive (true);
	}
}
