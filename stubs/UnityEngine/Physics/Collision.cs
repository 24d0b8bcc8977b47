// Stand-in for UnityEngine.Collision (Unity engine): what a collision message tells about the other side.
namespace UnityEngine
{
    public class Collision
    {
        private readonly Collider _collider;
        private readonly Rigidbody _body;

        internal Collision(Collider collider, Rigidbody body)
        {
            _collider = collider;
            _body = body;
        }

        // As in Unity: the other side's rigidbody object if it has one, else its collider's.
        public GameObject gameObject => _body != null ? _body.gameObject : _collider.gameObject;
        public Transform transform => gameObject.transform;
    }
}
