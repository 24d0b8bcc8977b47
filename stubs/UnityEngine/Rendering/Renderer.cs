// Stand-in for UnityEngine.Renderer and MeshRenderer (Unity engine): keeps its materials; reading
// material(s) gives the renderer its own copies first, as Unity does. Its mesh is taken as Unity's
// unit cube, so bounds is the world box around that cube under the transform; it is visible when
// enabled, active and inside an active camera's frustum.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        public bool enabled { get; set; } = true;

        private Material Own(int i)
        {
            Material m = _materials[i];
            if (m != null && m.Owner != this)
            {
                m = new Material(m) { Owner = this };
                m.name += " (Instance)";
                _materials = (Material[])_materials.Clone(); // the array may be shared with a clone's
                _materials[i] = m;
            }
            return m;
        }

        public Material material
        {
            get
            {
                if (_materials.Length == 0) _materials = new[] { new Material((Shader)null) { Owner = this } };
                return Own(0);
            }
            set
            {
                Material[] m = _materials.Length == 0 ? new Material[1] : (Material[])_materials.Clone();
                m[0] = value;
                _materials = m;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _materials.Length; i++) Own(i);
                return (Material[])_materials.Clone();
            }
            set => _materials = (Material[])value.Clone();
        }

        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                foreach (Camera c in FindObjectsByType<Camera>(FindObjectsSortMode.None))
                {
                    if (c.isActiveAndEnabled && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(c), bounds))
                        return true;
                }
                return false;
            }
        }

        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 min = t.TransformPoint(new Vector3(-0.5f, -0.5f, -0.5f)), max = min;
                for (int i = 1; i < 8; i++)
                {
                    Vector3 p = t.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshRenderer : Renderer { }
}
