// Stands in for the VRTK plug-in's teleport and player-object components (namespace VRTK); no VR hardware here.
using UnityEngine;

namespace VRTK
{
    public class VRTK_BasicTeleport : MonoBehaviour
    {
        public virtual bool ValidLocation(Transform target, Vector3 destinationPosition)
        {
            return target != null;
        }
    }

    public class VRTK_PlayerObject : MonoBehaviour
    {
        public enum ObjectTypes { Headset }

        public ObjectTypes objectType;

        public static void SetPlayerObject(GameObject obj, ObjectTypes objType)
        {
            VRTK_PlayerObject playerObject = obj.GetComponent<VRTK_PlayerObject>();
            if (playerObject == null) playerObject = obj.AddComponent<VRTK_PlayerObject>();
            playerObject.objectType = objType;
        }
    }
}
