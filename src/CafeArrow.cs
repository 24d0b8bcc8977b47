/*
 * Guides an arrow object through a graph of rooms to a chosen point and then bobs it there.
 * SwitchPoint records the target and runs a depth-first search from CurrentRoom. The search fills
 * _road with door transforms and the target. The Go coroutine then turns and drives the rigidbody
 * along those points, updating CurrentRoom, and hands over to MoveUpAndDown, which loops until the
 * next SwitchPoint stops it. On and Off only change the material's alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CafeArrow : MonoBehaviour
{
    public Room CurrentRoom;
    [SerializeField] private float _moveSpeed;
    [SerializeField] private float _rotationSpeed;

    private Rigidbody _rigidbody;
    private Renderer _renderer;
    private ArrowPoint _targetPoint;
    private List<RoadPoint> _road;
    private HashSet<Room> _visitedRooms;

    private Vector3 _defaultScale;
    private Vector3 _scaleOnMark;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _renderer = GetComponent<Renderer>();
        _road = new List<RoadPoint>();
        _visitedRooms = new HashSet<Room>();
        _defaultScale = transform.localScale;
        // Only the z component of this enlarged scale is used, as the resting length in the
        // bobbing animation.
        _scaleOnMark = _defaultScale * 1.5f;
    }

    public void SwitchPoint(ArrowPoint point)
    {
        _targetPoint = point;
        FindRoad(point);
    }
    private void FindRoad(ArrowPoint point)
    {
        _road.Clear();
        _visitedRooms.Clear();
        // The search adds points while unwinding, so _road is built target first, and reversing
        // puts it in travel order. If no route exists, _road stays empty and the arrow goes
        // straight to bobbing.
        FindDoor(CurrentRoom, point.Room);
        _road.Reverse();

        // Stops any earlier movement or bobbing and undoes the stretch the bobbing left on the
        // scale before the new run.
        StopAllCoroutines();
        transform.localScale = _defaultScale;

        StartCoroutine(Go());
    }
    private bool FindDoor(Room currentRoom, Room targetRoom)
    {
        // Marking rooms before exploring them stops cycles in the room graph from recursing
        // forever.
        if (_visitedRooms.Contains(currentRoom)) return false;
        _visitedRooms.Add(currentRoom);

        if (currentRoom == targetRoom)
        {
            RoadPoint pointOfTheTarget = new()
            {
                point = _targetPoint.Point,
                room = currentRoom
            };
            _road.Add(pointOfTheTarget);
            return true;
        }

        foreach (var next in currentRoom.NextRooms)
        {
            if (next.Room == null) continue; // Защита от null

            // Each door is recorded with the room it leads into, so passing it later sets
            // CurrentRoom to that room.
            if (FindDoor(next.Room, targetRoom))
            {
                RoadPoint doorPoint = new()
                {
                    point = next.Door,
                    room = next.Room
                };
                _road.Add(doorPoint);
                return true;
            }
        }
        return false;
    }
    private IEnumerator Go()
    {
        if (_road.Count != 0)
        {
            Vector3 direction = _road[0].point.position - transform.position;
            Quaternion targetRotationWithoutLerp = Quaternion.LookRotation(direction, Vector3.up);

            while (Quaternion.Angle(transform.rotation, targetRotationWithoutLerp) > 2f)
            {
                _rigidbody.rotation = Quaternion.Slerp(transform.rotation, targetRotationWithoutLerp, _rotationSpeed * Time.deltaTime);
                yield return null;
            }
        }

        for (int i = 0; i < _road.Count; i++)
        {
            RoadPoint point = _road[i];
            // Drives straight toward the point until 3 units away, then the turn toward the
            // following leg begins.
            while(Vector3.Distance(transform.position, point.point.position) > 3)
            {
                _rigidbody.position = Vector3.MoveTowards(transform.position, point.point.position, _moveSpeed * Time.deltaTime);
                yield return null;
            }

            // The last point has no next leg, so the arrow settles into that point's own rotation.
            Quaternion targetRotation = point.point.rotation;
            if(i + 1 < _road.Count)
            {
                Vector3 direction = _road[i + 1].point.position - point.point.position;
                targetRotation = Quaternion.LookRotation(direction, Vector3.up);
            }

            var startDistance = Vector3.Distance(transform.position, point.point.position);
            var startRotation = transform.rotation;
            while (Vector3.Distance(transform.position, point.point.position) > 0.1f)
            {
                _rigidbody.position = Vector3.MoveTowards(transform.position, point.point.position, _moveSpeed * Time.deltaTime);

                // Turning is tied to distance covered, not time: starting 3 units out, at 1.55
                // units InverseLerp(3, 0.1, 1.55) gives 0.5, so the rotation is halfway there.
                var turnProgress = Mathf.InverseLerp(startDistance, 0.1f, Vector3.Distance(transform.position, point.point.position));
                _rigidbody.rotation = Quaternion.Lerp(startRotation, targetRotation, turnProgress);
                yield return null;
            }

            CurrentRoom = point.room;
        }

        StartCoroutine(MoveUpAndDown());
    }
    private IEnumerator MoveUpAndDown()
    {
        var downPosition = _targetPoint.Point.position;
        // The upper end is 0.5 units behind the target along the arrow's current facing.
        var upPosition = _targetPoint.Point.position - transform.forward * 0.5f;

        var targetPoint = upPosition;
        float speed = 3f;
        float scaleModifier = 30f;
        while (true)
        {
            float distance = Vector3.Distance(transform.position, targetPoint);
            // Rising slows near the top because Lerp clamps distance to 0..1: at 0.25 units the
            // speed is 0.3 + 0.25 × 2.7 ≈ 0.98, while descending always runs at 3.
            float adjustedSpeed = targetPoint == upPosition ? Mathf.Lerp(0.3f, speed, distance) : speed;
            _rigidbody.position = Vector3.MoveTowards(transform.position, targetPoint, adjustedSpeed * Time.deltaTime);

            var targetScale = targetPoint == upPosition ? _scaleOnMark.z : _scaleOnMark.z - scaleModifier;
            var newScale = Mathf.Lerp(transform.localScale.z, targetScale, 5f * Time.deltaTime);
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, newScale);

            if (distance < 0.01f) targetPoint = targetPoint == upPosition ? downPosition : upPosition;
            yield return null;
        }
    }


    public void On()
    {
        Color color = _renderer.material.color;
        color.a = 1f;
        _renderer.material.color = color;
    }
    public void Off()
    {
        Color color = _renderer.material.color;
        color.a = 0f;
        _renderer.material.color = color;
    }
}
