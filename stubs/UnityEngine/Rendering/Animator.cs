// Stand-in for UnityEngine.Animator and AvatarIKGoal (Unity engine): keeps parameters and IK goals.
// There are no clips, so root motion is what the host gives an animator in a clip's place
// (Host.SetRootMotion: a velocity from its own parameters): deltaPosition is that velocity times the
// frame's Time.deltaTime, else zero. Instantiate copies it with the animator, as a copy shares its
// controller's clips. Each frame (EngineLoop.AnimatorStep) an active animator sends OnAnimatorMove and
// OnAnimatorIK(0) to its GameObject's behaviours.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Animator : Behaviour
    {
        private sealed class State
        {
            public Animator Owner;
            public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
            public readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();
            public readonly Vector3[] IKPosition = new Vector3[4];
            public readonly Quaternion[] IKRotation = new Quaternion[4];
            public readonly float[] IKPositionWeight = new float[4], IKRotationWeight = new float[4];
        }

        private State _state;
        // Runtime state, not copied by Instantiate: a clone that shares its original's state starts afresh.
        private State S => _state != null && _state.Owner == this ? _state : _state = new State { Owner = this };

        internal Func<Animator, Vector3> RootMotion;

        public Vector3 deltaPosition => RootMotion == null ? new Vector3(0f, 0f, 0f) : RootMotion(this) * Time.deltaTime;

        public float GetFloat(string name) => S.Floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetFloat(string name, float value) => S.Floats[name] = value;
        public bool GetBool(string name) => S.Bools.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value) => S.Bools[name] = value;
        public void SetTrigger(string name) => S.Bools[name] = true; // no transitions consume it

        public Vector3 GetIKPosition(AvatarIKGoal goal) => S.IKPosition[(int)goal];
        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) => S.IKPosition[(int)goal] = position;
        public float GetIKPositionWeight(AvatarIKGoal goal) => S.IKPositionWeight[(int)goal];
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => S.IKPositionWeight[(int)goal] = value;
        public Quaternion GetIKRotation(AvatarIKGoal goal) => S.IKRotation[(int)goal];
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) => S.IKRotation[(int)goal] = rotation;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => S.IKRotationWeight[(int)goal] = value;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterHooks() => EngineLoop.AnimatorStep += Step;

        private static void Step()
        {
            foreach (Animator animator in FindObjectsByType<Animator>(FindObjectsSortMode.None))
            {
                if (animator.isActiveAndEnabled) EngineLoop.SendToGameObject(animator.gameObject, "OnAnimatorMove");
                if (animator.isActiveAndEnabled) EngineLoop.SendToGameObject(animator.gameObject, "OnAnimatorIK", 0);
            }
        }
    }
}
