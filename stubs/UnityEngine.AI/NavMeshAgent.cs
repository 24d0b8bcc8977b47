// Stand-in for UnityEngine.AI.NavMeshAgent (Unity AI module): an enabled agent walks straight to its
// destination at its speed each Update, stopping at stoppingDistance, and turns toward its heading at
// angularSpeed. With updatePosition off it only advances its simulated position (nextPosition).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        /// <summary>
        /// Stored but never read in this stub.
        /// </summary>
        public float height = 2f;
        public bool updatePosition = true;
        public bool updateRotation = true;

        private Vector3 _position;
        private Vector3 _destination;
        private bool _hasPath;

        public Vector3 destination
        {
            get => _hasPath ? _destination : _position;
            set { _destination = value; _hasPath = true; }
        }

        /// <summary>
        /// Always true here, with the path set at once; Unity's agent returns false when the
        /// destination cannot be set and may compute the path over later frames.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public Vector3 nextPosition
        {
            get => _position;
            set
            {
                _position = value;
                if (updatePosition) transform.position = value;
            }
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) =>
            NavMesh.CalculatePath(enabled && !updatePosition ? _position : transform.position, targetPosition, NavMesh.AllAreas, path);

        private void OnEnable() => _position = transform.position;

        private void OnDisable() => _hasPath = false;

        private void Update()
        {
            if (updatePosition) _position = transform.position;
            if (!_hasPath) return;
            Vector3 toTarget = _destination - _position;
            float step = System.MathF.Min(speed * Time.deltaTime, toTarget.magnitude - stoppingDistance);
            if (step <= 0f) return;
            _position = Vector3.MoveTowards(_position, _destination, step);
            if (updatePosition) transform.position = _position;
            Vector3 heading = new Vector3(toTarget.x, 0f, toTarget.z);
            if (updateRotation && heading.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(heading), angularSpeed * Time.deltaTime);
        }
    }
}
