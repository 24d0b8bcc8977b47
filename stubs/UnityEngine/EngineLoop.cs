// Stand-in for the Unity engine's player loop: sends the messages to the behaviours in Unity's order and runs
// coroutines and deferred destroys. The host drives it one frame at a time (Host.RunFrame).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        public static event Action FrameStart;
        public static event Action<float> PhysicsStep;
        public static event Action AnimatorStep;
        public static event Action Reset;

        private static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        private static readonly List<(Object obj, float at)> PendingDestroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static bool Loading;

        // Unity's synchronization context: continuations run on the game's thread, and what an async void
        // method throws is logged rather than ending the program.
        private sealed class EngineContext : System.Threading.SynchronizationContext
        {
            /// <summary>
            /// Unity's context queues a posted callback and runs it later on the game's thread;
            /// this one runs it at once, inside the Post call.
            /// </summary>
            public override void Post(System.Threading.SendOrPostCallback d, object state)
            {
                try
                {
                    d(state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
        private static readonly EngineContext Context = new EngineContext();
        internal static void UseContext() => System.Threading.SynchronizationContext.SetSynchronizationContext(Context);

        internal static void Register(Behaviour b) => Behaviours.Add(b);

        // Builds a scene as a scene file loads: every object and field first, then Awake and OnEnable.
        internal static void Load(Action build)
        {
            UseContext();
            bool outer = !Loading;
            Loading = true;
            try
            {
                build();
            }
            finally
            {
                if (outer) Loading = false;
            }
            if (!outer) return;
            foreach (GameObject go in Object.All.OfType<GameObject>().Where(g => g.transform.parent == null).ToArray())
            {
                if (!go.Destroyed) go.RefreshActivation();
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.DestroyPending) return;
            obj.DestroyPending = delay <= 0f;
            PendingDestroys.Add((obj, Time.time + delay));
        }

        private static MethodInfo Find(Type type, string message)
        {
            if (Methods.TryGetValue((type, message), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
            }
            Methods[(type, message)] = found;
            return found;
        }

        // Calls the message method if the object declares one; a Start that is a coroutine is started.
        public static void Send(object target, string message, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), message);
            if (method == null) return;
            object[] callArgs = method.GetParameters().Length == 0 ? null : new[] { args != null && args.Length > 0 ? args[0] : null };
            try
            {
                object result = method.Invoke(target, callArgs);
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        public static void SendToGameObject(GameObject go, string message, params object[] args)
        {
            if (Object.IsNull(go)) return;
            foreach (Component c in go.Components.ToArray())
            {
                if (c is Behaviour b && !b.Destroyed && (b.Live || !(b is MonoBehaviour) || message.StartsWith("OnTrigger") || message.StartsWith("OnCollision")))
                    Send(b, message, args);
            }
        }

        private static Behaviour[] Running()
        {
            Behaviours.RemoveAll(b => b.Destroyed);
            return Behaviours.Where(b => b.Runs).ToArray();
        }

        private static void Broadcast(string message)
        {
            foreach (Behaviour b in Running())
            {
                if (!b.Runs) continue;
                if (message == "Update" && !b.Started) continue;
                Send(b, message);
            }
        }

        private static void RunCoroutines(bool fixedStep)
        {
            foreach (Behaviour b in Running())
            {
                if (!(b is MonoBehaviour mb)) continue;
                foreach (Coroutine c in mb.Coroutines.ToArray())
                {
                    if (b.Runs && c.Ready(fixedStep)) c.Step();
                }
            }
        }

        private static void StartPending()
        {
            foreach (Behaviour b in Running())
            {
                if (b.Started || !b.Runs) continue;
                b.Started = true;
                Send(b, "Start");
            }
        }

        internal static void RunFrame(float dt)
        {
            UseContext();
            Time.BeginFrame(dt);
            FrameStart?.Invoke();
            StartPending();
            float step = Time.fixedDeltaTime;
            while (Time.fixedTime + step <= Time.time + 1e-6f)
            {
                Time.BeginFixedStep();
                Broadcast("FixedUpdate");
                PhysicsStep?.Invoke(step);
                RunCoroutines(true);
                Time.EndFixedStep();
            }
            StartPending();
            Broadcast("Update");
            RunCoroutines(false);
            AnimatorStep?.Invoke();
            Broadcast("LateUpdate");
            RunDestroys();
        }

        private static void RunDestroys()
        {
            foreach (var pending in PendingDestroys.ToArray())
            {
                if (pending.at > Time.time + 1e-6f) continue;
                PendingDestroys.Remove(pending);
                if (!pending.obj.Destroyed) pending.obj.DestroyNow();
            }
        }

        internal static void ResetAll()
        {
            UseContext();
            foreach (Object o in Object.All.ToArray())
            {
                if (o is GameObject go && go.transform.parent == null) go.DestroyNow();
            }
            Object.All.Clear();
            Behaviours.Clear();
            PendingDestroys.Clear();
            Loading = false;
            Time.ResetClock();
            Reset?.Invoke();
        }
    }
}
