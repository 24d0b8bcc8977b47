/*
 * Spawns an object at the first window offset with a clear line to a landing point and flies it
 * there on a ballistic arc. Each offset is checked with raycasts. On arrival the object snaps to
 * the landing point, its Bread component's StartAction runs, and then the optional callback runs.
 * If no window passes, nothing is spawned.
 */
using System.Collections;
using UnityEngine;

public class HouseWindows : MonoBehaviour
{
    public Vector3[] WindowsPositions;

    public void DepartureObject(GameObject prefab, Vector3 landingPosition, System.Action endAction = null)
    {
        foreach (Vector3 pos in WindowsPositions)
        {
            Vector3 worldPos = transform.position + pos;

            RaycastHit hitInfo;
            // The cast stops 0.5 short of the landing point, so a surface right at the target does
            // not count as a blocker.
            if (!Physics.Raycast(worldPos, landingPosition - worldPos, out hitInfo, Vector3.Distance(worldPos, landingPosition) - 0.5f))
            {
                if (Physics.Raycast(landingPosition, worldPos - landingPosition, out hitInfo))
                {
                    // Если точки равны, значит дальше нет препятствий
                    if (Mathf.Abs(hitInfo.distance - Vector3.Distance(worldPos, landingPosition)) > 1.5f
                        || Vector3.Angle(hitInfo.normal, landingPosition - worldPos) > 60)
                    {
                        continue;
                    }
                }

                BallisticsFall(Instantiate(prefab, worldPos, Quaternion.identity), landingPosition, endAction);
                return;
            }
        }
    }

    private void BallisticsFall(GameObject obj, Vector3 landingPosition, System.Action endAction)
    {
        StartCoroutine(ParabolaMove(obj, obj.transform.position, landingPosition, 1.2f, 20, endAction));
    }

    private IEnumerator ParabolaMove(GameObject obj, Vector3 start, Vector3 end, float duration, float gravity, System.Action endAction)
    {
        float time = 0;

        Vector3 velocity = end - start;
        velocity.y = 0;
        velocity = velocity / duration;
        // The initial vertical speed is chosen so the arc reaches end.y after duration; with start
        // and end level, duration 1.2 and gravity 20, vy = 0.5*20*1.44/1.2 = 12.
        float vy = (end.y - start.y + 0.5f * gravity * duration * duration) / duration;
        velocity.y = vy;

        while (time < duration)
        {
            obj.transform.position = start + velocity * time + Vector3.down * gravity * time * time * 0.5f;
            time += Time.deltaTime;
            yield return null;
        }

        obj.transform.position = end;
        obj.GetComponent<Bread>().StartAction();
        endAction?.Invoke();
    }
}
