/*
 * A single shared modal box with a title, either a text label or an input field, and up to three
 * buttons, shown and hidden with a 0.2 second fade. Callers use the static DisplayWithContent or
 * DisplayWithInput, which fill in the content and go through Display, and a request made while the
 * box is showing is ignored. Callbacks are added to the buttons before the box is activated, and
 * OnEnable then adds Close, so a click runs the caller's callback first and then Close.
 * Deactivating the box at the end of the fade-out removes all button listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class MessageBoxView : ViewPresenter
{
    public static MessageBoxView Instance;
    public TextView title;
    public TextView context;
    public InputFieldView input;
    public ButtonView trueAct;
    public ButtonView falseAct;
    public ButtonView cancelAct;
    public RectTransform mask;
    public HorizontalLayoutGroup group;
    CanvasGroup canvas;

    /// <summary>
    /// Awake runs only on an active object, so the box must start active for Instance to be set; it
    /// then hides itself.
    /// </summary>
    void Awake()
    {
        Instance = this;
        group = this.transform.Find("Action").GetComponent<HorizontalLayoutGroup>();
        // The CanvasGroup drives the fade, and its interactable flag decides which click counts as
        // the closing one.
        canvas = this.gameObject.AddComponent<CanvasGroup>();
        canvas.alpha = 0;
        context.gameObject.SetActive(false);
        input.gameObject.SetActive(false);
        trueAct.transform.parent.gameObject.SetActive(false);
        falseAct.transform.parent.gameObject.SetActive(false);
        cancelAct.transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        trueAct.button.onClick.AddListener(Close);
        falseAct.button.onClick.AddListener(Close);
        cancelAct.button.onClick.AddListener(Close);
    }

    void OnDisable()
    {
        // Removes every listener, both Close and the caller's callbacks, so the next Display
        // starts with empty buttons.
        trueAct.button.onClick.RemoveAllListeners();
        falseAct.button.onClick.RemoveAllListeners();
        cancelAct.button.onClick.RemoveAllListeners();
    }

    void OnDestroy()
    {
        trueAct.button.onClick.RemoveAllListeners();
        falseAct.button.onClick.RemoveAllListeners();
        cancelAct.button.onClick.RemoveAllListeners();
    }

    static void Display(string titleStr, string trueStr, string falseStr, string cancelStr, UnityEngine.Events.UnityAction trueCallback, UnityEngine.Events.UnityAction falseCallback, UnityEngine.Events.UnityAction cancelCallback)
    {
        // A second request while the box is up is dropped, not queued.
        if (Instance.gameObject.activeSelf)
            return;
        // The mask is sized to the UI root so it spans the whole UI area behind the box.
        Instance.mask.sizeDelta = UIManager.Instance.uiRoot.sizeDelta;

        Instance.title.TextContent = titleStr;

        // A button is shown only for a non-empty label; with a null callback it only closes the
        // box.
        if (!string.IsNullOrEmpty(trueStr))
        {
            Instance.trueAct.TextContent = trueStr;
            Instance.trueAct.transform.parent.gameObject.SetActive(true);
            if (trueCallback != null)
            {
                Instance.trueAct.button.onClick.AddListener(trueCallback);
            }
        }

        if (!string.IsNullOrEmpty(falseStr))
        {
            Instance.falseAct.TextContent = falseStr;
            Instance.falseAct.transform.parent.gameObject.SetActive(true);
            if (falseCallback != null)
            {
                Instance.falseAct.button.onClick.AddListener(falseCallback);
            }
        }

        if (!string.IsNullOrEmpty(cancelStr))
        {
            // Three buttons get 25 padding on each side, two buttons get 52.
            Instance.group.padding = new RectOffset(25, 25, 0, 0);
            Instance.cancelAct.TextContent = cancelStr;
            Instance.cancelAct.transform.parent.gameObject.SetActive(true);
            if (cancelCallback != null)
            {
                Instance.cancelAct.button.onClick.AddListener(cancelCallback);
            }
        }
        else
        {
            Instance.group.padding = new RectOffset(52, 52, 0, 0);
        }

        Instance.gameObject.SetActive(true);
        Instance.canvas.interactable = true;
        Instance.canvas.DOFade(1, 0.2f).Play();
    }

    /// <summary>
    /// content以Label呈现
    /// </summary>
    public static void DisplayWithContent(string titleStr, string contextStr, string trueStr, string falseStr, string cancelStr = null, UnityEngine.Events.UnityAction trueCallback = null, UnityEngine.Events.UnityAction falseCallback = null, UnityEngine.Events.UnityAction cancelCallback = null)
    {
        // Checked here too, so the label of a box already showing is not overwritten before
        // Display drops the request.
        if (Instance.gameObject.activeSelf)
            return;

        Instance.context.TextContent = contextStr;
        Instance.context.gameObject.SetActive(true);

        Display(titleStr, trueStr, falseStr, cancelStr, trueCallback, falseCallback, cancelCallback);
    }

    /// <summary>
    /// content以可输入框呈现
    /// </summary>
    public static void DisplayWithInput(string titleStr, string inputStr, string trueStr, string falseStr, string cancelStr = null, UnityEngine.Events.UnityAction trueCallback = null, UnityEngine.Events.UnityAction falseCallback = null, UnityEngine.Events.UnityAction cancelCallback = null)
    {
        if (Instance.gameObject.activeSelf)
            return;

        Instance.input.TextContent = inputStr;
        Instance.input.gameObject.SetActive(true);

        Display(titleStr, trueStr, falseStr, cancelStr, trueCallback, falseCallback, cancelCallback);
    }

    void Close()
    {
        // The first click closes the box, also during the fade-in; the box is then no longer
        // interactable, so later clicks run no callback.
        if (canvas.interactable)
        {
            canvas.interactable = false;
            canvas.DOKill();
            canvas.DOFade(0, 0.2f).Play().OnComplete(() =>
            {
                // The reset runs after the fade-out. Deactivating the object then calls OnDisable,
                // which removes the button listeners.
                context.TextContent = string.Empty;
                input.TextContent = string.Empty;

                context.gameObject.SetActive(false);
                input.gameObject.SetActive(false);
                trueAct.transform.parent.gameObject.SetActive(false);
                falseAct.transform.parent.gameObject.SetActive(false);
                cancelAct.transform.parent.gameObject.SetActive(false);
                gameObject.SetActive(false);
            });
        }
    }
}
