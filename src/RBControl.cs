/*
 * Each physics step moves this object's Rigidbody to its parent's position.
 */
using UnityEngine;


public class RBControl : MonoBehaviour
{
    private Rigidbody _rb;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody>();
    }
    private void FixedUpdate()
    {
        _rb.position = transform.parent.position;
    }
}
