/*
 * Holds the recycle bin's UI parts and the select-all flag that NewRecycleBinController reads and
 * flips.
 */
using UnityEngine;

/// <summary>
/// 回收站UI
/// </summary>
public class NewRecycleBinView : PersonalNextView
{
    public ImageView allSelect;

    public TextView restore;

    public TextView delete;

    public Transform imageGrid;

    public Transform initImage;

    public bool ison;
    protected override void WhenAwake()
    {
        ison = false;
        // The grid and its template cell are looked up by child path when the view wakes.
        imageGrid = transform.Find("ImageList/ImageGrid");
        initImage = transform.Find("InitImage");
        base.WhenAwake();
    }
}
