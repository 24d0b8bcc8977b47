/*
 * One stop on a route: the transform to reach and its room.
 */
using UnityEngine;

[System.Serializable]
public class RoadPoint
{
    public Transform point;
    public Room room;
}
