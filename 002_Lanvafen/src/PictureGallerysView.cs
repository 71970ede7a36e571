/*
 * Builds a scrolling list of picture galleries. For each gallery that has pictures, it clones a
 * head template and then one item template per picture into content, keeping their order. The
 * templates are looked up in WhenAwake. Start records the world Y of the yMin and yMax markers
 * next to content in static fields that every instance shares.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class PictureGallerysView : PersonalNextView
{
    public Transform content;
    private Transform pictureGallerysHead;
    private Transform pictureGallerysItem;

    /// <summary>
    /// Static fields, so the last instance to run Start sets the values seen everywhere.
    /// </summary>
    public static float yMin;
    public static float yMax;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        content = transform.Find("ScrollRect/Viewport/Content");
        pictureGallerysHead = transform.Find("Template/PictureGallerysHead");
        pictureGallerysItem = transform.Find("Template/PictureGallerysItem");
        go = null;
    }

	private void Start()
    {
        yMin = content.parent.Find("yMin").position.y;
        yMax = content.parent.Find("yMax").position.y;
    }

    private Transform go;
    /// <summary>
    /// A null list is ignored, and galleries with null or empty Pictures get no head. Each call
    /// appends to content without removing earlier children.
    /// </summary>
    public void FillData(List<Gallery> gallery)
    {
        if (gallery == null)
            return;
        for(int i = 0; i < gallery.Count; i++)
        {
            if(gallery[i].Pictures != null && gallery[i].Pictures.Count > 0)
            {
                go = Instantiate(pictureGallerysHead).gameObject.transform;
                go.SetParent(content, false);
                // Clones are activated explicitly, so they show even when the template object is
                // inactive.
                go.gameObject.SetActive(true);
                go.GetComponent<PictureGallerysHead>().FillData(gallery[i].Name,gallery[i].Layout,gallery[i].Style);

                for(int j = 0; j < gallery[i].Pictures.Count; j++)
                {
                    go = Instantiate(pictureGallerysItem).gameObject.transform;
                    go.SetParent(content, false);
                    go.gameObject.SetActive(true);
                    go.GetComponent<PictureGallerysItem>().FillData(gallery[i].Pictures[j]);
                }
            }
        }
    }
}
