// Stand-in for UnityEngine.GeometryUtility (Unity engine): a perspective camera's six frustum planes
// (normals inward: left, right, down, up, near, far) and the plane-vs-box test.
namespace UnityEngine
{
    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 pos = t.position, f = t.rotation * Vector3.forward, r = t.rotation * Vector3.right, u = t.rotation * Vector3.up;
            float halfV = System.MathF.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), halfH = halfV * camera.aspect;
            return new[]
            {
                new Plane(r + f * halfH, pos),
                new Plane(-r + f * halfH, pos),
                new Plane(u + f * halfV, pos),
                new Plane(-u + f * halfV, pos),
                new Plane(f, pos + f * camera.nearClipPlane),
                new Plane(-f, pos + f * camera.farClipPlane),
            };
        }

        // Outside only when the box's corner farthest along some plane's normal is behind that plane.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal;
                var corner = new Vector3(c.x + (n.x >= 0 ? e.x : -e.x), c.y + (n.y >= 0 ? e.y : -e.y), c.z + (n.z >= 0 ? e.z : -e.z));
                if (p.GetDistanceToPoint(corner) < 0f) return false;
            }
            return true;
        }
    }
}
