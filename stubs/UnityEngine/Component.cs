// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): the message order
// (Awake, OnEnable, Start, OnDisable, OnDestroy) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        internal void Attach(GameObject go) => _gameObject = go;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject?.name; set { if (_gameObject != null) _gameObject.name = value; } }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);

        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => EngineLoop.SendToGameObject(_gameObject, methodName, value);

        internal override void DestroyNow()
        {
            if (Destroyed) return;
            OnDestroying();
            _gameObject?.Components.Remove(this);
            base.DestroyNow();
        }
        internal virtual void OnDestroying() { }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool Awoken;
        internal bool Started;
        internal bool Live; // OnEnable was sent and OnDisable not yet

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                RefreshState();
            }
        }
        public bool isActiveAndEnabled => _enabled && !Destroyed && gameObject.activeInHierarchy;
        internal bool Runs => Live && !Destroyed && gameObject.IsInScene;

        internal void RefreshState()
        {
            if (Destroyed || gameObject.IsAsset || EngineLoop.Loading) return;
            bool active = gameObject.activeInHierarchy;
            if (active && !Awoken)
            {
                Awoken = true;
                EngineLoop.Register(this);
                EngineLoop.Send(this, "Awake");
                if (Destroyed) return;
            }
            bool live = active && _enabled;
            if (live == Live) return;
            Live = live;
            if (live)
            {
                EngineLoop.Send(this, "OnEnable");
            }
            else
            {
                if (!active && this is MonoBehaviour mb) mb.StopAllCoroutines();
                EngineLoop.Send(this, "OnDisable");
            }
        }

        internal override void OnDestroying()
        {
            if (Live)
            {
                Live = false;
                EngineLoop.Send(this, "OnDisable");
            }
            if (this is MonoBehaviour mb) mb.StopAllCoroutines();
            if (Awoken) EngineLoop.Send(this, "OnDestroy");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> Coroutines = new List<Coroutine>();

        /// <summary>
        /// No check on the object's state: Unity logs an error and starts nothing on an inactive
        /// GameObject, while this stub starts the routine and runs it to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Stop();
            Coroutines.Remove(routine);
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Coroutines.Where(c => c.Routine == routine).ToList()) StopCoroutine(c);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutines.ToList()) c.Stop();
            Coroutines.Clear();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Routine;
        private object _waitFor;
        private float _resumeAt;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Routine = routine;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            _stack.Clear();
        }

        // Whether the current wait is over, checked once a frame after Update (or after a fixed step).
        internal bool Ready(bool fixedStep)
        {
            if (Done) return false;
            switch (_waitFor)
            {
                case WaitForFixedUpdate _: return fixedStep;
                case WaitForSeconds _: return !fixedStep && Time.time >= _resumeAt;
                case WaitForSecondsRealtime _: return !fixedStep && Time.realtimeSinceStartup >= _resumeAt;
                case Coroutine c: return !fixedStep && c.Done;
                case CustomYieldInstruction y: return !fixedStep && !y.keepWaiting;
                case AsyncOperation op: return !fixedStep && op.isDone;
                default: return !fixedStep;
            }
        }

        internal void Step()
        {
            _waitFor = null;
            while (_stack.Count > 0 && !Done)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    break;
                }
                if (Done) break;
                if (!more)
                {
                    _stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitFor = current;
                if (current is WaitForSeconds w) _resumeAt = Time.time + w.Seconds;
                if (current is WaitForSecondsRealtime r) _resumeAt = Time.realtimeSinceStartup + r.Seconds;
                return;
            }
            Done = true;
            _owner.Coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) => Seconds = seconds;
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSecondsRealtime(float time) => Seconds = time;
        /// <summary>
        /// Always false here, while Unity's stays true until the real time has passed; the wait
        /// itself comes from the realtime case in Ready, which is checked before the general
        /// CustomYieldInstruction case.
        /// </summary>
        public override bool keepWaiting => false;
    }

    /// <summary>
    /// Only isDone, which starts true; Unity's also has progress, priority, allowSceneActivation
    /// and the completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }
}
