/*
 * Serializable record of a mark's Vector2 position value and its transform data.
 */
using UnityEngine;

[System.Serializable]
public class MarkData
{
    public Vector2 InversLerpPosition;
    public TransformData transformData;
}
