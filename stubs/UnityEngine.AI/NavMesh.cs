// Stand-in for UnityEngine.AI.NavMesh, NavMeshHit and NavMeshPath (Unity AI module): plain navigation,
// everything is walkable, so a sampled point is the top of the non-trigger collider under or over the point
// nearest to it within the distance (none: false), and a path is the straight segment.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            bool found = false;
            var seen = new HashSet<Collider>();
            // Down from maxDistance above the point to maxDistance below it, one collider's top after another.
            while (Physics.Cast(sourcePosition + Vector3.up * maxDistance, Vector3.down, 0f, 2f * maxDistance, ~0, false,
                seen.Contains, out RaycastHit top))
            {
                seen.Add(top.Collider);
                // A box's top exactly, so that a ray down from the sampled point finds it.
                float y = top.Collider.GetShape(out PhysicsShape shape) && !shape.IsSphere ? shape.Max.y : top.point.y;
                if (found && Mathf.Abs(y - sourcePosition.y) >= Mathf.Abs(hit.position.y - sourcePosition.y)) continue;
                hit = new NavMeshHit { position = new Vector3(sourcePosition.x, y, sourcePosition.z) };
                found = true;
            }
            return found;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }
}
