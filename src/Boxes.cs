/*
 * Defines scene components for boxes and shelves. BoxParameters and Shelf store a length measured
 * as the world distance between two endpoint transforms, and BoxParameters shows or hides a box
 * together with its two linked objects. Shelf keeps a list of BoxOnShelf entries, each pairing a
 * box with a float.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boxes : MonoBehaviour
{
}

public class BoxParameters : MonoBehaviour
{
    public float Length;
    public Transform LeftPoint;
    public Transform RightPoint;
    public GameObject _countText;
    public GameObject _inputSprite;

    public void CalculateLength()
    {
        Length = Vector3.Distance(LeftPoint.position, RightPoint.position);
    }

    /// <summary>
    /// Returns the stored field without recomputing, so the value is stale until CalculateLength
    /// runs again after the endpoints move.
    /// </summary>
    public float GetLength() => Length;

    public void OffBox()
    {
        _countText.SetActive(false);
        _inputSprite.SetActive(false);
        gameObject.SetActive(false);
    }
    public void OnBox()
    {
        _countText.SetActive(true);
        _inputSprite.SetActive(true);
        gameObject.SetActive(true);
    }
}

public class CreatedBoxParameters : MonoBehaviour
{
    public int y;
    public int x;
    public int z;
}

public class CursrorBoxesPoint : MonoBehaviour
{
    public int y;
    public int x;
}

public class BoxOnShelf
{
    public BoxParameters box;
    public float interval;
}

public class Shelf : MonoBehaviour
{
    public float Length;
    public Transform LeftPoint;
    public Transform RightPoint;

    [HideInInspector]
    public List<BoxOnShelf> BoxesOnShelf = new List<BoxOnShelf>();

    public void CalculateLength()
    {
        Length = Vector3.Distance(LeftPoint.position, RightPoint.position);
    }
}

