/*
 * Each time the player enters, it spawns a new gas copy at the mine.
 */
using UnityEngine;

public class Mine : MonoBehaviour
{
    [SerializeField] private GameObject _gas;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Instantiate(_gas).transform.position = transform.position;
        }
    }
}
