/*
 * Empty component with no fields or methods; it adds no behaviour.
 */
using UnityEngine;

public class NewWeekUI : MonoBehaviour
{
}
