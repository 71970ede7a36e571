using UnityEngine;

/// <summary>
/// 比例尺视图: two handles laid on the ends of a known length in the traced picture, and that
/// length in millimetres.
/// </summary>
public class PlottingScaleView : ViewPresenter
{
    public RectTransform start;
    public RectTransform end;
    public InputFieldView length;
    public ButtonView ok;
    public ButtonView cancel;
}
