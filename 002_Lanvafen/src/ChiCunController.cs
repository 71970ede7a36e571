/*
 * Draws a dimension label for a wall segment: a length bar, left and right end markers, and a
 * TextMesh showing the measured length, laid flat and turned to the segment's angle. Both public
 * UpdateInfo overloads reduce their input to left and right extents and pass them to the private
 * UpdateInfo, which sizes the children and places the label. Start sends the sentinel midpoint, so
 * the label begins hidden.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public class ChiCunController : MonoBehaviour {
    public enum ChiCunType
    {
        Inner,
        Outer,
        Mid
    }
    private float lineLength;
    private Vector2 midVertex;
    private float angle;
    /// <summary>
    /// Looked up by name in Awake: lengthObj is scaled, while leftObj and rightObj are moved to the
    /// ends.
    /// </summary>
    private Transform leftObj, rightObj, lengthObj, m_Transform;
    private TextMesh textMesh;
    private Vector2 offset;
    public ChiCunType chicunType;

    /// <summary>
    /// Needs at least six points, because the Outer case reads indices 4 and 5.
    /// </summary>
    public Vector3[] wallVertArray;

    void Awake()
    {
        m_Transform = transform;
        leftObj = m_Transform.Find("left");
        rightObj = m_Transform.Find("right");
        lengthObj = m_Transform.Find("length");
        textMesh = m_Transform.GetComponent<TextMesh>();
    }
    void Start()
    {
        UpdateInfo(0, GlobalValue.initVec2, 0, ChiCunType.Mid);
    }

    /// <summary>
    /// Mid measures from the midpoint to vertices 0 and 3, Inner to 1 and 2, and any other type to
    /// 4 and 5; an off-centre midpoint gives unequal sides.
    /// </summary>
    public void UpdateInfo(Vector2 midvert,float angle,ChiCunType type)
    {
        if (type == ChiCunType.Mid)
        {
            UpdateInfo(Vector2.Distance(wallVertArray[0].Vec3ToVec2(), midvert), Vector2.Distance(wallVertArray[3].Vec3ToVec2(), midvert), midvert, angle);
        }
        else if(type == ChiCunType.Inner)
        {
            UpdateInfo(Vector2.Distance(wallVertArray[1].Vec3ToVec2(), midvert), Vector2.Distance(wallVertArray[2].Vec3ToVec2(), midvert), midvert, angle);
        }else
        {
            UpdateInfo(Vector2.Distance(wallVertArray[4].Vec3ToVec2(), midvert), Vector2.Distance(wallVertArray[5].Vec3ToVec2(), midvert), midvert, angle);
        }
    }

    public void UpdateInfo(float length, Vector2 midVert, float angle, ChiCunType chicunType)
    {
        UpdateInfo(length * 0.5f, length * 0.5f, midVert, angle);
    }

    private void UpdateInfo(float left, float right, Vector2 midVert, float angle)
    {
        if (!m_Transform)
            return;
        // The sentinel midpoint parks the label at local (-1000, -1000) in X and Z and skips the
        // rest.
        if (midVert == GlobalValue.initVec2)
        {
            SetPositionXZ(m_Transform,-1000,-1000);
            return;
        }
        lineLength = left + right;
        midVertex = midVert;
        this.angle = angle;

        if(LineDraw.state == DrawState.drawrect || LineDraw.state == DrawState.drawline)
        {
            // Left 1 and right 3 give bar scale 4, bar at x 1, and markers at -1 and 3.
            SetScaleX(lengthObj,lineLength);
            SetPositionX(lengthObj, (right - left) * 0.5f);
            SetPositionX(leftObj, -left);
            SetPositionX(rightObj, right);
            SetRotationY(m_Transform, angle);
        }
        else
        {
            // Here the marker spacing and bar scale are four times the measured extents, but the
            // text still shows the unscaled length.
            SetScaleX(lengthObj, lineLength * 4);
            SetPositionX(lengthObj, (right - left) * 0.5f);
            SetPositionX(leftObj, -left * 4);
            SetPositionX(rightObj, right * 4);
            SetRotationY(m_Transform, angle);
        }
        
        if (LineDraw.State != DrawState.drawline)
        {
            textMesh.text = lineLength.ToString("F2") + "m";
            // (-sin, cos) is perpendicular to the segment, so at angle 0 the text moves 0.25 along
            // world Z; world X comes from midVertex.x, world Z from midVertex.y, and the height is
            // fixed at 6.1.
            offset = new Vector2(  -0.25f * Mathf.Sin(this.angle * Mathf.Deg2Rad) , 0.25f * Mathf.Cos(this.angle * Mathf.Deg2Rad));
            m_Transform.position = new Vector3(midVertex.x + offset.x, 6.1f, midVertex.y + offset.y);
        }
        else
        {
            textMesh.color = GlobalValue.chicunColorInput;
            offset = new Vector2(-0.15f * Mathf.Sin(this.angle * Mathf.Deg2Rad), 0.15f * Mathf.Cos(this.angle * Mathf.Deg2Rad));
            m_Transform.position = new Vector3(midVertex.x + offset.x, 6.1f, midVertex.y + offset.y);
            // Blinking caret: "|" appears once cursorTime passes 1, and the timer restarts after
            // 2, so 2.5 shows the caret and then resets to 0.
            if (LineDraw.cursorTime - 1 > 0)
            {
                textMesh.text = lineLength.ToString("F2") + "|";
                if (LineDraw.cursorTime > 2)
                {
                    LineDraw.cursorTime = 0;
                }
            }
            else
            {
                textMesh.text = lineLength.ToString("F2");
            }
        }
    }

    private Vector3 SetPositionX(Transform t,float x)
    {
        t.localPosition = new Vector3(x,t.localPosition.y,t.localPosition.z);
        return t.localPosition;
    }

    private Vector3 SetPositionXZ(Transform t,float x,float z)
    {
        t.localPosition = new Vector3(x, t.localPosition.y, z);
        return t.localPosition;
    }

    private Vector3 SetScaleX(Transform t,float x)
    {
        t.localScale = new Vector3(x, t.localScale.y, t.localScale.z);
        return t.localScale;
    }

    private void SetRotationY(Transform t,float y)
    {
        t.localRotation = Quaternion.Euler(new Vector3(90f, -y, 0f));
    }
}
