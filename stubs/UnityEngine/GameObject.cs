// Stand-in for UnityEngine.GameObject (Unity engine): components, active state with Awake/OnEnable/OnDisable,
// layer, tag and scene. Deactivating an object makes the colliders below it leave their contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private Transform _transform;
        private bool _activeSelf = true;
        internal bool IsAsset;
        internal Scene SceneInternal;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            _transform = (Transform)AttachComponent(transformType);
            SceneInternal = SceneManager.ActiveSceneInternal;
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag is set that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Scene scene => SceneInternal;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy
            => _activeSelf && !Destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);
        internal bool IsInScene => !IsAsset && !Destroyed && SceneInternal.IsValidInternal;

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            // Colliders below leave their contacts, as a disabled collider does.
            if (!value) foreach (Collider c in GetComponentsInChildren<Collider>(true)) Physics.LeaveContacts(c);
            RefreshActivation();
        }

        // Sends Awake/OnEnable/OnDisable to every behaviour below this object whose state changed.
        internal void RefreshActivation()
        {
            foreach (Component c in Components.ToArray())
            {
                if (c is Behaviour b) b.RefreshState();
            }
            foreach (Transform child in _transform.Children.ToArray())
            {
                child.gameObject.RefreshActivation();
            }
        }

        internal Component AttachComponent(Type type)
        {
            var component = (Component)CreateLike(type);
            component.Attach(this);
            Components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(_transform)) return _transform;
                Transform old = _transform;
                _transform = (Transform)AttachComponent(type);
                _transform.TakeOver(old);
                Components.Remove(_transform);
                Components[Components.IndexOf(old)] = _transform;
                old.Destroyed = true;
                All.Remove(old);
                return _transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            Component component = AttachComponent(type);
            if (component is Behaviour b) b.RefreshState();
            return component;
        }

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.Destroyed);
        public T GetComponent<T>() => (T)(object)Components.FirstOrDefault(c => c is T && !c.Destroyed);
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
        public T[] GetComponents<T>() => Components.Where(c => !c.Destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }
        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.GetComponents<T>());
            foreach (Transform child in go._transform.Children) Collect(child.gameObject, includeInactive, result);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName) => EngineLoop.SendToGameObject(this, methodName);
        public void SendMessage(string methodName, object value) => EngineLoop.SendToGameObject(this, methodName, value);
        /// <summary>
        /// The options are ignored, and nothing is logged when no behaviour has the method; Unity
        /// logs an error in that case under RequireReceiver, the default for the shorter overloads.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
            => EngineLoop.SendToGameObject(this, methodName, value);

        /// <summary>
        /// Only the object's own name is compared here; Unity reads a name containing '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
            => All.OfType<GameObject>().FirstOrDefault(g => g.IsInScene && g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag)
            => All.OfType<GameObject>().Where(g => g.IsInScene && g.activeInHierarchy && g.tag == tag).ToArray();

        internal void AssignScene(Scene scene)
        {
            SceneInternal = scene;
            IsAsset = false;
            foreach (Transform child in _transform.Children) child.gameObject.AssignScene(scene);
        }

        internal void MarkAsset()
        {
            IsAsset = true;
            SceneInternal = default; // an asset belongs to no scene: its scene is not valid
            foreach (Transform child in _transform.Children) child.gameObject.MarkAsset();
        }

        // Copies this object and its children, without fields or messages; map records original -> copy.
        internal GameObject CloneHierarchy(Dictionary<object, object> map, Transform parent)
        {
            var copy = new GameObject(name) { layer = layer, tag = tag, _activeSelf = _activeSelf, IsAsset = IsAsset };
            map[this] = copy;
            map[_transform] = copy.AddComponent(_transform.GetType());
            copy._transform.CopyLocal(_transform);
            if (parent != null) copy._transform.AttachTo(parent);
            foreach (Component c in Components)
            {
                if (c is Transform || c.Destroyed) continue;
                map[c] = copy.AttachComponent(c.GetType());
            }
            foreach (Transform child in _transform.Children) child.gameObject.CloneHierarchy(map, copy._transform);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (Destroyed) return;
            bool wasActive = activeInHierarchy;
            foreach (Transform child in _transform.Children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in Components.ToArray()) c.DestroyNow();
            _transform.DetachFromParent();
            base.DestroyNow();
        }
    }
}
