/*
 * Each room lists its neighbouring rooms, each paired with the door transform that leads to it.
 */
using UnityEngine;


[System.Serializable]
public class NextRoom
{
    public Transform Door;
    public Room Room;
}
public class Room : MonoBehaviour
{
    public NextRoom[] NextRooms;
}
