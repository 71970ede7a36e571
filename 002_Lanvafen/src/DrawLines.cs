/*
 * Draws a polyline on the host GameObject through a LineRenderer that is added one frame after the
 * points are supplied. RectPoints turns a closed polygon into many points in rects and sizes the
 * renderer to match. RectPoints1 copies the points unchanged and leaves DrawXYZ to size the
 * renderer on every frame. The type field picks which drawing path Update runs. Once the renderer
 * exists, Update rewrites its positions from rects every frame, and it removes both the renderer
 * and this component when Main.CurState becomes VTopView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrawLines : MonoBehaviour {
    /// <summary>
    /// Static, so one value shifts the type-0 outline of every instance at once; DrawRect adds it
    /// to each point on every frame.
    /// </summary>
    public static Vector3 offset;
    /// <summary>
    /// 0 selects DrawRect (points plus offset) and 1 selects DrawXYZ (raw points); any other value
    /// draws nothing.
    /// </summary>
    public int type;

    [HideInInspector]
    public Color c1 = Color.red;

    [HideInInspector]
    public Color c2 = Color.red;

    [HideInInspector]
    public int lengthOfLineRenderer = 5;

    [HideInInspector]
    public List<Vector3> rects = new List<Vector3>();

    private void Start() {
    }

    private void Update() {
        // The renderer does not exist until the Init or Init1 coroutine has waited a frame, so
        // Update draws nothing on the frames before that.
        if (gameObject.GetComponent<LineRenderer>() != null) {
            if (type == 0) {
                DrawRect();
            }
            else if (type == 1) {
                DrawXYZ();
            }
        }
        // In top view the outline is removed entirely; drawing it again needs a new component and
        // new points.
        if (Main.CurState == ViewState.VTopView && gameObject.GetComponent<LineRenderer>() != null) {
            UnityEngine.Object.Destroy(gameObject.GetComponent<LineRenderer>());
            UnityEngine.Object.Destroy(this);
        }
    }

    /// <summary>
    /// Covers the case where this component is destroyed some other way, so the line does not stay
    /// on the object without its driver.
    /// </summary>
    public void OnDestroy() {
        if (gameObject.GetComponent<LineRenderer>() != null) {
            UnityEngine.Object.Destroy(gameObject.GetComponent<LineRenderer>());
        }
    }

    /// <summary>
    /// Replaces the current points, unlike RectPoints, which appends to whatever rects already
    /// holds.
    /// </summary>
    public void SetRect(Vector3[] _rect) {
        rects.Clear();
        for (int i = 0; i < _rect.Length; i++) {
            rects.Add(_rect[i]);
        }
    }

    private IEnumerator Init() {
        yield return null;
        if (gameObject.GetComponent<LineRenderer>() == null) {
            LineRenderer lineRenderer = gameObject.AddComponent<LineRenderer>();
            lineRenderer.material = (Material)Resources.Load("Materials/linerenderer");
            lineRenderer.startColor = c1;
            lineRenderer.endColor = c2;
            lineRenderer.startWidth = 0.5f;
            lineRenderer.endWidth = 0.5f;
            // Sizes the new renderer to the point count from RectPoints, so DrawRect writes
            // every point of rects.
            lineRenderer.positionCount = lengthOfLineRenderer;
        }
    }

    private IEnumerator Init1() {
        yield return null;
        if (gameObject.GetComponent<LineRenderer>() == null) {
            LineRenderer lineRenderer = gameObject.AddComponent<LineRenderer>();
            lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
            lineRenderer.material.color = Color.gray;
            // No positionCount is set here, because DrawXYZ sets it from lengthOfLineRenderer on
            // every frame.
            lineRenderer.startWidth = 0.003f;
            lineRenderer.endWidth = 0.003f;
        }
    }

    private void DrawRect() {
        LineRenderer lineRenderer = base.GetComponent<LineRenderer>();
        // Reads rects[0] through rects[lengthOfLineRenderer - 1], so lengthOfLineRenderer must not
        // exceed rects.Count.
        for (int i = 0; i < lengthOfLineRenderer; i++) {
            Vector3 v = rects[i] + offset;
            lineRenderer.SetPosition(i, v);
        } 
    }

    private void DrawSin() {
        LineRenderer lineRenderer = base.GetComponent<LineRenderer>();
        float time = Time.time;
        for (int i = 0; i < lengthOfLineRenderer; i++) {
            Vector3 position = new Vector3((float)i * 0.5f, Mathf.Sin((float)i + time), 0.0f);
            lineRenderer.SetPosition(i, position);
        } 
    }

    private void DrawXYZ() {
        LineRenderer lineRenderer = base.GetComponent<LineRenderer>();
        lineRenderer.positionCount = lengthOfLineRenderer;
        for (int i = 0; i < lengthOfLineRenderer; ++i) {
            lineRenderer.SetPosition(i, rects[i]);
        } 
    }

    internal void RectPoints1(Vector3[] v3s) {
        SetRect(v3s);
        lengthOfLineRenderer = rects.Count;
        StartCoroutine(Init1());
    }

    /// <summary>
    /// Appends without clearing rects, so a second call keeps the earlier points and
    /// lengthOfLineRenderer grows to cover both sets.
    /// </summary>
    internal void RectPoints(Vector3[] v3s) {
        for (int i = 0; i < v3s.Length; i++) {
            rects.Add(v3s[i]);
            Vector3 v3 = new Vector3(); 
            if (i == v3s.Length - 1) {
                v3 = v3s[0];
            }
            else {
                v3 = v3s[i + 1];
            }
            // Each edge contributes its start vertex plus 199 points at t = 0.005 to 0.995 toward
            // the next vertex, wrapping from the last vertex to v3s[0]. For example, 4 corners
            // give 4 × 200 points, plus the closing point, for 801 in all.
            for (int j = 0; j < 199; j++) {
                rects.Add(Vector3.Lerp(v3s[i], v3, (j + 1) * 0.005f));
            }
        }
        // Closes the loop by repeating the first vertex, because the interpolation stops at t =
        // 0.995 short of each next corner.
        rects.Add(v3s[0]);
        lengthOfLineRenderer = rects.Count;
        StartCoroutine(Init());
    }
}
