/*
 * Runs a looping banner carousel. Background and foreground textures are loaded from Resources,
 * dot indicators are set up, and a ScrollViewPage is driven to show them. When there is more than
 * one banner, a five-unit TimeHelper raises TimeOutEvent, which forces the scroll view to slide.
 * BeginChangePage fills the incoming page with the neighbouring textures before the slide, and
 * EndChangePage moves the selected dot afterwards. Update ticks that timer and re-measures the
 * page cells whenever the screen size changes. Start wires every handler, so it must run before
 * any page change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using DG.Tweening;

/// <summary>
/// Banner管理
/// </summary>
public class BannerManager : MonoBehaviour
{
    /// <summary>
    /// 背景图片
    /// </summary>
    public Texture[] bg;
    /// <summary>
    /// 展示图片
    /// </summary>
    public Texture[] textures;

    /// <summary>
    /// 切换时间
    /// </summary>
    private TimeHelper timeHelper;

    private Transform dots;
    private Sprite[] dotSprite;

    private ScrollViewPage scrollViewPage;

    int screenWidth;
    int screenHeight;

    RectTransform rectTransform;

    void Start()
    {
        // bg and textures are read in parallel by page index, so bg needs at least as many entries
        // as textures.
        bg = Resources.LoadAll<Texture>("UI/Textures/BannerBg");
        textures = Resources.LoadAll<Texture>("UI/Textures/Banner");

        dots = transform.Find("BannerDots");
        dotSprite = new Sprite[]{
            Singleton<UIManager>.Instance.GetSprite("dot_unselect"),
            Singleton<UIManager>.Instance.GetSprite("dot_select") };

        rectTransform = gameObject.GetComponent<RectTransform>();

        // Only the first textures.Length dots stay visible; the remaining dot children are hidden.
        for (int i = 0; i < dots.childCount; i++)
        {
            if (i < textures.Length)
            {
                dots.GetChild(i).GetComponent<Image>().sprite = dotSprite[0];
            }
            else
            {
                dots.GetChild(i).gameObject.SetActive(false);
            }
        }

        // The auto-advance timer exists only for two or more banners, and Update skips a null
        // timer, so a single banner stays still.
        if(textures.Length > 1)
        {
            timeHelper = new TimeHelper(5);
            timeHelper.TimeOutEvent += TimeOutEvent;
        }
        
        scrollViewPage = transform.Find("ScrollViewPage").GetComponent<ScrollViewPage>();
        scrollViewPage.MaxPageCount = textures.Length;
        // Cell width follows this banner's own rect width, while the height is fixed at 600.
        scrollViewPage.cellSize = new Vector2(rectTransform.rect.width, 600);
        scrollViewPage.Excute(1);
        scrollViewPage.FillCurPage(1);
        scrollViewPage.FillNextPage(1);
        scrollViewPage.BeginChangePage += BeginChangePage;
        scrollViewPage.EndChangePage += EndChangePage;

        // Start shows the first pair of textures directly and selects dot 0.
        scrollViewPage.CurPage.GetChild(0).GetComponent<RawImage>().texture = bg[0];
        scrollViewPage.CurPage.GetChild(0).GetChild(0).GetComponent<RawImage>().texture = textures[0];

        dots.GetChild(0).GetComponent<Image>().sprite = dotSprite[1];

        screenWidth = Screen.width;
        screenHeight = Screen.height;
    }

    void Update()
    {
        if (timeHelper != null)
        {
            timeHelper.OnUpdate();
        }
        // Comparing against the last stored screen size makes the resize run once per change, not
        // every frame.
        if(screenWidth != Screen.width || screenHeight != Screen.height)
        {
            scrollViewPage.cellSize = new Vector2(rectTransform.rect.width, 600);
            scrollViewPage.ReSize();

            screenWidth = Screen.width;
            screenHeight = Screen.height;
        }
    }

    void TimeOutEvent()
    {
        // The timer calls this to force the scroll view to slide, passing false as the flag.
        scrollViewPage.ForeceSlider(false);
    }

    /// <summary>
    /// per and cur are zero-based dot child indices; per is set to the unselected sprite and cur to
    /// the selected one.
    /// </summary>
    void ChangeDot(int per, int cur)
    {
        dots.GetChild(per).GetComponent<Image>().sprite = dotSprite[0];
        dots.GetChild(cur).GetComponent<Image>().sprite = dotSprite[1];
    }

    void BeginChangePage(bool forward)
    {
        if (forward)
        {
            // CurPageIndex is one-based, so index - 1 below converts it to an array slot. With 4
            // banners on page 1, index becomes 0 and wraps to 4, so the incoming page gets
            // textures[3].
            int index = scrollViewPage.CurPageIndex - 1;
            if (index <= 0)
            {
                index = textures.Length;
            }
            scrollViewPage.NextPage.GetChild(0).GetComponent<RawImage>().texture = bg[index - 1];
            scrollViewPage.NextPage.GetChild(0).GetChild(0).GetComponent<RawImage>().texture = textures[index - 1];
        }
        else
        {
            // Wraps past the end. With 4 banners on page 4, index 5 becomes 1, so the incoming
            // page gets textures[0].
            int index = scrollViewPage.CurPageIndex + 1;
            if (index > textures.Length)
            {
                index = 1;
            }
            scrollViewPage.NextPage.GetChild(0).GetComponent<RawImage>().texture = bg[index - 1];
            scrollViewPage.NextPage.GetChild(0).GetChild(0).GetComponent<RawImage>().texture = textures[index - 1];
        }
    }

    void EndChangePage(bool forward)
    {
        if (forward)
        {
            // After a forward change, the page being left is the one after the current page,
            // wrapping. With 4 banners landing on page 4, next wraps to 1, so dot 0 is cleared and
            // dot 3 is selected.
            int next = scrollViewPage.CurPageIndex + 1;
            if (next > textures.Length)
            {
                next = 1;
            }
            int per = scrollViewPage.CurPageIndex - 1;
            ChangeDot(next - 1, per);
        }
        else
        {
            // After a backward change, the page being left is the one before the current page.
            // Landing on page 1 gives per 0 and next -1, which wraps to textures.Length - 1.
            int per = scrollViewPage.CurPageIndex - 1;
            int next = per - 1;
            if (per - 1 < 0)
            {
                next = textures.Length - 1;
            }
            ChangeDot(next, per);
        }
    }
}
