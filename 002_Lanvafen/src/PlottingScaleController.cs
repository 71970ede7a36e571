using Lanvafen.MelvoVio;
using Lanvafen.Http;
using UnityEngine;

/// <summary>
/// Scales the traced picture (TakePic, after CropToolView) so that the length marked on it has
/// the size typed in, and keeps that scale and the picture in the plan info, where PicShowAction
/// reads them.
/// </summary>
public class PlottingScaleController : UIController
{
    private string picture;
    private Vector2 startPoint;
    private Vector2 endPoint;

    public PlottingScaleController()
        : base(UIType.PlottingScaleView, UILayer.Forward, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        PlottingScaleView scaleView = view as PlottingScaleView;
        UIDragListener.Get(scaleView.start.gameObject).DragHandler = data =>
        {
            startPoint = data.position;
            Place(scaleView.start, startPoint);
        };
        UIDragListener.Get(scaleView.end.gameObject).DragHandler = data =>
        {
            endPoint = data.position;
            Place(scaleView.end, endPoint);
        };
        scaleView.ok.button.onClick.AddListener(Confirm);
        scaleView.cancel.button.onClick.AddListener(() => DestroyView());
    }

    /// <summary>
    /// args[0]: the link of the picture when it is uploaded already (a drawing), else null and
    /// the picture is uploaded on confirm.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        PlottingScaleView scaleView = view as PlottingScaleView;
        picture = args.Length > 0 ? args[0] as string : null;
        startPoint = new Vector2(Screen.width * 0.5f - 200, Screen.height * 0.5f);
        endPoint = new Vector2(Screen.width * 0.5f + 200, Screen.height * 0.5f);
        Place(scaleView.start, startPoint);
        Place(scaleView.end, endPoint);
    }

    private void Place(RectTransform handle, Vector2 screenPoint)
    {
        Vector3 world;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(view.MyTransform, screenPoint, Singleton<UIManager>.Instance.uiCamera, out world))
        {
            handle.position = world;
        }
    }

    /// <summary>
    /// The picture grows by the typed length over the marked one; PlanInfo.Scale is then the
    /// value from which PicShowAction rebuilds this size (height = pixels / (10 * Scale)).
    /// </summary>
    private void Confirm()
    {
        float millimetre;
        float.TryParse((view as PlottingScaleView).length.TextContent, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out millimetre);
        Camera camera = Camera.main;
        Vector3 a = camera.ScreenToWorldPoint(new Vector3(startPoint.x, startPoint.y, camera.transform.position.y));
        Vector3 b = camera.ScreenToWorldPoint(new Vector3(endPoint.x, endPoint.y, camera.transform.position.y));
        float distance = new Vector2(a.x - b.x, a.z - b.z).magnitude;
        Renderer render = GlobalValue.BgPlane.GetComponent<MeshRenderer>();
        Texture texture = render.material.mainTexture;
        if (millimetre <= 0 || distance < 0.001f || texture == null)
        {
            HTTPEvents.ErrorHandle(-1, "请标出一段已知长度，并输入它的毫米数");
            return;
        }
        render.transform.localScale *= millimetre / 1000f / distance;
        HousePlanHelper.PlanInfo.Scale = texture.height / (10 * render.transform.localScale.y);
        HousePlanHelper.PlanInfo.Modified = true;
        if (string.IsNullOrEmpty(picture) && texture is Texture2D)
        {
            APIHelper.UploadFile((texture as Texture2D).EncodeToPNG(), "png", (url, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    HousePlanHelper.PlanInfo.Picture = url.Link;
                }
            });
        }
        else
        {
            HousePlanHelper.PlanInfo.Picture = picture;
        }
        DestroyView();
    }
}
