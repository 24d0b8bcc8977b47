// Stand-in for LineworkLite.FreeOutline (Linework Lite, URP outline package): the settings asset keeps
// its outlines' width and color; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LineworkLite.FreeOutline
{
    public class FreeOutlineSettings : ScriptableObject
    {
        public List<Outline> Outlines = new List<Outline>();
    }

    [Serializable]
    public class Outline
    {
        public float width;
        public Color color;
    }
}
