/// <summary>
/// 上传模型视图: the first step of adding an own model, picking its file.
/// </summary>
public class UploadModelView : ViewPresenter
{
    public ImageView close;
    public ButtonView select;
    public TextView fileName;
}
