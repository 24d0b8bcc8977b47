/*
 * Empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using Unity.VisualScripting;
using UnityEngine;

public class LoadMushroom : MonoBehaviour
{
}
