/*
 * Is the base for the views that MutliCameraControl drives. Each virtual member does nothing
 * unless a subclass overrides it.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour {

    public virtual void Move(Vector2 offset) { }

    public virtual void CorrectPosition(Vector3 location, Vector3 size) { }

    public virtual CameraParameter Parameter { get; set; }
}

public struct CameraParameter {
    public Vector3 Position { get; set; }
    public Vector3 Angle { get; set; }
}
