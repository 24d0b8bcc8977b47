// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform with anchors, pivot and size inside its
// parent's rect. The anchored position is the local position measured from the anchor reference point.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        // Changing the anchors keeps the anchored position, moving the rect with them.
        public Vector2 anchorMin { get => _anchorMin; set { Vector2 p = anchoredPosition; _anchorMin = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get => _anchorMax; set { Vector2 p = anchoredPosition; _anchorMax = value; anchoredPosition = p; } }
        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference();
            set
            {
                Vector2 p = value + AnchorReference();
                localPosition = new Vector3(p.x, p.y, localPosition.z);
            }
        }

        // Size is sizeDelta plus the part of the parent's rect between the anchors; the pivot sits at the origin.
        public Rect rect
        {
            get
            {
                Vector2 size = _sizeDelta;
                if (parent is RectTransform p) size += Vector2.Scale(p.rect.size, _anchorMax - _anchorMin);
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        // Instantiate copies the rect along with the local position.
        internal override void CopyLocal(Transform other)
        {
            base.CopyLocal(other);
            if (!(other is RectTransform r)) return;
            _anchorMin = r._anchorMin;
            _anchorMax = r._anchorMax;
            _pivot = r._pivot;
            _sizeDelta = r._sizeDelta;
        }

        // The anchor reference point in the parent's local space.
        private Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            Rect r = p.rect;
            Vector2 n = _anchorMin + Vector2.Scale(_anchorMax - _anchorMin, _pivot);
            return r.position + Vector2.Scale(r.size, n);
        }
    }
}
