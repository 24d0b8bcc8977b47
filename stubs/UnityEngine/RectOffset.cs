// Stand-in for UnityEngine.RectOffset (Unity engine): a layout group's paddings (the left and right ones src sets).
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Left, m_Right;

        public int left { get => m_Left; set => m_Left = value; }
        public int right { get => m_Right; set => m_Right = value; }
    }
}
