// Stand-in for UnityEngine.LayerMask (Unity engine): a 32-bit layer mask and the layer name table.
// The project's own layer names are not known here, so a new name takes the next free user layer (8-31)
// on first use; the table of user layers is cleared on Host.Reset.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] _builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        private static readonly string[] _names = new string[32];

        private int _mask;

        static LayerMask() => ResetNames();

        internal static void ResetNames()
        {
            Array.Clear(_names);
            Array.Copy(_builtIn, _names, _builtIn.Length);
        }

        public static implicit operator int(LayerMask mask) => mask._mask;
        public static implicit operator LayerMask(int value) => new LayerMask { _mask = value };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int index = Array.IndexOf(_names, layerName);
            if (index >= 0) return index;
            index = Array.FindIndex(_names, 8, n => n == null);
            if (index >= 0) _names[index] = layerName;
            return index;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? _names[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
