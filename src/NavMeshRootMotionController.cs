/*
 * Root motion from the animator moves the agent while the NavMeshAgent still steers rotation.
 */
using UnityEngine;
using UnityEngine.AI;


    public class NavMeshRootMotionController : MonoBehaviour
    {
        [SerializeField] private NavMeshAgent agent;
        [SerializeField] private Animator animator;

        void Awake()
        {
            agent.updatePosition = false; // 자동 이동 비활성화
            agent.updateRotation = true;
        }

        void OnAnimatorMove()
        {
            Vector3 rootMotion = animator.deltaPosition;
            // Syncing nextPosition keeps the agent's internal position matched to the transform;
            // the vertical part is also added to this object's local height.
            agent.nextPosition = agent.transform.position + rootMotion;
            agent.transform.position = agent.nextPosition;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + rootMotion.y, transform.localPosition.z);
        }
    }
