// Stand-in for UnityEngine.EventSystems (Unity UI package): the current EventSystem, event data, the pointer
// handler interface and ExecuteEvents, which calls a handler on every active component of a target that has it.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        // The first enabled one, as in Unity.
        public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;

        private void OnEnable() => s_Systems.Add(this);
        private void OnDisable() => s_Systems.Remove(this);

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterHooks() => EngineLoop.Reset += s_Systems.Clear;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; }
            = (handler, data) => handler.OnPointerEnter((PointerEventData)data);

        // Returns whether any component handled the event; an inactive object or a disabled behaviour gets none.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool handled = false;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                functor(handler, eventData);
                handled = true;
            }
            return handled;
        }
    }
}
