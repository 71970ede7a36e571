/*
 * Accepts a teleport destination only if the VRTK base check passes and its y is below 0.1.
 */
using UnityEngine;
using VRTK;

public class VRTeleport : VRTK_BasicTeleport
{
    public override bool ValidLocation(Transform target, Vector3 destinationPosition)
    {
        return base.ValidLocation(target, destinationPosition) && destinationPosition.y < 0.1F;
    }
}
