// Stands in for UnityEngine.LayerMask with Unity's builtin layers and the project's layer names.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Layer names come from a fixed table here, not from project settings as in Unity.
    /// </summary>
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            names[8] = "Goods"; names[10] = "DM"; names[11] = "MD"; names[12] = "QM"; names[13] = "CK"; names[14] = "DD";
            names[16] = "TJ"; names[17] = "DJ"; names[18] = "CL"; names[21] = "YT"; names[22] = "CT"; names[23] = "PH";
        }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
    }
}
