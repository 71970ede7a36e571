/*
 * Shows the pictures of PhotoEditorModel.pics as pages of a ScrollViewPage with one indicator dot
 * per picture, loading each image through RawImageManager as its page comes into view. Init,
 * through Excute, builds the page list and picks the start page. BeginChangePage loads the image
 * for the page being scrolled to. EndChangePage moves the selected dot, prefetches nearby pictures
 * and reports the new picture path through SetCurPageAction. ItemDelete rebuilds the list after
 * the model removes a picture. Page indexes on ScrollViewPage are one-based, while texPath and the
 * dots are zero-based.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PictureBrowser : MonoBehaviour
{
    public Action<string> SetCurPageAction;

    /// <summary>
    /// Picture paths in the same order as the model's pics; page and dot indexes refer into this
    /// array.
    /// </summary>
    private string[] texPath;

    private Transform dots;

    /// <summary>
    /// Index 0 holds the unselected dot sprite and index 1 the selected one.
    /// </summary>
    private Sprite[] dotSprite;

    private ScrollViewPage scrollViewPage;

    private RectTransform rectTransform;

    private Transform item;

    private void Awake()
    {
        rectTransform = gameObject.GetComponent<RectTransform>();

        scrollViewPage = transform.Find("ScrollViewPage").GetComponent<ScrollViewPage>();
        scrollViewPage.BeginChangePage += BeginChangePage;
        scrollViewPage.EndChangePage += EndChangePage;
    }

    private void OnDestroy()
    {
        scrollViewPage.BeginChangePage -= BeginChangePage;
        scrollViewPage.EndChangePage -= EndChangePage;
    }

    public void Init()
    {
        texPath = new string[PhotoEditorModel.Instance.pics.Count];

        for (int i = 0; i < PhotoEditorModel.Instance.pics.Count; i++)
        {
            texPath[i] = PhotoEditorModel.Instance.pics[i].Picture;
        }

        Excute(PhotoEditorModel.Instance.pics.IndexOf(PhotoEditorModel.Instance.curPic));
    }

    public void ItemDelete(int deleteindex, int nextidnex)
    {
        texPath = new string[PhotoEditorModel.Instance.pics.Count];

        for (int i = 0; i < PhotoEditorModel.Instance.pics.Count; i++)
        {
            texPath[i] = PhotoEditorModel.Instance.pics[i].Picture;
        }

        // DestroyImmediate removes the dot now rather than at the end of the frame, so the dot
        // indexes below already match the shortened texPath.
        DestroyImmediate(dots.GetChild(deleteindex).gameObject);

        if (nextidnex != -1)
        {
            RawImage img = scrollViewPage.CurPage.GetChild(0).GetChild(0).GetComponent<RawImage>();
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, texPath[nextidnex], img, false, () =>
            {
                UIUtility.ImageResize(img);
            });

            dots.GetChild(nextidnex).GetComponent<Image>().sprite = dotSprite[1];

            //设置maxPageCount
            scrollViewPage.MaxPageCount = texPath.Length;

            // Pages are one-based, so only an index past the new count is reset, and it goes to
            // the first page.
            if (scrollViewPage.curPageIndex > texPath.Length)
            {
                scrollViewPage.curPageIndex = 1;
            }
        }
    }

    /// <summary>
    /// Excute the specified startPage.
    /// </summary>
    /// <param name="startPage">Start page.</param>
    public void Excute(int startPage)
    {
        //实例化图片和banners
        dots = transform.Find("BannerDots");

        // The first dot child is activated and passed to UIUtility.CheckItem, with the picture
        // count, as the dot template.
        item = dots.GetChild(0); 
        item.gameObject.SetActive(true);

        dotSprite = new Sprite[] {
            Singleton<UIManager>.Instance.GetSprite("dot_unselect_1"),
            Singleton<UIManager>.Instance.GetSprite("dot_select_1")
        };

        UIUtility.CheckItem(texPath.Length, item.gameObject, dots);

        //设置maxPageCount
        scrollViewPage.MaxPageCount = texPath.Length;

        //设置pageView
        scrollViewPage.CurPageIndex = startPage + 1;
        scrollViewPage.cellSize = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
        scrollViewPage.Excute();

        //this情况下要注意！！！！！！必须首先调用curPage
        scrollViewPage.FillCurPage();
        scrollViewPage.FillNextPage();

        // With no pictures the pager is still set up, but no image, dot or callback is touched.
        if (texPath.Length == 0)
        {
            return;
        }

        RawImage img = scrollViewPage.CurPage.GetChild(0).GetChild(0).GetComponent<RawImage>();
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, texPath[startPage], img, false, () =>
        {
            UIUtility.ImageResize(img);
        });
        // Prefetches the pictures around the start page, over the range CacheTex describes.
        CacheTex(startPage);

        dots.GetChild(startPage).GetComponent<Image>().sprite = dotSprite[1];

        if (SetCurPageAction != null)
        {
            SetCurPageAction(texPath[startPage]);
        }
    }

    /// <summary>
    /// Changes the dot.
    /// </summary>
    /// <param name="per">Per.</param>
    /// <param name="cur">Current.</param>
    private void ChangeDot(int per, int cur)
    {
        dots.GetChild(per).GetComponent<Image>().sprite = dotSprite[0];
        dots.GetChild(cur).GetComponent<Image>().sprite = dotSprite[1];
    }

    /// <summary>
    /// Begins the change page.
    /// </summary>
    /// <param name="forward">If set to <c>true</c> forward.</param>
    private void BeginChangePage(bool forward)
    {
        // Converts the one-based page index to a texPath index. A forward move goes to the lower
        // index.
        int cur = scrollViewPage.CurPageIndex - 1;
        int next = 0;

        if (forward)
        {
            next = cur - 1;

            // At either end nothing is loaded, so paging does not wrap here.
            if (next < 0)
            {
                return;
            }
        }
        else
        {
            next = cur + 1;

            if (next > (texPath.Length - 1))
            {
                return;
            }
        }

        // The image goes into NextPage, the page being scrolled into view.
        RawImage img = scrollViewPage.NextPage.GetChild(0).GetChild(0).GetComponent<RawImage>();
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, texPath[next], img, false, () =>
        {
            UIUtility.ImageResize(img);
        });
    }

    /// <summary>
    /// Ends the change page.
    /// </summary>
    /// <param name="forward">If set to <c>true</c> forward.</param>
    private void EndChangePage(bool forward)
    {
        int cur = scrollViewPage.CurPageIndex - 1;
        int next = 0;

        if (forward)
        {
            // Finds the page just left. After a forward move it is cur + 1; otherwise it is cur -
            // 1, wrapping to the end: with 3 pictures and cur 0, (0 - 1 + 3) % 3 = 2.
            next = (cur + 1) % texPath.Length;
        }
        else
        {
            next = (cur - 1 + texPath.Length) % texPath.Length;
        }

        ChangeDot(next, cur); 
        CacheTex(cur);

        if (SetCurPageAction != null)
        {
            SetCurPageAction(texPath[cur]);
        }
    }

    private void CacheTex(int curpage)
    {
        // Requests pictures from two before the page to one after it, clamped to the list. With 5
        // pictures, page 4 fetches 2, 3 and 4, and page 0 fetches 0 and 1.
        int begin = curpage - 2;
        if (begin < 0)
        {
            begin = 0;
        }

        int end = curpage + 2;
        if (end > texPath.Length)
        {
            end = texPath.Length;
        }

        for (int i = begin; i < end; i++)
        {
            Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, texPath[i]);
        }
    }
}
