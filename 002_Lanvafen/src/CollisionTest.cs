/*
 * Logs when this object's collider starts, keeps and stops touching other colliders, and skips
 * contacts with its own parent. A private helper pulls the object back inside a rectangular area
 * on the x and z axes. Unity's physics calls the collision callbacks; nothing in the class calls
 * the helper.
 */
using UnityEngine;

public class CollisionTest : MonoBehaviour
{

    Vector3 boundsize;
    Vector3 boundpos;
    Vector3 boxsize;
    WELDAREX.Extand.GameobjectTransBehavious objtrans;
    Renderer renderer1;
    private WELDAREX.Extand.GameobjectKeepInsideBehavious objinside;
    private EncircleFrame encircle;
    private Vector3 oldpos;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// Contacts with the parent transform return before logging, so only other objects produce the
    /// enter message.
    /// </summary>
    public void OnCollisionEnter(Collision collision)
    {
        if (collision.transform == gameObject.transform.parent)
            return;
        Debug.Log("enter");

        GameObject obja = gameObject.transform.parent.gameObject;
        GameObject objb = collision.transform.gameObject;
    }

    public void OnCollisionExit(Collision collision)
    {
        Debug.Log("exit");
    }

    public void OnCollisionStay(Collision collision)
    {
        if (collision.transform.gameObject.layer == (int)Layers.Floor)
        {
        }

        if (collision.transform == gameObject.transform.parent)
            return;
        Debug.Log("stay");

        Vector3 dest = GameobjectManager.curpickedobj.transform.position;
        dest.y = collision.contacts[0].point.y;
    }

    /// <summary>
    /// Clamps the object's position on x and z so that a box of size boxsize stays inside the area
    /// centred at boundpos with size boundsize. The y axis is left as it is, and the method returns
    /// false in every case.
    /// </summary>
    private bool IsInside(Vector3 boundpos, Vector3 boundsize)
    {
        Vector3 vector = transform.position - boundpos;
        Vector3 vector1 = WELDAREX.Extand.ExVector.Abs(vector) + boxsize * 0.5f;
        Vector3 vector2 = (boundsize - boxsize) * 0.5f;
        // Example: boundpos x is 0, boundsize.x is 10, boxsize.x is 2 and position x is 5. Then
        // vector1.x is 5 + 1 = 6, which is greater than 5, so x becomes vector2.x = 4 and the
        // box's edge sits on the area's edge.
        if (vector1.x > boundsize.x * 0.5f)
        {
            if (vector.x > 0)
                vector.x = vector2.x;
            else
                vector.x = -vector2.x;
        }
        if (vector1.z > boundsize.z * 0.5f)
        {
            if (vector.z > 0)
                vector.z = vector2.z;
            else
                vector.z = -vector2.z;
        }
        transform.position = vector + boundpos;
        return false;
    }
}
