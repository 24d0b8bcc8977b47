/*
 * Serializable snapshot of a box, sphere or capsule collider's shape and trigger flag, which
 * ApplyTo rebuilds as a new collider on another GameObject. Only fields used by the recorded type
 * are filled; the rest keep default values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class ColliderData
{
    public Vector3 center;
    public Vector3 size;
    public float radius;
    public float height;
    public string colliderType;
    public bool isTrigger;

    public ColliderData(Collider collider)
    {
        if (collider is BoxCollider boxCollider)
        {
            colliderType = "Box";
            center = boxCollider.center;
            size = boxCollider.size;
            isTrigger = boxCollider.isTrigger;
        }
        else if (collider is SphereCollider sphereCollider)
        {
            colliderType = "Sphere";
            center = sphereCollider.center;
            radius = sphereCollider.radius;
            isTrigger = sphereCollider.isTrigger;
        }
        else if (collider is CapsuleCollider capsuleCollider)
        {
            colliderType = "Capsule";
            center = capsuleCollider.center;
            radius = capsuleCollider.radius;
            height = capsuleCollider.height;
            isTrigger = capsuleCollider.isTrigger;
        }
        else
        {
            // An unsupported collider leaves colliderType null, so ApplyTo later logs an unknown
            // type and adds nothing.
            Debug.LogWarning("ColliderData: Unsupported collider type: " + collider.GetType());
        }
    }

    /// <summary>
    /// Adds a new collider of the recorded type rather than editing an existing one, so calling it
    /// twice on one object leaves two colliders. colliderType must equal "Box", "Sphere" or
    /// "Capsule" exactly.
    /// </summary>
    public void ApplyTo(GameObject target)
    {
        if (colliderType == "Box")
        {
            BoxCollider box = target.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = isTrigger;
        }
        else if (colliderType == "Sphere")
        {
            SphereCollider sphere = target.AddComponent<SphereCollider>();
            sphere.center = center;
            sphere.radius = radius;
            sphere.isTrigger = isTrigger;
        }
        else if (colliderType == "Capsule")
        {
            CapsuleCollider capsule = target.AddComponent<CapsuleCollider>();
            capsule.center = center;
            capsule.radius = radius;
            capsule.height = height;
            capsule.isTrigger = isTrigger;
        }
        else
        {
            Debug.LogWarning("ColliderData: Unknown collider type: " + colliderType);
        }
    }
}
