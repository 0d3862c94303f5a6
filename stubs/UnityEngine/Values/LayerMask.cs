// Stand-in for UnityEngine.LayerMask (Unity engine value type), written for this project's scripts.
using System;

namespace UnityEngine
{
    /// <summary>Bit mask of layers (bit n = layer n), plus lookups over this project's fixed table
    /// of layer names.</summary>
    [Serializable]
    public struct LayerMask
    {
        // This project's layers (from its tag manager); empty entries are unnamed layers.
        private static readonly string[] LayerNames = BuildLayerNames();

        private int _mask;

        /// <summary>The raw bit mask.</summary>
        public int value
        {
            get => _mask;
            set => _mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask._mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = default;
            mask._mask = intVal;
            return mask;
        }

        /// <summary>Layer index of a layer name (exact, case-sensitive match), or -1 if unknown.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < LayerNames.Length; i++)
            {
                if (LayerNames[i] == layerName) return i;
            }
            return -1;
        }

        private static string[] BuildLayerNames()
        {
            var names = new string[32];
            for (int i = 0; i < names.Length; i++) names[i] = string.Empty;
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Ground";
            names[9] = "Items";
            names[10] = "Line Run";
            names[11] = "OnlyGround";
            names[12] = "Penguin";
            names[13] = "player";
            return names;
        }
    }
}
