/*
 * On-screen feedback view driven by HTTP events: a blocking wait panel with a spinning icon,
 * stacked toast tips for info and error messages, and an asset-loading progress bar. Awake
 * subscribes the handlers and looks up child objects by path, so the object needs Background,
 * Waiting, Waiting/Icon, Waiting/Text, TipBar and ProgressBar children. A start-waiting event
 * fades in the panel and spins the icon. The end event waits out a minimum display time, shows the
 * result text and icon, then starts the Hide coroutine, which a mouse click can cut short. Tips
 * are copies of the TipBar object, stacked downward and destroyed after they fade.
 */
using System.Collections;
using System.Collections.Generic;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InfoTipsView : MonoBehaviour
{
	public Sprite falseIcon;
	public Sprite trueIcon;
	public Sprite waitingIcon;

	//变量
	private Image background;
	private RectTransform waitingLabel;
	private RectTransform icon;
	private Image progressBar;
	private Text infoText;
	private Tween iconTween;
	/// <summary>
	/// True only while Hide is waiting out its delay; this is what lets a click skip the delay.
	/// </summary>
	private bool waitingHide;
	/// <summary>
	/// Real-time stamp of when the wait panel appeared, used to keep it visible for at least 0.5
	/// seconds.
	/// </summary>
	private float waitingTime;
	private GameObject tipsPrefab;
	//tips显示列表
	private List<RectTransform> tipsLabels;

	void Awake()
	{
		HTTPEvents.OnStartWaitingEvent += OnStartWaitingEvent;
		HTTPEvents.OnEndWaitingEvent += OnEndWaitingEvent;
		HTTPEvents.OnInfoTipsEvent += OnInfoTipsEvent;
		HTTPEvents.OnErrorEvent += OnErrorEvent;

		background = transform.Find("Background").GetComponent<Image>();
		waitingLabel = transform.Find("Waiting") as RectTransform;
		icon = transform.Find("Waiting/Icon") as RectTransform;
		infoText = transform.Find("Waiting/Text").GetComponent<Text>();

		tipsLabels = new List<RectTransform>();
		tipsPrefab = transform.Find("TipBar").gameObject;
		progressBar = transform.Find("ProgressBar").GetComponent<Image>();
	}

	//文字提示
	void OnInfoTipsEvent(string tips)
	{
		TipsAnima(false, tips);
	}

	//错误提示框
	void OnErrorEvent(int code, string error)
	{
		TipsAnima(true, error);
	}

	//tips动画
	void TipsAnima(bool error, string tips)
	{
		//避免最后一条tips连续出现
		if (tipsLabels.Count > 0 && tipsLabels[tipsLabels.Count - 1].GetComponentInChildren<Text>().text == tips) {
			// Only the newest visible tip is compared, so the same text can appear again once a
			// different tip comes in between.
			return;
		}

		var tipsLabel = Instantiate(tipsPrefab).GetComponent<RectTransform>();
		tipsLabels.Add(tipsLabel);
		tipsLabel.gameObject.SetActive(true);
		tipsLabel.SetParent(transform, false);
		// Width is 90 plus 30 per character, so a 10-character tip is 390 wide.
		tipsLabel.sizeDelta = GetTipsWidth(tips.Length);
		// Each new tip sits 70 units below the previous one: the first at y = -130, the second at
		// -200.
		tipsLabel.anchoredPosition = new Vector2(0, -60 - 70 * tipsLabels.Count);
		tipsLabel.GetComponentInChildren<Text>().text = tips;

		if (error) {
			tipsLabel.GetComponent<Image>().color = new Color32(242, 28, 28, 255);
		} else {
			tipsLabel.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
		}

		// Fades in over 0.25 s, holds for 3 s, then fades out over 0.5 s. Only then is the tip
		// removed, and the remaining tips slide up to positions computed from their new list
		// index.
		tipsLabel.GetComponent<CanvasGroup>().DOFade(1, 0.25f).OnComplete(() => {
			tipsLabel.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetDelay(3f).OnComplete(() => {
				tipsLabels.Remove(tipsLabel);
				Destroy(tipsLabel.gameObject);

				for (int i = 0; i < tipsLabels.Count; i++) {
					tipsLabels[i].DOAnchorPos(new Vector2(0, -60 - 70 * (i + 1)), 0.5f).Play();
				}
			}).Play();
		}).Play();
	}

	//等待开始
	void OnStartWaitingEvent()
	{
		// Overlapping waits share one panel: a start while the panel is already shown is ignored,
		// so waitingTime keeps the first start.
		if (waitingLabel.gameObject.activeInHierarchy) {
			return;
		}

		waitingTime = Time.realtimeSinceStartup;
		infoText.text = "请稍后……";
		icon.GetComponent<Image>().sprite = waitingIcon;
		waitingLabel.sizeDelta = this.GetWaitingWidth(5);

		background.gameObject.SetActive(true);
		background.DOFade(0.5f, 0.25f).Play();
		waitingLabel.gameObject.SetActive(true);
		waitingLabel.GetComponent<CanvasGroup>().DOFade(1, 0.5f).Play();

		// SetLoops(-1) spins the icon until OnEndWaitingAnima kills this tween.
		iconTween = DOTween.To(() => icon.localEulerAngles.z, value => icon.localEulerAngles = new Vector3(0, 0, value), icon.localEulerAngles.z + 360, 1.8f).Play().SetLoops(-1);
	}

	//等待结束
	void OnEndWaitingEvent(bool error, string tips)
	{
		StartCoroutine(OnEndWaitingAnima(error, tips));
	}

	//等待结束动画
	IEnumerator OnEndWaitingAnima(bool error, string tips)
	{
		// Keeps the panel up for at least 0.5 s; an end arriving 0.2 s after the start waits
		// another 0.3 s.
		if (Time.realtimeSinceStartup - waitingTime < 0.5f) {
			yield return new WaitForSeconds(0.5f - (Time.realtimeSinceStartup - waitingTime));
		}

		iconTween.Kill();
		icon.localEulerAngles = new Vector3(0, 0, 270);
		DOTween.To(() => icon.localEulerAngles.z, value => icon.localEulerAngles = new Vector3(0, 0, value), 360, 0.5f).Play();

		if (!string.IsNullOrEmpty(tips)) {
			infoText.text = tips;

			if (error) {
				icon.GetComponent<Image>().sprite = falseIcon;
			} else {
				icon.GetComponent<Image>().sprite = trueIcon;
			}

			DOTween.To(() => waitingLabel.sizeDelta, value => waitingLabel.sizeDelta = value, GetWaitingWidth(tips.Length), 0.4f).Play();
			// Errors stay 5 s and successes 1 s. Hide is started by name so that Update can stop
			// it with StopCoroutine("Hide").
			StartCoroutine("Hide", error ? 5f : 1f);
		} else {
			//如果没有任何更新，则直接退出动画
			StartCoroutine("Hide", 0f);
		}
	}

	//文字面板宽度更新
	private Vector2 GetWaitingWidth(int wordNum)
	{
		// Width is 112 plus 45 per character, with room for three extra; five characters give 112
		// + 45 * 8 = 472.
		return new Vector2(112 + 45 * (3 + wordNum), 225);
	}

	//TipBar宽度更新
	private Vector2 GetTipsWidth(int wordNum)
	{
		return new Vector2(90 + 30 * (wordNum), 60);
	}

	IEnumerator Hide(float duration)
	{
		if (duration > 0) {
			waitingHide = true;
			yield return new WaitForSeconds(duration);
			waitingHide = false;
		}

		background.DOFade(0f, 0.5f).OnComplete(() => {
			background.gameObject.SetActive(false);
		}).Play();

		waitingLabel.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() => {
			waitingLabel.gameObject.SetActive(false);
		}).Play();
	}

	void Update()
	{
		// A click skips only a delayed hide that is in progress, restarting Hide with zero delay.
		if (Input.GetMouseButtonDown(0) && waitingHide && waitingHide == true) {
			StopCoroutine("Hide");
			waitingHide = false;
			StartCoroutine("Hide", 0f);
		}

		//更新加载进度
		float progress = AssetBundleManager.Progress();

		// The bar is empty while BundleProgressView has entries or when Progress returns 1 or 3;
		// otherwise it shows the raw progress value.
		if (BundleProgressView.Count > 0) {
			progressBar.fillAmount = 0; 
		}
		else if (progress != 3) {
			progressBar.fillAmount = progress == 1 ? 0 : progress;
		}
		else {
			progressBar.fillAmount = 0;
		}
	}
}
