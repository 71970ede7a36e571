/*
 * Floor-height input panel. When an edit ends, the typed value is parsed and checked against the
 * allowed range of 2.5 to 6 metres. An in-range change must be confirmed in a message box, and on
 * confirmation it is passed to DataController and stored in HousePlanHelper.FloorHeight. Every
 * other outcome clears the field and shows the current height again as the placeholder.
 */
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.Http;

public class SetFloorHeightView : ViewPresenter
{
    private InputField heightInputField;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        heightInputField = GetComponentInChildren<InputField>();
        heightInputField.onEndEdit.AddListener(delegate(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            // Invariant culture makes "2.8" parse the same way under every locale. Text that is
            // not a number makes float.Parse throw.
            float height = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            if (height != HousePlanHelper.FloorHeight)
            {
                // Example: 6.5 or 2.4 is rejected with an error and the field is reset, while 2.5
                // and 6 are both accepted.
                if (height > 6f || height < 2.5f)
                {
                    HTTPEvents.ErrorHandle(-1, "楼层高度超出了2.5m~6m的范围!");
                    SetHeight(HousePlanHelper.FloorHeight);
                }
                else
                {
                    MessageBoxView.DisplayWithContent("提示"
                        ,string.Format("确定将楼层高度调整为{0}米？", height.ToString("f1"))
                        , "确定", "取消"
                        , null,delegate()
                        {
                            // The field is cleared and the placeholder carries the new value,
                            // which is the same display that SetHeight produces.
                            heightInputField.text = string.Empty;
                            heightInputField.placeholder.GetComponent<Text>().text = height.ToString("f1") + "m";
                            Singleton<DataController>.Instance.UpdateFloorHeight(height);
                            HousePlanHelper.FloorHeight = height;
                        },delegate()
                        {
                            SetHeight(HousePlanHelper.FloorHeight);
                        },null);
                }
            }
            else
            {
                SetHeight(HousePlanHelper.FloorHeight);
            }
        });
    }

    public void SetHeight(float height)
    {
        // A height of 0 means no height has been set yet. The field then shows 2.9 but FloorHeight
        // is left unchanged, whereas any other value is written back to FloorHeight.
        if (height == 0f)
        {
            height = 2.9f;
        }
        else
        {
            HousePlanHelper.FloorHeight = height;
        }
        heightInputField.text = string.Empty;
        heightInputField.placeholder.GetComponent<Text>().text = height.ToString("f1") + "m";
    }
}
