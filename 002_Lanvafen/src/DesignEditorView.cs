using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A plan's name, description and pictures; pictureGrid holds clones of pictureItem.
/// </summary>
public class DesignEditorView : PersonalNextView
{
    public TextView planName;
    public TextView descript;
    public Transform pictureGrid;
    public RawImage pictureItem;
}
