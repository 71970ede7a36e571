// Stands in for UnityEngine.UI.Graphic, MaskableGraphic, Text, Image, RawImage and VertexHelper: data only, no drawing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        // The enabled graphics, which EventSystem.RaycastAll tests.
        internal static readonly List<Graphic> s_Active = new List<Graphic>();
        static Material s_DefaultMaterial;

        Color m_Color = Color.white;
        Material m_Material;
        bool m_RaycastTarget = true;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : (s_DefaultMaterial ?? (s_DefaultMaterial = new Material(Shader.Find("UI/Default")))); }
            set { m_Material = value; }
        }

        public virtual Material materialForRendering { get { return material; } }

        protected override void OnEnable() { s_Active.Add(this); }
        protected override void OnDisable() { s_Active.Remove(this); }

        public virtual void SetNativeSize() { }

        internal void SizeTo(Vector2 size)
        {
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = size;
        }

        // Fading is a drawing matter; nothing is drawn.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }

        /// <summary>
        /// Unity snaps this rect to pixels on a pixel-perfect canvas, but this stub returns the
        /// plain rect without snapping.
        /// </summary>
        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }

        /// <summary>
        /// Unity's base Graphic fills a coloured quad over the rect here, but this stub only
        /// empties the helper.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        int m_FontSize = 14;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public override void SetNativeSize()
        {
            if (m_Sprite == null) return;
            // This stub takes the sprite's rect size unscaled, whereas Unity's Image divides it by
            // the sprite's pixels per unit relative to the canvas's reference pixels per unit.
            SizeTo(m_Sprite.rect.size);
        }
    }

    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }

        public override void SetNativeSize()
        {
            if (m_Texture == null) return;
            SizeTo(new Vector2(m_Texture.width, m_Texture.height));
        }
    }

    public class VertexHelper
    {
        readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public void Clear() { m_Vertices.Clear(); m_Indices.Clear(); }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = m_Vertices.Count;
            m_Vertices.AddRange(verts);
            m_Indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }
    }
}
