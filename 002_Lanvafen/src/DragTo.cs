/*
 * Lets the user drag a picture between numbered slots under the "TextureGroup" panel and reorders
 * the other pictures while it is dragged. On press the picture is moved onto the panel itself so
 * it can move freely. While it is dragged, it follows the pointer, and MovePicture shifts the
 * neighbouring pictures toward the slot it was taken from. On release it drops into whichever slot
 * downNumber names by then. Slot objects must be named with their integer index, and each holds at
 * most one picture as child 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DragTo : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler,IPointerUpHandler
{
    private RectTransform t;
    Vector2 offset;
    public int downNumber;
    RectTransform panelRectTransform;
    Transform panelTrans;
    public int Id;
    void Start()
    {
        // Cast to RectTransform so anchoredPosition can be set directly; the component is assumed
        // to sit on a UI element.
        t = transform as RectTransform;
        // Found by name once; every slot lookup below goes through this panel, so it must exist
        // when Start runs.
        panelRectTransform = GameObject.Find("TextureGroup").transform as RectTransform;
        panelTrans = panelRectTransform;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // The parent slot's name is parsed as its index, so a slot named anything but an integer
        // throws here.
        downNumber = int.Parse(transform.parent.name);
        // Reparenting to the panel and moving to the last sibling draws the dragged picture above
        // every slot.
        t.transform.SetParent(panelTrans);
        t.SetAsLastSibling();
        Vector2 localPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, eventData.position, eventData.pressEventCamera, out localPos))
        {
            // The offset keeps the grab point under the pointer instead of snapping the picture's
            // anchor to it.
            offset = t.anchoredPosition - localPos;
        }
        // With raycasts off, pointer events pass through the dragged picture to whatever lies
        // beneath it.
        GetComponent<RawImage>().raycastTarget = false;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // Drops into the slot that downNumber names, which MovePicture may have changed during the
        // drag, and re-centres the picture there.
        Transform son = panelTrans.Find(downNumber.ToString());
        t.SetParent(son);
        t.anchoredPosition = Vector2.zero;
        GetComponent<RawImage>().raycastTarget = true;
    }
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 localPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, eventData.position, eventData.pressEventCamera, out localPos))
        {
            t.anchoredPosition = localPos + offset;
        }

        // Once the neighbours have shifted, downNumber equals the target, so repeated drag frames
        // over the same slot return early at the equality check.
        MovePicture(downNumber, TextureCell.publiNumber);
    }

    /// <summary>
    /// Shifts one picture per slot between the two indices one step toward from. For example, from
    /// 2 to 5 moves the pictures of slots 3, 4 and 5 into slots 2, 3 and 4, and downNumber ends at
    /// 5. Empty slots are skipped, and downNumber then stays at the last slot that moved.
    /// </summary>
    public void MovePicture(int from, int to)
    {
        if (from == to)
            return;
        if (from < to)
        {
                for (int i = from; i < to; i++)
                {
                    Transform panefrom = panelTrans.Find(i.ToString());
                    int len = panelTrans.Find((i + 1).ToString()).transform.childCount;
                    if(len!=0)
                    {
                        Transform panelto = panelTrans.Find((i + 1).ToString()).transform.GetChild(0);
                        RectTransform _ds = panelto as RectTransform;
                        // The moving picture cannot be grabbed or hit until its 0.4 second slide
                        // into the new slot has finished.
                        _ds.GetComponent<DragTo>().enabled = false;
                        _ds.GetComponent<RawImage>().raycastTarget = false;
                        // Keeping world position makes the picture start its slide from where it
                        // was on screen.
                        panelto.SetParent(panefrom, true);
                        _ds.DOAnchorPos(Vector2.zero, 0.4f).Play().OnComplete(() =>
                        {
                            _ds.GetComponent<DragTo>().enabled = true;
                            _ds.GetComponent<RawImage>().raycastTarget = true;
                        });
                        downNumber = i + 1;
                    }

                }
        }
        if (from > to)
        {
                // Mirrors the upward case: from 5 to 2 pulls the pictures of slots 4, 3 and 2 up
                // into slots 5, 4 and 3.
                for (int i = from; i > to; i--)
                {
                    Transform panefrom = panelTrans.Find(i.ToString());
                    int len = panelTrans.Find((i - 1).ToString()).transform.childCount;
                    if (len != 0)
                    {
                        Transform panelto = panelTrans.Find((i - 1).ToString()).transform.GetChild(0);
                        RectTransform _ds = panelto as RectTransform;
                        _ds.GetComponent<DragTo>().enabled = false;
                        _ds.GetComponent<RawImage>().raycastTarget = false;
                        panelto.SetParent(panefrom, true);
                        _ds.DOAnchorPos(Vector2.zero, 0.4f).Play().OnComplete(() =>
                        {
                            _ds.GetComponent<DragTo>().enabled = true;
                            _ds.GetComponent<RawImage>().raycastTarget = true;
                        });
                        downNumber = i - 1;
                    }
                }
        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {

    }
}
