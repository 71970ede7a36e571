using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// More panel of a surface finish (wallpaper, tile, floor, ceiling): the tile's scale along its
/// length and width, and the texture's offset.
/// </summary>
public class TextureControlView : MonoBehaviour, IGUIControl
{
    Tweener tweener;

    SliderGroup length, width, offsetX, offsetY;
    Vector3 scaleValue;
    Vector2 offsetValue;
    bool initialized = false;

    /// <summary>
    /// 缩放 or 偏移变化回调
    /// </summary>
    public event ObjectBehaviour<Vector3> OnScaleBehaviour;
    public event ObjectBehaviour<Vector2> OnTransBehaviour;

    /// <summary>
    /// Scale runs from a quarter to four times the tile, the offset over one tile.
    /// </summary>
    void Init()
    {
        length = new SliderGroup(transform.Find("Properties/Length"), scaleValue.x, 0.25f, 4f, value =>
        {
            OnScaleBehaviour(Behaviour.Scale, new Vector3(value, width.Value, scaleValue.z));
        });
        width = new SliderGroup(transform.Find("Properties/Width"), scaleValue.y, 0.25f, 4f, value =>
        {
            OnScaleBehaviour(Behaviour.Scale, new Vector3(length.Value, value, scaleValue.z));
        });
        offsetX = new SliderGroup(transform.Find("Properties/OffsetX"), offsetValue.x, 0f, 1f, value =>
        {
            OnTransBehaviour(Behaviour.Trans, new Vector2(value, offsetY.Value));
        });
        offsetY = new SliderGroup(transform.Find("Properties/OffsetY"), offsetValue.y, 0f, 1f, value =>
        {
            OnTransBehaviour(Behaviour.Trans, new Vector2(offsetX.Value, value));
        });

        transform.Find("Properties/Reset").GetComponent<Button>().onClick.AddListener(delegate
        {
            length.InitValue(1f);
            width.InitValue(1f);
            offsetX.InitValue(0f);
            offsetY.InitValue(0f);
            OnScaleBehaviour(Behaviour.Scale, new Vector3(1f, 1f, scaleValue.z));
            OnTransBehaviour(Behaviour.Trans, Vector2.zero);
        });
        transform.Find("Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            Visible(false);
        });
    }

    /// <summary>
    /// obj as DecorateControlView gets it: target, position (x and y the texture offset), scale,
    /// size. The panel is built when it first shows (its sliders are found only while active);
    /// later calls only show the new values.
    /// </summary>
    public void PassValue(params object[] obj)
    {
        Vector3 position = (Vector3)obj[1];
        offsetValue = new Vector2(position.x - Mathf.Floor(position.x), position.y - Mathf.Floor(position.y));
        scaleValue = (Vector3)obj[2];
        if (initialized)
        {
            length.InitValue(scaleValue.x);
            width.InitValue(scaleValue.y);
            offsetX.InitValue(offsetValue.x);
            offsetY.InitValue(offsetValue.y);
        }
    }

    void OnEnable()
    {
        if (!initialized)
        {
            Init();
            initialized = true;
        }
    }

    /// <summary>
    /// 伸缩面板显示
    /// </summary>
    public void Visible(bool show)
    {
        if (tweener != null)
            tweener.Kill(true);
        CanvasGroup group = GetComponent<CanvasGroup>();
        if (show)
        {
            gameObject.SetActive(true);
            tweener = group.DOFade(1, 0.5f).Play();
        }
        else
        {
            tweener = group.DOFade(0, 0.5f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            }).Play();
        }
    }
}
