/*
 * Holds the VR view's place while it is switched off. OnDisable records the headset camera's x/z
 * and yaw, then resets the rig to local zero. OnEnable waits one frame and shifts this object so
 * the camera lands over the recorded target. CorrectPosition and the Parameter setter only replace
 * that target.
 */
using System.Collections;
using UnityEngine;

public class VRViewBehaviour : CameraBehaviour
{
    public Camera myCamera;

    private Vector3 target;
    private Vector3 angle;

    void OnEnable()
    {
        StartCoroutine(YieldCorrect());
    }

    IEnumerator YieldCorrect()
    {
        yield return null;
        // The rig was zeroed in OnDisable, so target minus the camera's position is the offset
        // that brings the camera over target; y is kept.
        Vector3 t = target - myCamera.transform.position;
        transform.position = new Vector3(t.x, transform.position.y, t.z);
    }
    void OnDisable()
    {
        target = new Vector3(myCamera.transform.position.x, 0,
            myCamera.transform.position.z);
        // Angle.x holds the camera's yaw; the setter ignores Angle.
        angle = new Vector3(myCamera.transform.eulerAngles.y, 0, 0);
        transform.Find("[CameraRig]").localPosition = Vector3.zero;
        transform.localPosition = Vector3.zero;
    }

    //绕着子物体旋转之后，会丢失位置，只好记录
    public override void CorrectPosition(Vector3 location, Vector3 size)
    {
        target = location;
    }

    public override CameraParameter Parameter
    {
        get
        {
            return new CameraParameter()
            {
                Position = target,
                Angle = angle,
            };
        }
        set
        {
            target = value.Position;
        }
    }
}
