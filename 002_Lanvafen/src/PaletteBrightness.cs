/*
 * Draws the vertical brightness strip of the color picker. Hue and saturation come from the
 * Graphic's color, and brightness runs from 0 at the bottom to 1 at the top across six stacked
 * quads, each shaded between the values at its lower and upper edges.
 */
using UnityEngine;
using UnityEngine.UI;
public class PaletteBrightness : MaskableGraphic
{
    HSBColor hsbColor;
    Vector2 local = new Vector2();
    UIVertex[] verts = new UIVertex[4];
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        hsbColor = color;
        // Positions are taken relative to the pivot, so subtracting local puts the rect's
        // bottom-left corner at the start. Example: with height 120 and pivot y 0.5, local.y is
        // 60, so quad 0 spans y -60 to -40 with brightness 0 to 1/6.
        Rect r = GetPixelAdjustedRect();
        //在编辑器下，按v进入顶点编辑模式，同时去掉编辑器界面上的special game object 的对号,可出现顶点编辑框
        local.x = rectTransform.pivot.x * r.width;
        local.y = rectTransform.pivot.y * r.height;

        int hueSaturationSeg = 6;
        float segCount = hueSaturationSeg * 1.0f;
        for (int i = 0; i < hueSaturationSeg; i++)
        {
            // Vertex order is bottom-left, top-left, top-right, bottom-right; each corner gets its
            // own brightness, so the color blends across the quad.
            verts[0].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, i / segCount);
            verts[0].position = new Vector2(0, i / segCount * r.height) - local;
            verts[1].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, (i + 1) / segCount);
            verts[1].position = new Vector2(0, (i + 1) / segCount * r.height) - local;
            verts[2].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, (i + 1) / segCount);
            verts[2].position = new Vector2(r.width, (i + 1) / segCount * r.height) - local;
            verts[3].color = new HSBColor(hsbColor.Hue, hsbColor.Saturation, i / segCount);
            verts[3].position = new Vector2(r.width, i / segCount * r.height) - local;
            vh.AddUIVertexQuad(verts);
        }

    }
}
