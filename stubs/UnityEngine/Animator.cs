// Stand-in for the Unity engine (UnityEngine): animators on controllers that the host defines.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        string _name;
        public AnimatorStateInfo(string name, float normalizedTime) { _name = name; this.normalizedTime = normalizedTime; }
        /// <summary>
        /// This stub compares only the bare state name. Unity's IsName also matches the
        /// layer-qualified name, such as "Base Layer.Idle".
        /// </summary>
        public bool IsName(string name) { return _name == name; }
        public float normalizedTime { get; private set; }
    }

    /// <summary>
    /// Built by the host: states (name, length in seconds, the state that follows at the end, behaviours)
    /// and triggers leading to states, from one state or from any. The first state is the default.
    /// </summary>
    public class AnimatorController : Object
    {
        internal class StateData { public string name, next; public float length; public StateMachineBehaviour[] behaviours; }

        internal readonly List<StateData> _states = new List<StateData>();
        readonly List<string[]> _transitions = new List<string[]>();

        public AnimatorController State(string name, float length = 0, string next = null, params StateMachineBehaviour[] behaviours)
        {
            _states.Add(new StateData { name = name, length = length, next = next, behaviours = behaviours });
            return this;
        }

        public AnimatorController Trigger(string trigger, string to, string from = null)
        {
            _transitions.Add(new[] { trigger, to, from });
            return this;
        }

        internal StateData Get(string name) { return _states.FirstOrDefault(s => s.name == name); }

        internal string Target(string from, string trigger)
        {
            string[] t = _transitions.FirstOrDefault(x => x[0] == trigger && (x[2] == null || x[2] == from) && x[1] != from);
            return t == null ? null : t[1];
        }
    }

    /// <summary>
    /// Runs on unscaled time. Enabling enters the default state on its next update; a trigger stays set
    /// until a transition takes it.
    /// </summary>
    public class Animator : Behaviour
    {
        public AnimatorController runtimeAnimatorController;

        string _state;
        float _time;
        bool _entered;
        string _play;
        readonly List<string> _triggers = new List<string>();

        public string CurrentState { get { return _state; } }

        internal override void OnEngineEnable()
        {
            _state = runtimeAnimatorController != null && runtimeAnimatorController._states.Count > 0 ? runtimeAnimatorController._states[0].name : null;
            _time = 0;
            _entered = false;
            _play = null;
            _triggers.Clear();
        }

        public void SetTrigger(string name) { if (isActiveAndEnabled) _triggers.Add(name); }
        public void Play(string stateName) { if (isActiveAndEnabled) _play = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorController.StateData s = runtimeAnimatorController != null ? runtimeAnimatorController.Get(_state) : null;
            return new AnimatorStateInfo(_state, s == null || s.length <= 0 ? 1 : _time / s.length);
        }

        internal void Tick(float seconds)
        {
            if (runtimeAnimatorController == null || _state == null) return;
            if (_play != null)
            {
                string to = _play;
                _play = null;
                if (_entered) Call(false);
                _state = to;
                _time = 0;
                _entered = false;
            }
            if (!_entered)
            {
                _entered = true;
                Call(true);
            }
            if (!isActiveAndEnabled) return;

            string trigger = _triggers.FirstOrDefault(t => runtimeAnimatorController.Target(_state, t) != null);
            if (trigger != null)
            {
                _triggers.Remove(trigger);
                // A trigger switches state at once here, with no transition time. In Unity a
                // transition can blend over a duration before the new state becomes current.
                Switch(runtimeAnimatorController.Target(_state, trigger));
                return;
            }

            _time += seconds;
            AnimatorController.StateData state = runtimeAnimatorController.Get(_state);
            if (state != null && state.next != null && _time >= state.length) Switch(state.next);
        }

        void Switch(string to)
        {
            Call(false);
            _state = to;
            _time = 0;
            if (isActiveAndEnabled) Call(true);
        }

        void Call(bool enter)
        {
            AnimatorController.StateData state = runtimeAnimatorController.Get(_state);
            if (state == null) return;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in state.behaviours)
            {
                try
                {
                    if (enter) b.OnStateEnter(this, info, 0);
                    else b.OnStateExit(this, info, 0);
                }
                catch (System.Exception e) { Engine.LogException(e); }
            }
        }
    }
}
