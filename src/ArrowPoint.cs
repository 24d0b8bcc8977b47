/*
 * Pairs a destination transform with the room that contains it.
 */
using UnityEngine;

public class ArrowPoint : MonoBehaviour
{
    public Transform Point;
    public Room Room;
}
