/*
 * Fills a designer card with the avatar, the name, and a line of experience years followed by up
 * to three styles.
 */
using System;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设计师预展台(H.D)模版
/// </summary>
public class DesignerItem : MonoBehaviour
{
    /// <summary>
    /// 头像
    /// </summary>
    public RawImage avatar;
    /// <summary>
    /// 设计师姓名
    /// </summary>
    public Text designerName;
    /// <summary>
    /// 经验 + 风格
    /// </summary>
    public Text descript;

    public void FillData(Designer designer)
    {
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.None, designer.Avatar, avatar);
        designerName.text = designer.Name;

        // Styles are underscore-separated and are re-joined with "、". For example, "A_B_C_D"
        // becomes "A、B、C", since only the first three are kept.
        string[] styles = designer.Styles.Split('_');
        string style = string.Empty;
        int length = styles.Length > 3 ? 3 : styles.Length;
        for (int i = 0; i < length; i++)
        {
            if (i < length - 1)
                style += styles[i] + "、";
            else
                style += styles[i];
        }

        descript.text = string.Format("{0}年 {1}", designer.Experience, style);
    }
}
