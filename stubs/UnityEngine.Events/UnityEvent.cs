// Stand-in for UnityEngine.Events (Unity engine): UnityAction and UnityEvent with listeners added at run time.
// A listener that is a method of an engine object keeps that object as its target, so Instantiate points
// the copy's listeners at the copy, as Unity does for an event wired in a prefab.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        private class Call
        {
            public Object target;
            public UnityAction action;
        }

        [SerializeField] private List<Call> _calls = new List<Call>();

        public void AddListener(UnityAction call)
            => _calls.Add(new Call { target = call.Target as Object, action = call });

        public void RemoveAllListeners() => _calls.Clear();

        // Runs the listeners present when it starts; one whose target object was destroyed is skipped.
        public void Invoke()
        {
            foreach (Call c in _calls.ToArray())
            {
                if (ReferenceEquals(c.target, null)) c.action();
                else if (c.target == null) continue;
                else if (ReferenceEquals(c.target, c.action.Target)) c.action();
                else ((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), c.target, c.action.Method))();
            }
        }
    }
}
