/*
 * Shows an editable list of decoration line items for either a room object (roomDeco) or a
 * public-area object (publicDeco), and saves the edits through HousePlanHelper.SubmitDecoList.
 * WhenStart wires the buttons and calls ShowDecoList, which adds one row prefab per item that
 * passes IsInventoryContainsCategory and then a final add-item row; only after that is the model
 * serialized into oldJson. Each edit writes into the model and calls OnDataChanged, which compares
 * a fresh serialization with oldJson to switch between the blue and gray save buttons.
 * hidedsIndexList holds the grid positions of hidden rows. The price sums, grid sizing, row
 * striping and the fade and slide coroutines all read it.
 */
using UnityEngine;
using System.Collections;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using UnityEngine.UI;
using Lanvafen.Http;
using DG.Tweening;

/// <summary>
/// roomDeco takes priority everywhere: each branch tests it first and uses publicDeco only when
/// roomDeco is null. ShowDecoList expects the fields below to be set before WhenStart runs.
/// </summary>
public class RoomDecoDetailView : PersonalNextView
{
		/// <summary>
		/// 标题
		/// </summary>
		public Text viewTitle;
		/// <summary>
		/// 面积
		/// </summary>
		public Text roomArea;
		/// <summary>
		/// 总价
		/// </summary>
		public Text roomTotalPrice;
		/// <summary>
		/// RoomDeco类型对象
		/// </summary>
		public RoomDeco roomDeco;
		/// <summary>
		/// viewTitle上显示的文本
		/// </summary>
		public Text roomTitle;

		/// <summary>
		/// Plan identifier passed unchanged to HousePlanHelper.SubmitDecoList when saving.
		/// </summary>
		public string planID;
		/// <summary>
		/// 用于保存的表单列表
		/// </summary>
		public DecoList latestDecoList;
		/// <summary>
		/// 区域对象
		/// </summary>
		public PublicDeco publicDeco;

		/// <summary>
		/// Parent of every row. The last child is the add-item row, which ShowDecoList appends and
		/// OnAddItemButtonClick keeps last. Its GridLayoutGroup is turned off during animations so
		/// that layout does not snap the tweened rows back. Its height is set by the SetGridSize
		/// methods.
		/// </summary>
		public Transform gridTransform;
		/// <summary>
		/// Active while the list is expanded and hidden rows are shown. Clicking it collapses the
		/// list through OnBtnCheckClick.
		/// </summary>
		public Button btnWithCheck;
		/// <summary>
		/// Active while the list is collapsed, which is the state WhenStart starts in. Clicking it
		/// expands the list through OnBtnUncheckClick.
		/// </summary>
		public Button btnWithUncheck;
		//保存按钮(蓝色)
		public GameObject btnBlueSave;
		/// <summary>
		/// Shown instead of btnBlueSave whenever the model matches oldJson. OnDataChanged and
		/// OnBtnSaveClick switch the two buttons together.
		/// </summary>
		public GameObject btnGraySave;

		/// <summary>
		/// JSON of latestDecoList taken right after the rows are built in WhenStart, and again after
		/// each successful save.
		/// </summary>
		public string initialDecoListJson = string.Empty;

		/// <summary>
		/// 自定义的消费项的限制条数
		/// </summary>
		private int customLimitCount;

		/// <summary>
		/// Grid sibling indices of rows whose eye is closed. ShowDecoList fills it from each item's
		/// Hide flag, and the eye buttons change it. It holds positions, not row objects. Every
		/// loop that sums totals or moves rows tests membership by index.
		/// </summary>
		private List<int> hidedsIndexList = new List<int>();

		/// <summary>
		/// Created in WhenStart and used by ShowDecoList to fetch thumbnails. WhenDestroy releases
		/// its textures.
		/// </summary>
		private MJTextureLoader loader;

		/// <summary>
		/// Every model item with Id -1, collected in ShowDecoList before the category filter is
		/// applied. Custom-row closures index into this list by curIndex. Nothing removes entries
		/// from it, so those indices stay valid after a delete.
		/// </summary>
		private List<PublicDecoItem> customPublicDecoItem = new List<PublicDecoItem>();

		/// <summary>
		/// True while the serialized model differs from oldJson. A successful save resets it.
		/// </summary>
		public bool isTipSave;
		/// <summary>
		/// Mirrors whether btnBlueSave is showing, so OnDataChanged only switches the buttons when
		/// the state actually changes.
		/// </summary>
		private bool isSaveBtnHighlight;

		/// <summary>
		/// Category filter read by IsInventoryContainsCategory for each item that ShowDecoList
		/// considers, so it must be assigned before WhenStart.
		/// </summary>
		public List<string> inventoryCategory;
		//业主中的json对象
		public string oldJson = string.Empty;
		
		#region 继承实现
		protected override void WhenAwake ()
		{
				base.WhenAwake ();
		}
		
		/// <summary>
		/// The order matters. Handlers and the collapsed start state are set first, then the rows
		/// are built, and only then is the model serialized. This makes the first OnDataChanged
		/// compare against the state the user actually saw.
		/// </summary>
		protected override void WhenStart ()
		{
				base.WhenStart ();
				// The loader must exist before ShowDecoList requests thumbnails through it.
				loader = new MJTextureLoader (null);
				UIClickListener.Get (btnWithCheck.gameObject).ClickHandler = OnBtnCheckClick;
				UIClickListener.Get (btnWithUncheck.gameObject).ClickHandler = OnBtnUncheckClick;
		
				//全部展开
				btnWithCheck.gameObject.SetActive (false);

				// Save starts hidden. The blue button appears only after OnDataChanged detects a
				// difference from oldJson.
				UIClickListener.Get (btnBlueSave).ClickHandler = OnBtnSaveClick;
				btnBlueSave.SetActive (false);
		
				// Builds every row and fills hidedsIndexList. It must run before the snapshot
				// below.
				ShowDecoList ();
		
				//保存业主的json对象
				if (roomDeco != null) {
						// Baseline that OnDataChanged compares against. If both models are null it
						// stays empty, and OnDataChanged also produces an empty string, so save
						// never lights.
						oldJson = JsonMapper.ToJson (roomDeco);
				} else if (publicDeco != null) {
						oldJson = JsonMapper.ToJson (publicDeco);
				}
				
				// Serialized form of latestDecoList, the object that OnBtnSaveClick submits.
				initialDecoListJson = JsonMapper.ToJson (latestDecoList);
		}
		/// <summary>
		/// 保存房间的装修清单
		/// </summary>
		private void OnBtnSaveClick (GameObject go)
		{
				// Submits latestDecoList for planID. Only an OK status resets the save buttons and
				// the baselines. On any other status the blue button stays on, so the user can
				// retry.
				HousePlanHelper.SubmitDecoList (planID, latestDecoList, (Empty r, HTTPStatus s) => {
						if (s == HTTPStatus.OK) {
								isTipSave = false;
								isSaveBtnHighlight = false;
								btnBlueSave.SetActive (false);
								btnGraySave.SetActive (true);
								// Requires a sibling named "DecorationListView(Clone)" under the
								// same parent carrying a DecorationListView. Setting its flag
								// tells that view the inventory changed.
								transform.parent.Find ("DecorationListView(Clone)").GetComponent<DecorationListView> ().isInventoryChanged = true;
						
								//保存业主的json对象
								if (roomDeco != null) {
										// Re-takes the baseline, so later edits are measured
										// against what was just saved rather than what was first
										// loaded.
										oldJson = JsonMapper.ToJson (roomDeco);
								} else if (publicDeco != null) {
										oldJson = JsonMapper.ToJson (publicDeco);
								}
								initialDecoListJson = JsonMapper.ToJson (latestDecoList);
						}
				});
		}
		
		/// <summary>
		/// 单击删除btn时，触发的操作
		/// </summary>
		private IEnumerator OnDeleteItem (GameObject go)
		{
				// go is the delete button and its parent is the row. Both phases use the same
				// time, and the wait below adds 0.15 s so the row is destroyed only after the fade
				// and the slide have finished.
				float fadeTime = 0.5f;
				float moveTime = 0.5f;
		
				//暂时关闭grid的LayoutGroup组件
				gridTransform.GetComponent<GridLayoutGroup> ().enabled = false;
		
				Transform goParent = go.transform.parent;
				// Collects the components on the row itself and its active children. Only the
				// Graphic ones are faded. The true argument makes the fade ignore Time.timeScale.
				Component[] comps = goParent.GetComponentsInChildren<Component> ();
		
				for (int i = 0; i < comps.Length; i++) {
						if (comps [i] is Graphic) {
								//把父节点下包括本身的所有图片组件的透明度均变为0
								(comps [i] as Graphic).CrossFadeAlpha (0, fadeTime, true);
						}
				}
				//遍历父节点后的所有兄弟节点
				for (int i = goParent.GetSiblingIndex () + 1; i < gridTransform.childCount; i++) {
						Transform siblingTransform = gridTransform.GetChild (i);
						siblingTransform.GetComponent<RectTransform> ().DOAnchorPosY (siblingTransform.GetComponent<RectTransform> ().anchoredPosition.y + 180, moveTime).Play ();
				}
				// The coroutine yields here, so the model removal in the second delete handler
				// runs before the row is destroyed.
				yield return new WaitForSeconds (moveTime + 0.15f);
		
				// DestroyImmediate drops childCount at once. Without it, the resize below would
				// still count the deleted row.
				DestroyImmediate (goParent.gameObject);
		
				gridTransform.GetComponent<GridLayoutGroup> ().enabled = true;

				// btnWithCheck being active means expanded, so the full height and plain index
				// striping apply. Otherwise the collapsed versions apply.
				if (btnWithCheck.gameObject.activeSelf) {
						SetGridSizeWhenOpened ();
						AdjustItemBgWhenOpening ();
				} else {
						SetGridSizeWhenHided ();
						AdjustItemBgWhenHiding ();
				}
		}
		/// <summary>
		/// 增加自定义信息项
		/// </summary>
		private void OnAddItemButtonClick (GameObject go)
		{
				//判断当前添加的自定义消费项是否超过10条
				if (customLimitCount > 9) {
						MessageBoxView.DisplayWithContent ("抱歉", "自定义添加数量已达上限(10条)", "好", string.Empty, string.Empty, null, null, null);
						return;
				}
				customLimitCount++;
		
				PublicDecoItem newPublicDecoItem = new PublicDecoItem ();
				// Id -1 is the marker that ShowDecoList uses to route an item into
				// customPublicDecoItem when the rows are next built.
				newPublicDecoItem.Id = -1;
				newPublicDecoItem.Name = "自定义";
				newPublicDecoItem.Amount = 0;
				newPublicDecoItem.Unit = "个";
				newPublicDecoItem.Price = 0;
				newPublicDecoItem.Category = "自定义";
				newPublicDecoItem.Remark = string.Empty;
				newPublicDecoItem.Hide = false;
		
				GameObject newItem = Instantiate (Resources.Load ("UI/Prefabs/DecoDetailItem")) as GameObject;
				Transform newItemTransform = newItem.transform;
		
				//当前对象
				if (roomDeco != null) {
						// Added to the model right away, so the OnDataChanged at the end of this
						// method sees a different serialization and lights save.
						roomDeco.PublicDecoItems.Add (newPublicDecoItem);
				} else if (publicDeco != null) {
						publicDeco.PublicDecoItems.Add (newPublicDecoItem);
				}

				DecoDetailItem itemCom = newItem.GetComponent<DecoDetailItem> ();
				newItemTransform.SetParent (gridTransform, false);
				// After SetParent the new row is last. Moving it to childCount-2 puts it just
				// above the add-item row. Example: five rows plus the add row give 6 children, 7
				// after parenting, and the new row lands at index 5 with the add row at 6.
				newItemTransform.SetSiblingIndex (gridTransform.childCount - 2);
		
				//眼睛按钮隐藏不用
				itemCom.btnOpenEye.SetActive (false);
				// Custom rows get no eye buttons, so they never enter hidedsIndexList. They can
				// only be deleted.
				itemCom.btnCloseEye.SetActive (false);
				itemCom.btnDelete.SetActive (true);

				//消费项输入部位被修改后显示（修改）
				itemCom.categoryInputField.GetComponent<Image> ().color = new Color (1, 1, 1, 1);
				//监听对输入部位的修改
				UIClickListener.Get (itemCom.btnCategoryMask).ClickHandler = OnCategoryMaskClick;
				// Each mask covers its input field. The mask handlers hide the mask and focus the
				// field, and each onEndEdit below turns the mask back on.
				UIClickListener.Get (itemCom.btnNameMask).ClickHandler = OnNameMaskClick;
				UIClickListener.Get (itemCom.btnCountMask).ClickHandler = OnCountMaskClick;
				UIClickListener.Get (itemCom.btnUnitPriceMask).ClickHandler = OnUnitPriceMaskClick;
				UIClickListener.Get (itemCom.btnRemarkMask).ClickHandler = OnRemarkMaskClick;
		
				// Both handlers are appended with +=, so one click starts the removal animation
				// and also runs the model update below it.
				UIClickListener.Get (itemCom.btnDelete).ClickHandler += (GameObject obj) => StartCoroutine (OnDeleteItem (obj));
				UIClickListener.Get (itemCom.btnDelete).ClickHandler += (GameObject obj) => {
						if (roomDeco != null) {
								roomDeco.PublicDecoItems.Remove (newPublicDecoItem);
						} else if (publicDeco != null) {
								publicDeco.PublicDecoItems.Remove (newPublicDecoItem);
						}
		
						//进入删除操作，修改roomTotalPrice的值
						long currentTotalPrice = long.Parse (roomTotalPrice.text.Substring (1));
						// The float product is cast to long, which drops any fraction. Example:
						// total "¥1000" minus 3 × 120 gives "¥640". The total text must be "¥"
						// followed by an integer for long.Parse.
						currentTotalPrice -= (long)(newPublicDecoItem.Amount * newPublicDecoItem.Price);
						roomTotalPrice.text = "¥" + currentTotalPrice;
				
						// Frees a slot under the ten-row limit.
						customLimitCount--;

						OnDataChanged ();
				};
		
				//输入框
				InputField categoryInputField = itemCom.categoryInputField;
				InputField nameInputField = itemCom.nameInputfield;
				InputField countInputField = itemCom.countInputField;
				InputField unitPriceInputField = itemCom.unitPriceInputField;
				InputField remarkInputField = itemCom.remarkInputField;

				// Custom rows have no thumbnail. The name field and its mask are moved and resized
				// to the same layout used for public-item rows in ShowDecoList.
				itemCom.thumbnail.gameObject.SetActive (false);
				nameInputField.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-416, 0);
				nameInputField.GetComponent<RectTransform> ().sizeDelta = new Vector2 (471, 130);

				RectTransform btnNameMaskRect = itemCom.btnNameMask.GetComponent<RectTransform> ();
				btnNameMaskRect.anchoredPosition = new Vector2 (-404.4f, 6.1f);
				btnNameMaskRect.sizeDelta = new Vector2 (500, 180);

				// Matches the 0 amount and 0 price of the new item.
				itemCom.totalPrice.text = "¥0";
				itemCom.unitInputField.text = "个";

				categoryInputField.text = "自定义";
				// Copies the text into the item and re-checks the save state when editing ends.
				// Typing alone does not reach the model.
				categoryInputField.onEndEdit.AddListener ((string s) => {
						itemCom.btnCategoryMask.SetActive (true);
						newPublicDecoItem.Category = categoryInputField.text;
						OnDataChanged ();
				});

				countInputField.text = "0";
				// Text that float.TryParse rejects, including an empty string, is written back as
				// "0" and stored as Amount 0.
				countInputField.onEndEdit.AddListener ((string s) => {
						float countToFloat;
						if (!float.TryParse (s, out countToFloat)) {
								countInputField.text = "0";
								countToFloat = 0;
						}
						itemCom.btnCountMask.SetActive (true);
				
						newPublicDecoItem.Amount = countToFloat;
						OnDataChanged ();
				});
				//count改变时，改变totalPrice的值
				countInputField.onValueChanged.AddListener ((string s) => {
						float countToFloat;
						if (!float.TryParse (s, out countToFloat)) {
								countToFloat = 0;
						} else {
								countToFloat = float.Parse (s);
						}
		
						// Relies on the unit-price field holding parseable text. Its onEndEdit
						// rewrites rejected input as "0".
						float currentUnitprice = float.Parse (unitPriceInputField.text);
				
						itemCom.totalPrice.text = "¥" + (currentUnitprice * countToFloat).ToString ("0");
				
						long totalPriceTemp = 0;
						for (int i = 0; i < gridTransform.childCount - 1; i++) {
								// Hidden rows are left out, as the eye took them off the total.
								if (!hidedsIndexList.Contains (i))
										totalPriceTemp += long.Parse (gridTransform.GetChild (i).GetComponent<DecoDetailItem> ().totalPrice.text.Substring (1));
								roomTotalPrice.text = "¥" + totalPriceTemp;
						}
				});

				nameInputField.text = "自定义";
				// The name is stored only when editing ends, then the save state is re-checked.
				nameInputField.onEndEdit.AddListener ((string s) => {
						itemCom.btnNameMask.SetActive (true);
						newPublicDecoItem.Name = nameInputField.text;
						OnDataChanged ();
				});

				unitPriceInputField.text = "0";
				// Same rule as the count field: rejected text becomes "0" and is stored as Price
				// 0.
				unitPriceInputField.onEndEdit.AddListener ((string s) => {
						float unitPrice;
						if (!float.TryParse (s, out unitPrice)) {
								unitPriceInputField.text = "0";
								unitPrice = 0;
						}
						itemCom.btnUnitPriceMask.SetActive (true);
				
						newPublicDecoItem.Price = unitPrice;
						OnDataChanged ();
				});
				//单价改变时，改变totalPrice的值
				unitPriceInputField.onValueChanged.AddListener ((string s) => {
						float unitPriceToFloat;
						if (!float.TryParse (s, out unitPriceToFloat)) {
								unitPriceToFloat = 0;
						} else {
								unitPriceToFloat = float.Parse (s);
						}
				
						float currentCount = float.Parse (countInputField.text);
				
						itemCom.totalPrice.text = "¥" + (currentCount * unitPriceToFloat).ToString ("0");
				
						long totalPriceTemp = 0;
						for (int i = 0; i < gridTransform.childCount - 1; i++) {
								if (!hidedsIndexList.Contains (i))
										totalPriceTemp += long.Parse (gridTransform.GetChild (i).GetComponent<DecoDetailItem> ().totalPrice.text.Substring (1));
								roomTotalPrice.text = "¥" + totalPriceTemp;
						}
				});
		
				remarkInputField.text = string.Empty;
				// On this newly added row the remark is stored as typed, even when empty.
				remarkInputField.onEndEdit.AddListener ((string s) => {
						itemCom.btnRemarkMask.SetActive (true);
						newPublicDecoItem.Remark = remarkInputField.text;
						OnDataChanged ();
				});
		
				//当前状态为收缩的
				if (btnWithUncheck.gameObject.activeSelf) {
						SetGridSizeWhenHided ();
						AdjustItemBgWhenHiding ();
				} else {
						SetGridSizeWhenOpened ();
						AdjustItemBgWhenOpening ();
				}
		
				// The item was appended to the model above, so the serialization differs from
				// oldJson and save turns blue.
				OnDataChanged ();
		}

		/// <summary>
		/// Collapses the list. go is btnWithCheck. The buttons swap even when nothing is hidden.
		/// Otherwise the uncheck button's listeners are cleared so it cannot restart an animation
		/// midway, and DoFadeOut attaches them again when it finishes.
		/// </summary>
		private void OnBtnCheckClick (GameObject go)
		{
				//切换按钮符号
				go.gameObject.SetActive (false);
				btnWithUncheck.gameObject.SetActive (true);
		
				if (hidedsIndexList.Count == 0) {
						return;
				}
		
				UIClickListener.Get (btnWithUncheck.gameObject).RemoveAllListenter ();
		
				List<Transform> hideObjs = new List<Transform> ();
				for (int i = 0; i < hidedsIndexList.Count; i++) {
						// Resolves the stored indices to transforms now. DoFadeOut needs the
						// objects to fade and deactivate.
						hideObjs.Add (gridTransform.GetChild (hidedsIndexList [i]));
				}
				StartCoroutine (DoFadeOut (hideObjs));
		}
		
		/// <summary>
		/// Expands the list. go is btnWithUncheck. As with collapsing, the opposite button is
		/// disabled until DoFadeIn restores its handler at the end.
		/// </summary>
		private void OnBtnUncheckClick (GameObject go)
		{
				//切换按钮符号
				go.gameObject.SetActive (false);
				btnWithCheck.gameObject.SetActive (true);
		
				if (hidedsIndexList.Count == 0) {
						return;
				}
		
				UIClickListener.Get (btnWithCheck.gameObject).RemoveAllListenter ();

				StartCoroutine (DoFadeIn ());
		}

		/// <summary>
		/// go is the open-eye button of a row. This handler is registered before the lambda that
		/// sets the model's Hide flag, so it runs first. The index is added only once. Example: a
		/// room total of "¥1000" and a row of "¥250" become "¥750".
		/// </summary>
		private void OnItemOpenEyeBtnClick (GameObject go)
		{
				DecoDetailItem itemCom = go.transform.parent.GetComponent<DecoDetailItem> ();

				go.SetActive (false);
				GameObject btnCloseEye = itemCom.btnCloseEye;
				btnCloseEye.SetActive (true);
		
				if (!hidedsIndexList.Contains (go.transform.parent.GetSiblingIndex ())) {
						hidedsIndexList.Add (go.transform.parent.GetSiblingIndex ());
				}

				//隐藏该项，修改roomTotalPrice的值
				long currentTotalPrice = long.Parse (roomTotalPrice.text.Substring (1));
				currentTotalPrice -= long.Parse (itemCom.totalPrice.text.Substring (1));
				roomTotalPrice.text = "¥" + currentTotalPrice;

				//已改变的切换闭眼--->光束闭合消失动画
				if (btnWithUncheck.gameObject.activeSelf) {
						// Only in the collapsed view does the row animate away. In the expanded
						// view it stays visible but is marked hidden and left out of the total.
						StartCoroutine (DoItemFadeOut (go));
				}
		}
		
		/// <summary>
		/// Shows the row again. The closed-eye button is swapped back, the row's index is dropped,
		/// and its total is added back to the room total.
		/// </summary>
		private void OnItemCloseEyeBtnClick (GameObject go)
		{
				go.SetActive (false);

				DecoDetailItem itemCom = go.transform.parent.GetComponent<DecoDetailItem> ();
		
				itemCom.btnOpenEye.SetActive (true);
		
				if (hidedsIndexList.Contains (itemCom.transform.GetSiblingIndex ())) {
						// List<int>.Remove removes the first entry equal to this index value, not
						// the entry stored at that position.
						hidedsIndexList.Remove (itemCom.transform.GetSiblingIndex ());
				}
		
				//显示该项，修改roomTotalPrice的值
				long currentTotalPrice = long.Parse (roomTotalPrice.text.Substring (1));
				currentTotalPrice += long.Parse (itemCom.totalPrice.text.Substring (1));
				roomTotalPrice.text = "¥" + currentTotalPrice;
		}
		//item的光束闭合消失动画(go:btnOpenEye)
		private IEnumerator DoItemFadeOut (GameObject go)
		{
				float fadeTime = 0.5f;
				float moveTime = 0.5f;
				//暂时关闭grid的LayoutGroup组件
				gridTransform.GetComponent<GridLayoutGroup> ().enabled = false;

				//光束闭合消失
				Transform goParent = go.transform.parent;
				Component[] comps = goParent.GetComponentsInChildren<Component> ();
				for (int i = 0; i < comps.Length; i++) {
						if (comps [i] is Graphic) {
								(comps [i] as Graphic).CrossFadeAlpha (0, fadeTime, true);
						}
				}

				// Restripes while the rows are still moving, so the light and dark bands already
				// match the final order.
				AdjustItemBgWhenHiding ();

				for (int i = goParent.GetSiblingIndex () + 1; i < gridTransform.childCount; i++) {
						// Unity's bool conversion is false for a destroyed object, so such
						// children are skipped.
						if (!gridTransform.GetChild (i)) {
								continue;
						}
						Transform siblingTransform = gridTransform.GetChild (i);
						siblingTransform.GetComponent<RectTransform> ().DOAnchorPosY (siblingTransform.GetComponent<RectTransform> ().anchoredPosition.y + 180, moveTime).Play ();
				}

				yield return new WaitForSeconds (moveTime + 0.15f);

				// Deactivated once the fade and the move are done. With the layout turned back on,
				// the GridLayoutGroup ignores inactive children, so the rows stay where the tween
				// left them.
				goParent.gameObject.SetActive (false);
		
				gridTransform.GetComponent<GridLayoutGroup> ().enabled = true;

				SetGridSizeWhenHided ();
		}
		//所有Item执行
		private IEnumerator DoFadeIn ()
		{
				float fadeTime = 0.5f;
				float moveTime = 0.5f;
				//暂时关闭grid的LayoutGroup组件
				gridTransform.GetComponent<GridLayoutGroup> ().enabled = false;
		
				SetGridSizeWhenOpened ();
		
				for (int i = 0; i < gridTransform.childCount; i++) {
						if (!gridTransform.GetChild (i).gameObject.activeSelf) {
								continue;
						}
						Transform siblingTransform = gridTransform.GetChild (i);
						int space = 0;
						for (int j = 0; j < hidedsIndexList.Count; j++) {
								if (i > hidedsIndexList [j]) {
										space++;
								}
						}
						siblingTransform.GetComponent<RectTransform> ().DOAnchorPosY (siblingTransform.GetComponent<RectTransform> ().anchoredPosition.y - 180 * space, moveTime).Play ();
				}
		
				// Striping by plain index here matches the positions once every row is shown.
				AdjustItemBgWhenOpening ();
		
				yield return new WaitForSeconds (moveTime);
		
				// Runs after the slide, so the returning rows appear in the gaps that have just
				// opened.
				for (int i = 0; i < hidedsIndexList.Count; i++) {
						Transform hideTransform = gridTransform.GetChild (hidedsIndexList [i]);
						hideTransform.gameObject.SetActive (true);
						Component[] comps = hideTransform.GetComponentsInChildren<Component> ();
				
						for (int j = 0; j < comps.Length; j++) {
								if (comps [j] is Graphic) {
										(comps [j] as Graphic).CrossFadeAlpha (0, 0, true);
								}
						}
						//透明度先调为0，再变不透明
						for (int j = 0; j < comps.Length; j++) {
								if (comps [j] is Graphic) {
										(comps [j] as Graphic).CrossFadeAlpha (1, fadeTime, true);
								}
						}
				}

				yield return new WaitForSeconds (fadeTime + 0.2f);
		
				// The layout is switched back on only after the fade, when every row already sits
				// on its grid slot.
				gridTransform.GetComponent<GridLayoutGroup> ().enabled = true;
		
				UIClickListener.Get (btnWithCheck.gameObject).ClickHandler = OnBtnCheckClick;
		}
		//所有Item执行
		private IEnumerator DoFadeOut (List<Transform> hideObjs)
		{
				float fadeTime = 0.5f;
				float moveTime = 0.5f;

				//暂时关闭grid的LayoutGroup组件
				gridTransform.GetComponent<GridLayoutGroup> ().enabled = false;
				//隐藏的对象Gameobject触发透明度变化
				for (int i = 0; i < hideObjs.Count; i++) {
						Component[] comps = hideObjs [i].GetComponentsInChildren<Component> ();

						for (int j = 0; j < comps.Length; j++) {
								if (comps [j] is Graphic) {
										(comps [j] as Graphic).CrossFadeAlpha (0, fadeTime, true);
								}
						}
				}
		
				List<int> movingIndex = AdjustItemBgWhenHiding ();
				for (int i = 0; i < movingIndex.Count; i++) {
						int space = 0;
						Transform siblingTransform = gridTransform.GetChild (movingIndex [i]);
						for (int j = 0; j < hidedsIndexList.Count; j++) {
								if (movingIndex [i] > hidedsIndexList [j]) {
										space++;
								}
						}
						siblingTransform.GetComponent<RectTransform> ().DOAnchorPosY (siblingTransform.GetComponent<RectTransform> ().anchoredPosition.y + space * 180, moveTime).Play ();
				}
		
				// Waits 1 s in total, 0.5 s longer than the move, before the hidden rows are
				// deactivated.
				yield return new WaitForSeconds (moveTime + 0.5f);
				//更改透明度变化后
				for (int i = 0; i < hideObjs.Count; i++) {
						hideObjs [i].gameObject.SetActive (false);
				}

				// Inactive children are ignored by the layout, so switching it back on leaves the
				// visible rows packed where the tweens put them.
				gridTransform.GetComponent<GridLayoutGroup> ().enabled = true;
		
				SetGridSizeWhenHided ();
		
				// Restores the handler that OnBtnCheckClick removed, allowing the list to be
				// expanded again.
				UIClickListener.Get (btnWithUncheck.gameObject).ClickHandler = OnBtnUncheckClick;
		}
		//点击后InputField激活高亮
		private void OnCategoryMaskClick (GameObject go)
		{
				// The mask is a child of the row. Hiding it lets clicks reach the field, and
				// focusing the field starts editing at once.
				go.SetActive (false);
				InputField categoryInputField = go.transform.parent.GetComponent<DecoDetailItem> ().categoryInputField;
				categoryInputField.ActivateInputField ();//输入框触发
		}
		
		/// <summary>
		/// Same pattern for the name field. Its onEndEdit handler turns the mask back on.
		/// </summary>
		private void OnNameMaskClick (GameObject go)
		{
				go.SetActive (false);
				InputField nameInputfield = go.transform.parent.GetComponent<DecoDetailItem> ().nameInputfield;
				nameInputfield.ActivateInputField ();
		}
		
		private void OnCountMaskClick (GameObject go)
		{
				go.SetActive (false);
				InputField countInputField = go.transform.parent.GetComponent<DecoDetailItem> ().countInputField;
				countInputField.ActivateInputField ();
		}
		
		private void OnUnitPriceMaskClick (GameObject go)
		{
				go.SetActive (false);
				InputField unitPriceInputField = go.transform.parent.GetComponent<DecoDetailItem> ().unitPriceInputField;
				unitPriceInputField.ActivateInputField ();
		}
		private void OnRemarkMaskClick (GameObject go)
		{
				go.SetActive (false);
				InputField remarkInputField = go.transform.parent.GetComponent<DecoDetailItem> ().remarkInputField;
				remarkInputField.ActivateInputField ();
		}
		#endregion

		/// <summary>
		/// 加载解析装修清单数据
		/// </summary>
		private void ShowDecoList ()
		{
				//将装修详情对应的相关信息赋值
				if (roomDeco != null) {
						// DecoItems may be null and is skipped when it is. The PublicDecoItems
						// loop below reads roomDeco.PublicDecoItems without a null check.
						if (roomDeco.DecoItems != null) {
								for (int i = 0; i < roomDeco.DecoItems.Count; i++) {
										if (!IsInventoryContainsCategory (roomDeco.DecoItems [i].Category)) {
												continue;
										}

										// In a C# for loop the variable i is shared across
										// iterations. The copy gives each closure its own index
										// into the model list.
										int curIndex = i;
										GameObject decoDetailItem = Instantiate (Resources.Load ("UI/Prefabs/DecoDetailItem")) as GameObject;
										Transform decoDetailTransform = decoDetailItem.transform;
										decoDetailTransform.SetParent (gridTransform, false);
										DecoDetailItem itemCom = decoDetailItem.GetComponent<DecoDetailItem> ();
										
										// The view handlers are appended before the lambdas that
										// write Hide. A single click therefore updates the row
										// display first and then the model.
										UIClickListener.Get (itemCom.btnOpenEye).ClickHandler += OnItemOpenEyeBtnClick;
										UIClickListener.Get (itemCom.btnCloseEye).ClickHandler += OnItemCloseEyeBtnClick;
                                        
										UIClickListener.Get (itemCom.btnOpenEye).ClickHandler += (GameObject go) => {
												roomDeco.DecoItems [curIndex].Hide = true;
												OnDataChanged ();
										};
										UIClickListener.Get (itemCom.btnCloseEye).ClickHandler += (GameObject go) => {
												roomDeco.DecoItems [curIndex].Hide = false;
												OnDataChanged ();
										};
										
										//监听对输入部位的修改
										UIClickListener.Get (itemCom.btnNameMask).ClickHandler = OnNameMaskClick;
										// No category-mask handler is set on these rows. Only
										// custom rows wire btnCategoryMask.
										UIClickListener.Get (itemCom.btnCountMask).ClickHandler = OnCountMaskClick;
										UIClickListener.Get (itemCom.btnUnitPriceMask).ClickHandler = OnUnitPriceMaskClick;
										UIClickListener.Get (itemCom.btnRemarkMask).ClickHandler = OnRemarkMaskClick;

										InputField countInputField = itemCom.countInputField;
										InputField unitPriceInputField = itemCom.unitPriceInputField;

										//输入框
										InputField nameInputField = itemCom.nameInputfield;
										InputField remarkInputField = itemCom.remarkInputField;

										itemCom.categoryInputField.text = roomDeco.DecoItems [i].Category;
										
										//缩略图赋值
										RawImage thumbNail = itemCom.thumbnail;
										// The picture URL is ConfigHelper.WebConfig.PicturePath
										// plus the item's Thumb. The indexer's return value is
										// shown at once, and the callback assigns whatever texture
										// it receives.
										thumbNail.texture = loader [ConfigHelper.WebConfig.PicturePath + roomDeco.DecoItems [i].Thumb, (Texture2D t) => {
												thumbNail.texture = t;
										}, false, Priority.Normal];
										
										// The "0" format shows a whole number. Example: 2 × 150.4
										// displays "¥301".
										itemCom.totalPrice.text = "¥" + (roomDeco.DecoItems [i].Amount * roomDeco.DecoItems [i].Price).ToString ("0");
										itemCom.unitInputField.text = roomDeco.DecoItems [i].Unit;
										// The text is set before onValueChanged is subscribed, so
										// filling the row does not trigger the price re-sum.
										countInputField.text = roomDeco.DecoItems [i].Amount.ToString ();
										countInputField.onEndEdit.AddListener ((string s) => {
												float countToFloat;
												if (!float.TryParse (s, out countToFloat)) {
														countInputField.text = "0";
														countToFloat = 0;
												}
										
												itemCom.btnCountMask.gameObject.SetActive (true);
												roomDeco.DecoItems [curIndex].Amount = countToFloat;
												OnDataChanged ();
										});
										//count改变时，改变totalPrice的值
										countInputField.onValueChanged.AddListener ((string s) => {
												float countToFloat;
												if (!float.TryParse (s, out countToFloat)) {
														countToFloat = 0;
												} else {
														countToFloat = float.Parse (s);
												}
		
												float curUnitprice = float.Parse (unitPriceInputField.text);
				
												itemCom.totalPrice.text = "¥" + (curUnitprice * countToFloat).ToString ("0");
		
												long totalPriceTemp = 0;
												for (int j = 0; j < gridTransform.childCount - 1; j++) {
														if (!hidedsIndexList.Contains (j))
																totalPriceTemp += long.Parse (gridTransform.GetChild (j).GetComponent<DecoDetailItem> ().totalPrice.text.Substring (1));
														roomTotalPrice.text = "¥" + totalPriceTemp;
												}
										});
		
										nameInputField.text = roomDeco.DecoItems [i].Name;
										nameInputField.onEndEdit.AddListener ((string s) => {
												itemCom.btnNameMask.SetActive (true);
												roomDeco.DecoItems [curIndex].Name = s;
												OnDataChanged ();
										});
										// The price is shown with float.ToString, so the text
										// round-trips through the float.Parse calls in the
										// value-change handlers.
										unitPriceInputField.text = roomDeco.DecoItems [i].Price.ToString ();
										unitPriceInputField.onEndEdit.AddListener ((string s) => {
												float unitPriceToFloat;
												if (!float.TryParse (s, out unitPriceToFloat)) {
														unitPriceInputField.text = "0";
														unitPriceToFloat = 0;
												}
												itemCom.btnUnitPriceMask.gameObject.SetActive (true);
												roomDeco.DecoItems [curIndex].Price = unitPriceToFloat;
												OnDataChanged ();
										});
										//单价改变时，改变totalPrice的值
										unitPriceInputField.onValueChanged.AddListener ((string s) => {
												float unitPriceToFloat;
												if (!float.TryParse (s, out unitPriceToFloat)) {
														unitPriceToFloat = 0;
												} else {
														unitPriceToFloat = float.Parse (s);
												}
		
												float curCountToFloat = float.Parse (countInputField.text);
		
												itemCom.totalPrice.text = "¥" + (curCountToFloat * unitPriceToFloat).ToString ("0");
		
												long totalPriceTemp = 0;
												for (int j = 0; j < gridTransform.childCount - 1; j++) {
														if (!hidedsIndexList.Contains (j))
																totalPriceTemp += long.Parse (gridTransform.GetChild (j).GetComponent<DecoDetailItem> ().totalPrice.text.Substring (1));
														roomTotalPrice.text = "¥" + totalPriceTemp;
												}
										});

										remarkInputField.text = roomDeco.DecoItems [i].Remark;
										remarkInputField.onEndEdit.AddListener ((string s) => {
												itemCom.btnRemarkMask.SetActive (true);
												// An empty remark is stored as null, so an item that
												// had a null remark serializes the same after an
												// untouched edit and save stays gray.
												if (s == string.Empty) {
														roomDeco.DecoItems [curIndex].Remark = null;
												} else {
														roomDeco.DecoItems [curIndex].Remark = s;
												}
												OnDataChanged ();
										});
										
										//如果插眼，则表示闭上眼睛，否则相反
										if (roomDeco.DecoItems [i].Hide) {
												itemCom.btnCloseEye.SetActive (true);
												itemCom.btnOpenEye.SetActive (false);
												hidedsIndexList.Add (decoDetailTransform.GetSiblingIndex ());
						
												//listUI元素赋值后，是隐藏的，item不显示
												decoDetailItem.SetActive (false);
										} else {
												itemCom.btnCloseEye.SetActive (false);
												itemCom.btnOpenEye.SetActive (true);
										}
								}
						}


						//遍历当前区域对象下的所有消费对象(1:有id 如果id==-1 自定义对象；2:如果没有id 不具有消费项)
						for (int i = 0; i < roomDeco.PublicDecoItems.Count; i++) {
								// Custom items are only collected here and get rows after all the
								// others. Their order follows the model list.
								int curIndex = i;
								if (roomDeco.PublicDecoItems [i].Id == -1) {
										customPublicDecoItem.Add (roomDeco.PublicDecoItems [i]);
								} else {
										if (!IsInventoryContainsCategory (roomDeco.PublicDecoItems [i].Category)) {
												continue;
										}

										GameObject decoDetailItem = Instantiate (Resources.Load ("UI/Prefabs/DecoDetailItem")) as GameObject;
										Transform decoDetailTransform = decoDetailItem.transform;
										decoDetailTransform.SetParent (gridTransform, false);
										DecoDetailItem itemCom = decoDetailItem.GetComponent<DecoDetailItem> ();

										UIClickListener.Get (itemCom.btnOpenEye).ClickHandler += OnItemOpenEyeBtnClick;
										UIClickListener.Get (itemCom.btnCloseEye).ClickHandler += OnItemCloseEyeBtnClick;
										
										UIClickListener.Get (itemCom.btnOpenEye).ClickHandler += (GameObject go) => {
												roomDeco.PublicDecoItems [curIndex].Hide = true;
												OnDataChanged ();

										};
										UIClickListener.Get (itemCom.btnCloseEye).ClickHandler += (GameObject go) => {
												roomDeco.PublicDecoItems [curIndex].Hide = false;
												OnDataChanged ();
										};
										
										//监听对输入部位的修改
										UIClickListener.Get (itemCom.btnNameMask).ClickHandler = OnNameMaskClick;
										UIClickListener.Get (itemCom.btnCountMask).ClickHandler = OnCountMaskClick;
										UIClickListener.Get (itemCom.btnUnitPriceMask).ClickHandler = OnUnitPriceMaskClick;
										UIClickListener.Get (itemCom.btnRemarkMask).ClickHandler = OnRemarkMaskClick;
										
										InputField countInputField = itemCom.countInputField;
										InputField unitPriceInputField = itemCom.unitPriceInputField;

										//输入框
										InputField nameInputField = itemCom.nameInputfield;
										InputField remarkInputField = itemCom.remarkInputField;

										// Public items carry no thumbnail, so they use the same
										// wider name layout as custom rows.
										itemCom.thumbnail.gameObject.SetActive (false);
										itemCom.categoryInputField.text = roomDeco.PublicDecoItems [i].Category;
										nameInputField.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-416, 0);
										nameInputField.GetComponent<RectTransform> ().sizeDelta = new Vector2 (471, 130);
										nameInputField.text = roomDeco.PublicDecoItems [i].Name;

										RectTransform btnNameMaskRect = itemCom.btnNameMask.GetComponent<RectTransform> ();
										btnNameMaskRect.anchoredPosition = new Vector2 (-404.4f, 6.1f);
										btnNameMaskRect.sizeDelta = new Vector2 (500, 180);
						
										itemCom.remarkInputField.text = roomDeco.PublicDecoItems [i].Remark;
										itemCom.totalPrice.text = "¥" + (roomDeco.PublicDecoItems [i].Amount * roomDeco.PublicDecoItems [i].Price).ToString ("0");
										itemCom.unitInputField.text = roomDeco.PublicDecoItems [i].Unit;
										countInputField.text = roomDeco.PublicDecoItems [i].Amount.ToString ();
										countInputField.onEndEdit.AddListener ((string s) => {
												float countToFloat;
												if (!float.TryParse (s, out countToFloat)) {
														countInputField.text = "0";
														countToFloat = 0;
												}
										
												itemCom.btnCountMask.gameObject.SetActive (true);
												roomDeco.PublicDecoItems [curIndex].Amount = countToFloat;
												OnDataChanged ();
										});
										//count改变时，改变totalPrice的值
										countInputField.onValueChanged.AddListener ((string s) => {
												float countToFloat;
												if (!float.TryParse (s, out countToFloat)) {
														countToFloat = 0;
												} else {
														countToFloat = float.Parse (s);
												}
		
												float currentUnitprice = float.Parse (unitPriceInputField.text);
				
												itemCom.totalPrice.text = "¥" + (currentUnitprice * countToFloat).ToString ("0");
		
												long totalPriceTemp = 0;
												for (int j = 0; j < gridTransform.childCount - 1; j++) {
														if (!hidedsIndexList.Contains (j))
																totalPriceTemp += long.Parse (gridTransform.GetChild (j).GetComponent<DecoDetailItem> ().totalPrice.text.Substring (1));
														roomTotalPrice.text = "¥" + totalPriceTemp;
												}
										});
		
										nameInputField.text = roomDeco.PublicDecoItems [i].Name;
										nameInputField.onEndEdit.AddListener ((string s) => {
												itemCom.btnNameMask.SetActive (true);
												roomDeco.PublicDecoItems [curIndex].Name = s;
												OnDataChanged ();
										});
										unitPriceInputField.text = roomDeco.PublicDecoItems [i].Price.ToString ();
										unitPriceInputField.onEndEdit.AddListener ((string s) => {
												float unitPriceToFloat;
												if (!float.TryParse (s, out unitPriceToFloat)) {
														unitPriceInputField.text = "0";
														unitPriceToFloat = 0;
												}
												roomDeco.PublicDecoItems [curIndex].Price = unitPriceToFloat;
												itemCom.btnUnitPriceMask.SetActive (true);
												OnDataChanged ();
										});
										//单价改变时，改变totalPrice的值
										unitPriceInputField.onValueChanged.AddListener ((string s) => {
												float unitPriceToFloat;
												// Unlike the other handlers, this one tests for
												// empty text or a space instead of calling TryParse.
												// Any other text goes straight to float.Parse.
												if (s == string.Empty || s.Contains (" ")) {
														unitPriceToFloat = 0;
												} else {
														unitPriceToFloat = float.Parse (s);
												}
		
												float currentCountToFloat = float.Parse (countInputField.text);
		
												itemCom.totalPrice.text = "¥" + (currentCountToFloat * unitPriceToFloat).ToString ("0");
		
												long totalPriceTemp = 0;
												for (int j = 0; j < gridTransform.childCount - 1; j++) {
														if (!hidedsIndexList.Contains (j))
																totalPriceTemp += long.Parse (gridTransform.GetChild (j).GetComponent<DecoDetailItem> ().totalPrice.text.Substring (1));
														roomTotalPrice.text = "¥" + totalPriceTemp;
												}
										});

										remarkInputField.text = roomDeco.PublicDecoItems [i].Remark;
										remarkInputField.onEndEdit.AddListener ((string s) => {
												itemCom.btnRemarkMask.SetActive (true);
												if (s == string.Empty) {
														roomDeco.PublicDecoItems [curIndex].Remark = null;
												} else {
														roomDeco.PublicDecoItems [curIndex].Remark = s;
												}
												OnDataChanged ();
										});
										
										//如果插眼，则表示闭上眼睛，否则相反
										if (roomDeco.PublicDecoItems [i].Hide) {
												itemCom.btnCloseEye.SetActive (true);
												itemCom.btnOpenEye.SetActive (false);
												hidedsIndexList.Add (decoDetailTransform.GetSiblingIndex ());
						
												decoDetailItem.SetActive (false);
										} else {
												itemCom.btnCloseEye.SetActive (false);
												itemCom.btnOpenEye.SetActive (true);
										}
								}
						}
				}
				//publicDeco为null或者是其他实现
				else if (publicDeco != null) {

						// publicDeco has no DecoItems, so only its PublicDecoItems are listed. The
						// rules match the roomDeco public-item loop above.
						for (int i = 0; i < publicDeco.PublicDecoItems.Count; i++) {
								int curIndex = i;
								if (publicDeco.PublicDecoItems [i].Id == -1) {
										customPublicDecoItem.Add (publicDeco.PublicDecoItems [i]);
								} else {
										if (!IsInventoryContainsCategory (publicDeco.PublicDecoItems [i].Category)) {
												continue;
										}

										GameObject decoDetailItem = Instantiate (Resources.Load ("UI/Prefabs/DecoDetailItem")) as GameObject;
										Transform decoDetailTransform = decoDetailItem.transform;
										decoDetailTransform.SetParent (gridTransform, false);
										DecoDetailItem itemCom = decoDetailItem.GetComponent<DecoDetailItem> ();

										UIClickListener.Get (itemCom.btnOpenEye).ClickHandler += OnItemOpenEyeBtnClick;
										UIClickListener.Get (itemCom.btnCloseEye).ClickHandler += OnItemCloseEyeBtnClick;

										UIClickListener.Get (itemCom.btnOpenEye).ClickHandler += (GameObject go) => {
												publicDeco.PublicDecoItems [curIndex].Hide = true;
												OnDataChanged ();
										};
										UIClickListener.Get (itemCom.btnCloseEye).ClickHandler += (GameObject go) => {
												publicDeco.PublicDecoItems [curIndex].Hide = false;
												OnDataChanged ();
										};

										//监听对输入部位的修改
										UIClickListener.Get (itemCom.btnNameMask).ClickHandler = OnNameMaskClick;
										UIClickListener.Get (itemCom.btnCountMask).ClickHandler = OnCountMaskClick;
										UIClickListener.Get (itemCom.btnUnitPriceMask).ClickHandler = OnUnitPriceMaskClick;
										UIClickListener.Get (itemCom.btnRemarkMask).ClickHandler = OnRemarkMaskClick;

										InputField countInputField = itemCom.countInputField;
										InputField unitPriceInputField = itemCom.unitPriceInputField;

										//输入框
										InputField nameInputField = itemCom.nameInputfield;
										InputField remarkInputField = itemCom.remarkInputField;

										itemCom.thumbnail.gameObject.SetActive (false);
										itemCom.categoryInputField.text = publicDeco.PublicDecoItems [i].Category;
										nameInputField.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-416, 0);
										nameInputField.GetComponent<RectTransform> ().sizeDelta = new Vector2 (471, 130);
										nameInputField.text = publicDeco.PublicDecoItems [i].Name;
										RectTransform btnNameMaskRect = itemCom.btnNameMask.GetComponent<RectTransform> ();
										btnNameMaskRect.anchoredPosition = new Vector2 (-404.4f, 6.1f);
										btnNameMaskRect.sizeDelta = new Vector2 (500, 180);
					
										itemCom.remarkInputField.text = publicDeco.PublicDecoItems [i].Remark;
										itemCom.totalPrice.text = "¥" + (publicDeco.PublicDecoItems [i].Amount * publicDeco.PublicDecoItems [i].Price).ToString ("0");
										itemCom.unitInputField.text = publicDeco.PublicDecoItems [i].Unit;
										countInputField.text = publicDeco.PublicDecoItems [i].Amount.ToString ();
										countInputField.onEndEdit.AddListener ((string s) => {
												float countToFloat;
												if (!float.TryParse (s, out countToFloat)) {
														countInputField.text = "0";
														countToFloat = 0;
												}
										
												itemCom.btnCountMask.gameObject.SetActive (true);
												publicDeco.PublicDecoItems [curIndex].Amount = countToFloat;
												OnDataChanged ();
										});
										//count改变时，改变totalPrice的值
										countInputField.onValueChanged.AddListener ((string s) => {
												float countToFloat;
												if (!float.TryParse (s, out countToFloat)) {
														countToFloat = 0;
												} else {
														countToFloat = float.Parse (s);
												}

												float currentUnitprice = float.Parse (unitPriceInputField.text);

												itemCom.totalPrice.text = "¥" + (currentUnitprice * countToFloat).ToString ("0");

												long totalPriceTemp = 0;
												for (int j = 0; j < gridTransform.childCount - 1; j++) {
														if (!hidedsIndexList.Contains (j))
																totalPriceTemp += long.Parse (gridTransform.GetChild (j).GetComponent<DecoDetailItem> ().totalPrice.text.Substring (1));
														roomTotalPrice.text = "¥" + totalPriceTemp;
												}
										});

										nameInputField.text = publicDeco.PublicDecoItems [i].Name;
										nameInputField.onEndEdit.AddListener ((string s) => {
												itemCom.btnNameMask.SetActive (true);
												publicDeco.PublicDecoItems [curIndex].Name = s;
												OnDataChanged ();
										});
										unitPriceInputField.text = publicDeco.PublicDecoItems [i].Price.ToString ();
										unitPriceInputField.onEndEdit.AddListener ((string s) => {
												float unitPriceToFloat;
												if (!float.TryParse (s, out unitPriceToFloat)) {
														unitPriceInputField.text = "0";
														unitPriceToFloat = 0;
												}
												publicDeco.PublicDecoItems [curIndex].Price = unitPriceToFloat;
												itemCom.btnUnitPriceMask.SetActive (true);
												OnDataChanged ();
										});
										//单价改变时，改变totalPrice的值
										unitPriceInputField.onValueChanged.AddListener ((string s) => {
												float unitPriceToFloat;
												if (s == string.Empty || s.Contains (" ")) {
														unitPriceToFloat = 0;
												} else {
														unitPriceToFloat = float.Parse (s);
												}

												float currentCountToFloat = float.Parse (countInputField.text);

												itemCom.totalPrice.text = "¥" + (currentCountToFloat * unitPriceToFloat).ToString ("0");

												long totalPriceTemp = 0;
												for (int j = 0; j < gridTransform.childCount - 1; j++) {
														if (!hidedsIndexList.Contains (j))
																totalPriceTemp += long.Parse (gridTransform.GetChild (j).GetComponent<DecoDetailItem> ().totalPrice.text.Substring (1));
														roomTotalPrice.text = "¥" + totalPriceTemp;
												}
										});

										remarkInputField.text = publicDeco.PublicDecoItems [i].Remark;
										remarkInputField.onEndEdit.AddListener ((string s) => {
												itemCom.btnRemarkMask.SetActive (true);
												if (s == string.Empty) {
														publicDeco.PublicDecoItems [curIndex].Remark = null;
												} else {
														publicDeco.PublicDecoItems [curIndex].Remark = s;
												}
												OnDataChanged ();
										});
										
										//如果插眼，则表示闭上眼睛，否则相反
										if (publicDeco.PublicDecoItems [i].Hide) {
												itemCom.btnCloseEye.SetActive (true);
												itemCom.btnOpenEye.SetActive (false);
												hidedsIndexList.Add (decoDetailTransform.GetSiblingIndex ());
						
												decoDetailItem.SetActive (false);
										} else {
												itemCom.btnCloseEye.SetActive (false);
												itemCom.btnOpenEye.SetActive (true);
										}
								}
						}
				}

				//绑定数据
				customLimitCount = customPublicDecoItem.Count;
				// customLimitCount is set to the size of customPublicDecoItem, which includes
				// custom items the filter hides. Those items therefore count toward the ten-row
				// limit.
				for (int i = 0; i < customPublicDecoItem.Count; i++) {
						int curIndex = i;

						// A custom item whose category fails the filter gets no row, but it keeps
						// its slot in customPublicDecoItem.
						if (!IsInventoryContainsCategory (customPublicDecoItem [i].Category)) {
								continue;
						}

						GameObject decoDetailItem = Instantiate (Resources.Load ("UI/Prefabs/DecoDetailItem")) as GameObject;
						Transform decoDetailTransform = decoDetailItem.transform;
						DecoDetailItem itemCom = decoDetailItem.GetComponent<DecoDetailItem> ();
				
						decoDetailTransform.SetParent (gridTransform, false);
						// Like rows added by OnAddItemButtonClick, these have no eyes and show
						// only delete.
						itemCom.btnOpenEye.SetActive (false);
						itemCom.btnCloseEye.SetActive (false);
						itemCom.btnDelete.SetActive (true);

				
						itemCom.categoryInputField.GetComponent<Image> ().color = new Color (1, 1, 1, 1);
						//监听对输入部位的修改
						UIClickListener.Get (itemCom.btnCategoryMask).ClickHandler = OnCategoryMaskClick;
						UIClickListener.Get (itemCom.btnNameMask).ClickHandler = OnNameMaskClick;
						UIClickListener.Get (itemCom.btnCountMask).ClickHandler = OnCountMaskClick;
						UIClickListener.Get (itemCom.btnUnitPriceMask).ClickHandler = OnUnitPriceMaskClick;
						UIClickListener.Get (itemCom.btnRemarkMask).ClickHandler = OnRemarkMaskClick;
				
						UIClickListener.Get (itemCom.btnDelete).ClickHandler += (GameObject obj) => StartCoroutine (OnDeleteItem (obj));
						// The amount is subtracted before the item is removed from the model. The
						// item stays in customPublicDecoItem, so the indices captured by the other
						// custom rows still point at their own items.
						UIClickListener.Get (itemCom.btnDelete).ClickHandler += (GameObject obj) => {
								//进入删除操作，修改roomTotalPrice的值
								long currentTotalPrice = long.Parse (roomTotalPrice.text.Substring (1));
								currentTotalPrice -= (long)(customPublicDecoItem [curIndex].Amount * customPublicDecoItem [curIndex].Price);

								if (roomDeco != null) {
										roomDeco.PublicDecoItems.Remove (customPublicDecoItem [curIndex]);
								} else if (publicDeco != null) {
										publicDeco.PublicDecoItems.Remove (customPublicDecoItem [curIndex]);
								}
						
								customLimitCount--;
				
								roomTotalPrice.text = "¥" + currentTotalPrice;
				
								OnDataChanged ();
						};
				
						//输入框赋给变量
						InputField categoryInputField = itemCom.categoryInputField;
						InputField nameInputField = itemCom.nameInputfield;
						InputField countInputField = itemCom.countInputField;
						InputField unitInputField = itemCom.unitInputField;
						InputField unitPriceInputField = itemCom.unitPriceInputField;
						InputField remarkInputField = itemCom.remarkInputField;

						//输入框赋值
						itemCom.thumbnail.gameObject.SetActive (false);
						nameInputField.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-416, 0);
						nameInputField.GetComponent<RectTransform> ().sizeDelta = new Vector2 (471, 130);

						RectTransform btnNameMaskRect = itemCom.btnNameMask.GetComponent<RectTransform> ();
						btnNameMaskRect.anchoredPosition = new Vector2 (-404.4f, 6.1f);
						btnNameMaskRect.sizeDelta = new Vector2 (500, 180);
						itemCom.totalPrice.text = "¥" + (customPublicDecoItem [i].Amount * customPublicDecoItem [i].Price).ToString ("0");
						unitInputField.text = customPublicDecoItem [i].Unit;
						categoryInputField.text = customPublicDecoItem [i].Category;
						categoryInputField.onEndEdit.AddListener ((string s) => {
								itemCom.btnCategoryMask.SetActive (true);
								// Writing through the list indexer only compiles for a reference
								// type, so customPublicDecoItem holds the same objects as the
								// model list and these edits reach the model.
								customPublicDecoItem [curIndex].Category = categoryInputField.text;
								OnDataChanged ();
						});
						countInputField.text = customPublicDecoItem [i].Amount.ToString ();
						countInputField.onEndEdit.AddListener ((string s) => {
								float countToFloat;
								if (!float.TryParse (s, out countToFloat)) {
										countInputField.text = "0";
										countToFloat = 0;
								}
						
								itemCom.btnCountMask.SetActive (true);
								customPublicDecoItem [curIndex].Amount = countToFloat;
								OnDataChanged ();
						});
						countInputField.onValueChanged.AddListener ((string s) => {
								float countToFloat;
								if (!float.TryParse (s, out countToFloat)) {
										countToFloat = 0;
								} else {
										countToFloat = float.Parse (s);
								}
		
								float currentUnitprice = float.Parse (unitPriceInputField.text);
				
								itemCom.totalPrice.text = "¥" + (currentUnitprice * countToFloat).ToString ("0");
				
								long totalPriceTemp = 0;
								for (int j = 0; j < gridTransform.childCount - 1; j++) {
										if (!hidedsIndexList.Contains (j))
												totalPriceTemp += long.Parse (gridTransform.GetChild (j).GetComponent<DecoDetailItem> ().totalPrice.text.Substring (1));
								}
								// Here the room total is written once, after all rows have been
								// summed.
								roomTotalPrice.text = "¥" + totalPriceTemp;
						});
						nameInputField.text = customPublicDecoItem [i].Name;
						nameInputField.onEndEdit.AddListener ((string s) => {
								itemCom.btnNameMask.SetActive (true);
								customPublicDecoItem [curIndex].Name = nameInputField.text;
								OnDataChanged ();
						});
						unitPriceInputField.text = customPublicDecoItem [i].Price.ToString ();
						unitPriceInputField.onEndEdit.AddListener ((string s) => {
								float unitPriceToFloat;
								if (!float.TryParse (s, out unitPriceToFloat)) {
										unitPriceInputField.text = "0";
										unitPriceToFloat = 0;
								}
								itemCom.btnUnitPriceMask.SetActive (true);
								customPublicDecoItem [curIndex].Price = unitPriceToFloat;
								OnDataChanged ();
						});
						unitPriceInputField.onValueChanged.AddListener ((string s) => {
								float unitPriceToFloat;
								if (!float.TryParse (s, out unitPriceToFloat)) {
										unitPriceToFloat = 0;
								} else {
										unitPriceToFloat = float.Parse (s);
								}
		
								float currentCountToFloat = float.Parse (countInputField.text);
		
								itemCom.totalPrice.text = "¥" + (currentCountToFloat * unitPriceToFloat).ToString ("0");
		
								long totalPriceTemp = 0;
								for (int j = 0; j < gridTransform.childCount - 1; j++) {
										if (!hidedsIndexList.Contains (j))
												totalPriceTemp += long.Parse (gridTransform.GetChild (j).GetComponent<DecoDetailItem> ().totalPrice.text.Substring (1));
								}
								roomTotalPrice.text = "¥" + totalPriceTemp;
						});
						remarkInputField.text = customPublicDecoItem [i].Remark;
						remarkInputField.onEndEdit.AddListener ((string s) => {
								itemCom.btnRemarkMask.SetActive (true);
								if (s == string.Empty) {
										customPublicDecoItem [curIndex].Remark = null;
								} else {
										customPublicDecoItem [curIndex].Remark = s;
								}
								OnDataChanged ();
						});
				}
		
		
		
				// Appended last, so it stays the final grid child. The price loops stop before it,
				// and OnAddItemButtonClick inserts new rows just above it.
				GameObject emptyItem = Instantiate (Resources.Load ("UI/Prefabs/DecoEmptyItem")) as GameObject;
				emptyItem.transform.SetParent (gridTransform, false);
				UIClickListener.Get (emptyItem.transform.Find ("BtnAddItem").gameObject).ClickHandler = OnAddItemButtonClick;	
		
				// The initial state is collapsed: only visible rows are striped, and the height
				// leaves out the hidden ones.
				AdjustItemBgWhenHiding ();		
				SetGridSizeWhenHided ();
		}

		/// <summary>
		/// 设置硬装详情gridLayout的宽度和高度
		/// </summary>
		private void SetGridSizeWhenHided ()
		{
				// Height is the non-hidden child count × 180 at a fixed width. Example: 8 children
				// with 2 hidden give 1080.
				gridTransform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (1774, (gridTransform.childCount - hidedsIndexList.Count) * 180);
		}
		/// <summary>
		/// 设置所有硬装详情gridLayout的宽度和高度
		/// </summary>
		private void SetGridSizeWhenOpened ()
		{
				// Counts every child, the add row included. Example: 8 children give 1440.
				gridTransform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (1774, gridTransform.childCount * 180);
		}
		//收缩时可见Item设置背景
		private List<int> AdjustItemBgWhenHiding ()
		{
				// Alternates light and dark by position among visible rows only. Example: with
				// hidden {1}, child 0 is light, child 2 dark and child 3 light. Every child, the
				// add row included, is expected to have LightBg and DarkBg children.
				int spaceIndex = -1;
		
				List<int> movingIndex = new List<int> ();
				for (int i = 0; i < gridTransform.childCount; i++) {
						Transform childTransform = gridTransform.GetChild (i);
				
						bool isHided = hidedsIndexList.Contains (i);
						if (!isHided) {
								spaceIndex++;
								movingIndex.Add (i);
						} else {
								continue;
						}
				
						if (spaceIndex % 2 == 0) {
								childTransform.Find ("LightBg").gameObject.SetActive (true);
								childTransform.Find ("DarkBg").gameObject.SetActive (false);
						} else {
								childTransform.Find ("LightBg").gameObject.SetActive (false);
								childTransform.Find ("DarkBg").gameObject.SetActive (true);
						}
				}
				// Returned for DoFadeOut as the list of rows that must slide up.
				return movingIndex;
		}
		/// <summary>
		/// Alternates by raw index, which matches once every row is visible.
		/// </summary>
		private void AdjustItemBgWhenOpening ()
		{
				for (int i = 0; i < gridTransform.childCount; i++) {
						Transform childTransform = gridTransform.GetChild (i);				
						if (i % 2 == 0) {
								childTransform.Find ("LightBg").gameObject.SetActive (true);
								childTransform.Find ("DarkBg").gameObject.SetActive (false);
						} else {
								childTransform.Find ("LightBg").gameObject.SetActive (false);
								childTransform.Find ("DarkBg").gameObject.SetActive (true);
						}
				}
		}

		//如果保存按钮没有高亮，则高亮（json文件有变化时执行）
		private void OnDataChanged ()
		{
		
				// Serializes whichever model is active and compares it with the baseline. Example:
				// changing a count from 2 to 3 turns save blue, and changing it back to 2 makes
				// the serialization equal again, so save returns to gray.
				string newJson = string.Empty;
				if (roomDeco != null) {
						newJson = JsonMapper.ToJson (roomDeco);
				} else if (publicDeco != null) {
						newJson = JsonMapper.ToJson (publicDeco);
				}
				//比较业主和成本师的json
				if (oldJson != newJson) {
						if (!isSaveBtnHighlight) {
								btnBlueSave.SetActive (true);
								btnGraySave.SetActive (false);
								isSaveBtnHighlight = true;
						}
						isTipSave = true;
				} else {
						if (isSaveBtnHighlight) {
								btnBlueSave.SetActive (false);
								btnGraySave.SetActive (true);
								isSaveBtnHighlight = false;
						}
						isTipSave = false;
				}
		}

		//判断inventoryCategory是否包含category
		private bool IsInventoryContainsCategory (string category)
		{
				// Two modes. Without "人工辅材" in the inventory, the category itself must be listed.
				// With it, "家居用品" and "家装主材" still must be listed and every other category passes.
				// Example: an inventory of just "人工辅材" rejects "家装主材" and accepts "自定义".
				bool isContains = false;
		
				if (!inventoryCategory.Contains ("人工辅材")) {
						isContains = inventoryCategory.Contains (category);
				} else {
						if (category == "家居用品" || category == "家装主材") {
								isContains = inventoryCategory.Contains (category);
						} else {
								isContains = true;
						}
				}
		
				return isContains;
		}

		protected override void WhenDestroy ()
		{
				// Frees the textures fetched for thumbnails. This relies on WhenStart having
				// created the loader.
				loader.DestroyTexture ();
				
				base.WhenDestroy ();
		}
}
