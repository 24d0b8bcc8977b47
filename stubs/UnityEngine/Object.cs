// Stand-in for UnityEngine.Object (Unity engine): names, instance ids, the "destroyed equals null" rule,
// Instantiate (a field-by-field clone of a hierarchy, each Behaviour's enabled flag included) and the Find calls
// over the objects the host keeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None, InstanceID }

    public class Object
    {
        private static int _nextId = 1;
        internal static readonly List<Object> All = new List<Object>();

        private readonly int _instanceId;
        private string _name = "";
        internal bool Destroyed;
        internal bool DestroyPending;

        public Object()
        {
            _instanceId = _nextId++;
            All.Add(this);
        }

        public virtual string name { get => _name; set => _name = value; }
        /// <summary>
        /// Ids here count up from 1 in creation order and are never reused; in Unity, objects
        /// created at run time get negative ids.
        /// </summary>
        public int GetInstanceID() => _instanceId;
        /// <summary>
        /// The short type name is used, so an engine type prints as "Cube (GameObject)"; Unity
        /// prints "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.Destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => _instanceId;

        // ---- destruction ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }
        internal virtual void DestroyNow()
        {
            Destroyed = true;
            All.Remove(this);
        }

        // ---- finding ----
        internal static bool InActiveScene(Object o)
        {
            if (IsNull(o)) return false;
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go == null) return !(o is Component);
            return go.IsInScene && go.activeInHierarchy;
        }
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
            => All.OfType<T>().Where(InActiveScene).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None);
        public static T FindObjectOfType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();

        // ---- instantiation ----
        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Clone(original, parent, false, position, rotation);

        private static T Clone<T>(T original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var map = new Dictionary<object, object>();
                Object copy = (Object)CreateLike(original.GetType());
                map[original] = copy;
                // With all set, every instance field is copied, private non-serialized ones
                // included, where Unity's Instantiate of a non-GameObject object carries over only
                // serialized fields.
                CopyFields(original, copy, map, true);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var mapping = new Dictionary<object, object>();
            GameObject clone = sourceGo.CloneHierarchy(mapping, null);
            foreach (var pair in mapping.ToList())
            {
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, pair.Value, mapping, false);
            }
            clone.name = sourceGo.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                if (position.HasValue)
                {
                    t.SetParent(parent, false);
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else
                {
                    t.SetParent(parent, worldSpace);
                }
            }
            else if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            clone.AssignScene(parent != null ? parent.gameObject.SceneInternal : SceneManagement.SceneManager.ActiveSceneInternal);
            clone.RefreshActivation();
            return original is GameObject ? (T)(object)clone : (T)mapping[original];
        }

        internal static object CreateLike(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
        }

        internal static IEnumerable<FieldInfo> InstanceFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
            }
        }

        private static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>
        /// Field types are not checked: a public field of a type Unity cannot serialize, such as a
        /// Dictionary, is copied here, where Unity's clone keeps its own initial value.
        /// </summary>
        private static bool IsSerialized(FieldInfo f)
            => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        // Copies the fields Unity would serialize (all fields for the engine's own components), pointing
        // references inside the copied hierarchy at the copy. Of Behaviour's own state only the enabled flag.
        internal static void CopyFields(object source, object target, Dictionary<object, object> map, bool all)
        {
            bool engine = IsEngineType(source.GetType());
            foreach (FieldInfo f in InstanceFields(source.GetType()))
            {
                if (f.DeclaringType == typeof(Component) || (f.DeclaringType == typeof(Behaviour) && f.Name != "_enabled")
                    || f.DeclaringType == typeof(MonoBehaviour))
                    continue;
                if (!(all || engine) && !IsSerialized(f)) continue;
                f.SetValue(target, CopyValue(f.GetValue(source), map, engine));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, bool shallow)
        {
            // A null stays null; Unity's serializer instead gives the clone a fresh instance for a
            // null field whose type is a serializable plain class.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate) return value;
            if (shallow && !(IsEngineType(type) && type.IsDefined(typeof(SerializableAttribute), false))) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, false), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map, false));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = CreateLike(type);
                foreach (FieldInfo f in InstanceFields(type))
                {
                    if (!f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(value), map, false));
                }
                return copy;
            }
            return value;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)CreateLike(typeof(T));
            EngineLoop.Send(instance, "Awake");
            EngineLoop.Send(instance, "OnEnable");
            return instance;
        }
    }
}
