/*
 * Shows a horizontal strip of lookup-table toggles and applies the chosen table to the camera's
 * Lutify component. Start clones the template once per texture in luts, lays the clones out left
 * to right, and wires each toggle to FilterChanged. The chosen texture is kept in a static field,
 * so Start can restore the matching toggle and the camera-switch handlers can push it to whichever
 * Lutify becomes current. Each frame, Update feeds the Lutify preview render texture and per-table
 * shader parameters into every thumbnail, and on mouse release it passes a destroy callback to
 * UIUtility.IsHitUI.
 */
using System;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class FilterView : ViewPresenter {
    public Texture2D[] luts;
    public GameObject template;
    public Button close;
    private RawImage templateImage;

    private Lutify lutify;
    private Material materia;
    private RawImage[] lutsImage;
    private Material materialGamma;
    private Material materialLinear;
    private ToggleGroup toggleGroup;

    /// <summary>
    /// Static, so the selection is shared by every instance of this view rather than held per
    /// instance.
    /// </summary>
    private static Texture2D lookupTexture;

    protected override void WhenStart() {
        base.WhenStart();
        // A camera switch changes which Lutify is in use, so both events re-point lutify and
        // reapply the remembered table and thumbnail width.
        CameraControl.OnSwitchCameraDone += OnSwitchCameraDone;
        CameraControlView.OnSwitchCameraView += OnSwitchCameraView;

        // Gamma and linear variants of the thumbnail shader. Each thumbnail gets its own copy of
        // the variant that matches lutify.IsLinear, so the per-table parameters set in Update stay
        // separate.
        materialGamma = new Material(Shader.Find("Hidden/Lutify-UI-Gamma"));
        materialGamma.hideFlags = HideFlags.HideAndDontSave;
        materialLinear = new Material(Shader.Find("Hidden/Lutify-UI-Linear"));
        materialLinear.hideFlags = HideFlags.HideAndDontSave;

        var _template = template.GetComponent<RectTransform>();
        // The thumbnail keeps the camera's aspect at a fixed height of 225. For example, an aspect
        // of 16/9 gives a width of 400, which is also passed to Lutify as its preview width.
        var width = (int)(225 * Camera.main.aspect);
        _template.sizeDelta = new Vector2(width, 225);
        lutify = Camera.main.GetComponent<Lutify>();
        lutify._ThumbWidth = width;
         
        lutsImage = new RawImage[luts.Length];
        for (var i = 0; i < luts.Length; i++) {
            var go = Instantiate(template);
            go.transform.SetParent(template.transform.parent, false);
            go.SetActive(true);

            var _rect = go.GetComponent<RectTransform>();
            // Clones sit side by side with a 10-unit gap, starting from the template's x. With a
            // width of 400, clone 2 sits at x + 820.
            _rect.anchoredPosition = new Vector2(_template.anchoredPosition.x + (_template.sizeDelta.x + 10) * i, 0);
            lutsImage[i] = _rect.Find("Background").GetComponent<RawImage>();
            lutsImage[i].material = new Material(lutify.IsLinear ? materialLinear : materialGamma);
            _rect.Find("Label").GetComponent<Text>().text = luts[i].name;

            var lutTex = luts[i];
            var isOn = go.GetComponent<Toggle>();
            // isOn is set before the listener is added, so restoring the remembered selection does
            // not call FilterChanged.
            if (lookupTexture == lutTex) {
                isOn.isOn = true;
            }
            // lutTex is a per-iteration local, so each closure keeps its own texture.
            go.GetComponent<Toggle>().onValueChanged.AddListener((b) => { FilterChanged(b, lutTex); });
        }

        // The content width covers every clone, adds the template's left offset again on the
        // right, and drops the trailing gap. For example, x=20, width 400 and 3 tables give 40 +
        // 1230 - 10 = 1260.
        template.transform.parent.GetComponent<RectTransform>().sizeDelta =
            new Vector2(_template.anchoredPosition.x * 2 + (_template.sizeDelta.x + 10) * luts.Length - 10, 250);
    }

    private void OnSwitchCameraView(CameraView lastView, CameraView currentView) {
        lutify = CameraControl.Instance.easingCamera.GetComponent<Lutify>();
        lutify.LookupTexture = lookupTexture;
        lutify._ThumbWidth = (int)(225 * Camera.main.aspect);
    }

    private void OnSwitchCameraDone(CameraView lastView, CameraView currentView) {
        lutify = Camera.main.GetComponent<Lutify>();
        lutify.LookupTexture = lookupTexture;
        lutify._ThumbWidth = (int)(225 * Camera.main.aspect);
    }

    public override void Show(Action callback = null) {
        ShowTween = m_transform.DOAnchorPosY(250, 0.25f);
        base.Show(callback);
    }

    public override void Hide(Action callback = null) {
        HideTween = m_transform.DOAnchorPosY(0, 0.25f);
        base.Hide(callback);
    }

    /// <summary>
    /// Turning a toggle off clears both the camera's lookup and the remembered value, leaving no
    /// filter.
    /// </summary>
    private void FilterChanged(bool isOn, Texture2D tex) {
        if (isOn) {
            lutify.LutFiltering = tex.filterMode;
            lutify.LookupTexture = tex;
            lookupTexture = tex;
        } else {
            lutify.LookupTexture = null;
            lookupTexture = null;
        }
    }

    private void Update() {
        for (var i = 0; i < luts.Length; i++) {
            var tex = luts[i];
            lutsImage[i].texture = lutify._PreviewRT;
            var filterMode = tex.filterMode;
            // The square root of the width, minus one, is the third shader parameter; a 256-wide
            // table gives 15. The fourth component is 1 only for point filtering.
            var oneOverSize = Mathf.Sqrt(tex.width);
            lutsImage[i].materialForRendering.SetTexture("_LookupTex2D", tex);
            lutsImage[i].materialForRendering.SetVector("_Params",
                new Vector4(1f / tex.width, 1f / tex.height, oneOverSize - 1f, filterMode == FilterMode.Point ? 1 : 0));
        }

        if (Input.GetMouseButtonUp(0)) {
            UIUtility.IsHitUI(transform, null, () => { UIManager.Instance.DestroyUI(UIType.FilterView); });
        }
    }
}
