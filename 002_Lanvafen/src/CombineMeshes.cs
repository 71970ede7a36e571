/*
 * Merges a GameObject's child meshes into one mesh on the object and gives it a MeshCollider. When
 * the object has no MeshFilter, a BoxCollider is fitted around its renderers instead. GetBounds
 * measures those renderers without changing anything. Merging runs only for objects with children
 * and no Animation clips, destroys the merged children, and expects each MeshRenderer to pair with
 * a MeshFilter in the same order.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineMeshes {
    public CombineMeshes() {

    }

    public static void Combine(GameObject obj) {
        var animation = obj.GetComponent<Animation>();
        // Animated objects and objects without children skip merging and only get a collider
        // below.
        if (obj.transform.childCount > 0 && (!animation || animation.GetClipCount() <= 0)) {
            MeshRenderer[] meshRenderers = obj.GetComponentsInChildren<MeshRenderer>();
            // Submesh i of the merged mesh gets materials[i], and only the first material of each
            // renderer is kept.
            Material[] materials = new Material[meshRenderers.Length];
            for (int i = 0; i < meshRenderers.Length; ++i) {
                materials[i] = meshRenderers[i].sharedMaterial;
            }
            MeshFilter[] meshFilters = obj.GetComponentsInChildren<MeshFilter>();
            CombineInstance[] combineInstance = new CombineInstance[meshFilters.Length];
            List<GameObject> destroyObjs = new List<GameObject>();
            for (int i = 0; i < meshFilters.Length; ++i) {
                combineInstance[i].mesh = meshFilters[i].sharedMesh;
                // Expresses the child's world matrix in obj's local space, so the merged mesh
                // keeps its place under obj.
                combineInstance[i].transform = obj.transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
                // obj's own MeshFilter, if it has one, is merged but not destroyed.
                if (obj != meshFilters[i].gameObject) {
                    destroyObjs.Add(meshFilters[i].gameObject);
                }
            }

            foreach (GameObject objDestroy in destroyObjs) {
                Object.DestroyImmediate(objDestroy, true);
            }

            if (!obj.transform.GetComponent<MeshFilter>()) {
                obj.AddComponent<MeshFilter>();
            }
            obj.GetComponent<MeshFilter>().mesh = new Mesh();
            // false keeps one submesh per source mesh, so each submesh keeps its own material.
            obj.GetComponent<MeshFilter>().mesh.CombineMeshes(combineInstance, false);
            if (!obj.GetComponent<MeshRenderer>()) {
                obj.AddComponent<MeshRenderer>();
            }
            obj.GetComponent<MeshRenderer>().sharedMaterials = materials;
        }

        if (obj.GetComponent<MeshFilter>()) {
            if (!obj.GetComponent<MeshCollider>()) {
                obj.AddComponent<MeshCollider>();
            }
        } else {
            CreateBoxCollider(obj);
        }
    }

    /// <summary>
    /// Temporarily moves obj to the origin with no rotation and unit scale, so the renderers' world
    /// bounds read as obj-local values. It then sizes a BoxCollider from them and restores the
    /// transform. Nothing is added when there are no renderers.
    /// </summary>
    static void CreateBoxCollider(GameObject obj) {
        Transform parent = obj.transform;
        Renderer[] rens = parent.GetComponentsInChildren<Renderer>();
        if (rens.Length > 0) {
            Vector3 oldPosition = parent.position;
            Quaternion oldRotation = parent.rotation;
            Vector3 oldScale = parent.localScale;
            parent.position = Vector3.zero;
            parent.rotation = Quaternion.Euler(Vector3.zero);
            parent.localScale = Vector3.one;
            Vector3 center = Vector3.zero;
            foreach (Renderer child in rens) {
                center += child.bounds.center;
            }
            center /= rens.Length;
            // Starting from a zero-size box at the average center, rather than default bounds at
            // the origin, keeps the origin out of the union.
            Bounds b = new Bounds(center, Vector3.zero);
            foreach (Renderer child in rens) {
                b.Encapsulate(child.bounds);
            }
            BoxCollider obb = parent.gameObject.AddComponent<BoxCollider>();
            obb.center = b.center - parent.position;
            obb.size = b.size;
            parent.position = oldPosition;
            parent.rotation = oldRotation;
            parent.localScale = oldScale;
        }
    }

    public static Bounds GetBounds(GameObject obj) {
        Transform parent = obj.transform;
        Renderer[] rens = parent.GetComponentsInChildren<Renderer>();
        if (rens.Length > 0) {
            Vector3 center = Vector3.zero;
            foreach (Renderer child in rens) {
                center += child.bounds.center;
            }
            center /= rens.Length;
            Bounds b = new Bounds(center, Vector3.zero);
            foreach (Renderer child in rens) {
                b.Encapsulate(child.bounds);
            }
            return b;
        } else {
            // With no renderers, this returns zero-size bounds at the origin.
            return new Bounds();
        }
    }
}
