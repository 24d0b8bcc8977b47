/*
 * Each frame sets this object's NavMeshAgent destination to the serialized target's current
 * position, so the agent keeps following it.
 */
using UnityEngine;
using UnityEngine.AI;

public class AI : MonoBehaviour
{
    [SerializeField] private Transform _destinationObject;
    
    private NavMeshAgent _navMeshAgent;

    private void Start()
    {
        _navMeshAgent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        _navMeshAgent.destination = _destinationObject.position;
    }
}
