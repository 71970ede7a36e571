/*
 * Creates the persistent, hierarchy-hidden "Undestroy" object with Begin once and passes it the
 * test flag.
 */
using UnityEngine;

public class start : MonoBehaviour
{
    public bool test = false;
    GameObject Undestroy;
    void Awake()
    {

        // The name lookup stops reloaded scenes from creating a second copy.
        if (GameObject.Find("Undestroy") == null)
        {
            Undestroy = new GameObject("Undestroy");
            Undestroy.AddComponent<Begin>();
            GameObject.DontDestroyOnLoad(Undestroy);
            Undestroy.hideFlags = HideFlags.HideInHierarchy;
            Begin.test = test;

        }
        GameObject.CreatePrimitive(PrimitiveType.Cube).transform.position = Vector3.zero;
    }
}
