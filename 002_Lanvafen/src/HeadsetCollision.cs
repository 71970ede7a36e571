using UnityEngine;
using VRTK;

public class HeadsetCollision : MonoBehaviour
{
    /// <summary>Define the object that is going to have it's position updated when the GameObject with this component collides with something.</summary>
    public GameObject rootObj;

    /// <summary>
    /// The headset needs a trigger collider plus a kinematic rigidbody to receive trigger events
    /// without physics pushing it.
    /// </summary>
    protected void Start()
    {
        VRTK_PlayerObject.SetPlayerObject(gameObject, VRTK_PlayerObject.ObjectTypes.Headset);

        //Create a new collider for the headset
        BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
        boxCollider.isTrigger = true;
        boxCollider.size = new Vector3(0.2f, 0.2f, 0.2f);

        //Create a new rigidbody for the headset
        Rigidbody attachRigidBody = gameObject.AddComponent<Rigidbody>();
        attachRigidBody.isKinematic = true;
        attachRigidBody.useGravity = false;
    }

    private void OnTriggerStay(Collider collider)
    {
        if (ValidTarget(collider.transform))
        {
            // Each physics step while overlapping moves the rig 0.2 units back along the
            // horizontal view direction; y is zeroed so the rig never changes height.
            Vector3 offsetForward = Camera.main.transform.forward.normalized * 0.2f;
            offsetForward.y = 0;
            rootObj.transform.position -= offsetForward;
        }
    }

    private bool ValidTarget(Transform target)
    {
        // Only objects named "bk" push the rig back, and player-owned objects are ignored.
        return target && !target.GetComponent<VRTK_PlayerObject>() && target.name == "bk";
    }
}
