/*
 * Shows one company at a time from RichHomeModel and steps an index forward or back. Each step
 * fetches the company through GetCompany, fades the group out over 0.25 s, swaps in the icon, name
 * and profile, then fades back in.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

/// <summary>
/// 企业预展台(h.r)模版
/// </summary>
public class CompanyItem : ViewPresenter
{
    /// <summary>
    /// 企业icon
    /// </summary>
    public RawImage iconRawImage;
    /// <summary>
    /// 企业名称
    /// </summary>
    public TextView companyName;
    /// <summary>
    /// 企业简介
    /// </summary>
    public TextView descript;

    int index = -1;

    public void FillData(bool forward)
    {
        // Steps are ignored while a fade is running (alpha not exactly 1), so quick repeated calls
        // cannot overlap.
        if (ViewGroup.alpha != 1)
            return;
        int i = -1;
        if (forward)
        {
            i = index + 1;
        }
        else
        {
            i = index - 1;
        }
        // index starts at -1, so the first forward call loads company 0. A step outside 0 to
        // maxCompany - 1 is dropped and leaves index unchanged.
        if (i < 0 || i >= Singleton<RichHomeModel>.Instance.maxCompany)
            return;
        index = i;
        Singleton<RichHomeModel>.Instance.GetCompany(index, (company) =>
        {
            ViewGroup.DOFade(0, 0.25f).OnComplete(() =>
            {
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.None, company.Avatar, iconRawImage);
                companyName.TextContent = company.Name;
                descript.TextContent = company.Profile;
                ViewGroup.DOFade(1, 0.25f).Play();
            }).Play();
        });
    }
}
