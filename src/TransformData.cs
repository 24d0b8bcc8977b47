using System;
using UnityEngine;

/// <summary>
/// A transform's world position, rotation and scale, kept in save files.
/// </summary>
[Serializable]
public class TransformData
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;

    public TransformData(Transform transform)
    {
        position = transform.position;
        rotation = transform.rotation;
        scale = transform.lossyScale;
    }

    public void ApplyTo(Transform transform)
    {
        // World scale is divided by the parent's, axis by axis, to get the local scale.
        Vector3 parentScale = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
        transform.localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
        transform.rotation = rotation;
        transform.position = position;
    }
}
