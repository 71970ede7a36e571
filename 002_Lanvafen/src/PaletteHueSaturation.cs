/*
 * Draws the hue-saturation plane of the color picker as a 10 by 10 grid of quads at the brightness
 * of the Graphic's color. Hue grows from left to right on a 0 to 359 scale, and saturation grows
 * from bottom to top from 0 to 1. Each quad's corners are colored at their own grid values, so the
 * colors blend smoothly across the plane.
 */
using UnityEngine;
using UnityEngine.UI;
public class PaletteHueSaturation : MaskableGraphic
{
    HSBColor hsb;
    Vector2 local = new Vector2();
    UIVertex[] verts = new UIVertex[4];
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        hsb = color;
        // The pivot offset computed below shifts every position so grid cell (0,0) starts at the
        // rect's bottom-left corner.
        Rect r = GetPixelAdjustedRect();
        //在编辑器下，按v进入顶点编辑模式，同时去掉编辑器界面上的special game object 的对号,可出现顶点编辑框
        local.x = rectTransform.pivot.x * r.width;
        local.y = rectTransform.pivot.y * r.height;

        int hueSaturationSeg = 10;
        float segCount = hueSaturationSeg * 1.0f;
        for (int i = 0; i < hueSaturationSeg; i++)
        {
            for (int j = 0; j < hueSaturationSeg; j++)
            {
                // Example: column i=2 spans hue 71.8 to 107.7 (2/10 and 3/10 of 359).
                // PaletteSubView uses the same 359 scale to map the marker position back to hue.
                verts[0].color = new HSBColor(i / segCount * 359, j / segCount, hsb.Brightness);
                verts[0].position = new Vector2(i / segCount * r.width, j / segCount * r.height) - local;
                verts[1].color = new HSBColor(i / segCount * 359, (j + 1) / segCount, hsb.Brightness);
                verts[1].position = new Vector2(i / segCount * r.width, (j + 1) / segCount * r.height) - local;
                verts[2].color = new HSBColor((i + 1) / segCount * 359, (j + 1) / segCount, hsb.Brightness);
                verts[2].position = new Vector2((i + 1) / segCount * r.width, (j + 1) / segCount * r.height) - local;
                verts[3].color = new HSBColor((i + 1) / segCount * 359, j / segCount, hsb.Brightness);
                verts[3].position = new Vector2((i + 1) / segCount * r.width, j / segCount * r.height) - local;
                vh.AddUIVertexQuad(verts);
            }

        }

    }
}
