// Stand-in for Unity.VisualScripting (Visual Scripting package): the AddComponent<T> extension on any
// component or game object, and MouseButton. Nothing else is declared here, since src also imports UnityEngine.
using UnityEngine;

namespace Unity.VisualScripting
{
    public enum MouseButton { Left = 0, Right = 1, Middle = 2 }

    public static class ComponentHolderProtocol
    {
        public static T AddComponent<T>(this UnityEngine.Object uo) where T : Component
        {
            if (uo is GameObject go) return go.AddComponent<T>();
            if (uo is Component c) return c.gameObject.AddComponent<T>();
            throw new System.NotSupportedException(uo.GetType() + " holds no components.");
        }
    }
}
