// Stand-in for the Unity engine (written for this project, not Unity's code): Animator with its
// parameters and a minimal controller of timed states, StateMachineBehaviour, ScriptableObject and
// the legacy Animation component, which only records the clips it is asked to play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            T instance = new T();
            instance.name = typeof(T).Name;
            return instance;
        }
    }

    /// <summary>Script attached to a controller state; told when the state is left.</summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string _name;
        readonly float _length;

        internal AnimatorStateInfo(string name, float length)
        {
            _name = name;
            _length = length;
        }

        /// <summary>The state's length in seconds (0 for the default state).</summary>
        public float length
        {
            get { return _length; }
        }

        public bool IsName(string name)
        {
            return name != null && (name == _name || name == "Base Layer." + _name);
        }
    }

    /// <summary>
    /// The minimal controller a scene gives an Animator: a resting default state and timed states,
    /// each entered by its trigger (or, with no trigger, whenever the animator is enabled).
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            public string name;
            public float length;
            public string trigger;
            public string endEvent;
            public StateMachineBehaviour[] behaviours;
        }

        internal readonly List<State> _states = new List<State>();

        /// <summary>The state the animator rests in; it has no length and never ends.</summary>
        public string defaultState = "Default";

        public RuntimeAnimatorController AddState(string name, float length, string trigger = null, string endEvent = null, params StateMachineBehaviour[] behaviours)
        {
            _states.Add(new State
            {
                name = name,
                length = length,
                trigger = trigger,
                endEvent = endEvent,
                behaviours = behaviours ?? new StateMachineBehaviour[0]
            });
            return this;
        }

        internal State ByTrigger(string trigger)
        {
            return _states.Find(s => s.trigger != null && s.trigger == trigger);
        }

        internal State Entry()
        {
            return _states.Find(s => s.trigger == null);
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        Dictionary<string, int> _ints = new Dictionary<string, int>();
        Dictionary<string, float> _floats = new Dictionary<string, float>();
        RuntimeAnimatorController _controller;
        RuntimeAnimatorController.State _state;
        double _stateTime;

        /// <summary>How fast state time runs.</summary>
        public float speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return _controller; }
            set
            {
                _controller = value;
                GoDefault();
            }
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return _bools.TryGetValue(name, out bool value) && value;
        }

        public void SetInteger(string name, int value)
        {
            _ints[name] = value;
        }

        public int GetInteger(string name)
        {
            return _ints.TryGetValue(name, out int value) ? value : 0;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        /// <summary>
        /// Enters the controller state this trigger leads to, restarting it if it is the current one.
        /// Like Unity, an animator that is disabled or on an inactive object does not take it.
        /// </summary>
        public void SetTrigger(string name)
        {
            if (_controller == null || !isActiveAndEnabled)
            {
                return;
            }
            RuntimeAnimatorController.State next = _controller.ByTrigger(name);
            if (next != null)
            {
                Enter(next);
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (_state == null)
            {
                return new AnimatorStateInfo(_controller != null ? _controller.defaultState : "Default", 0f);
            }
            return new AnimatorStateInfo(_state.name, _state.length);
        }

        void Enter(RuntimeAnimatorController.State next)
        {
            RuntimeAnimatorController.State previous = _state;
            AnimatorStateInfo previousInfo = GetCurrentAnimatorStateInfo(0);
            _state = next;
            _stateTime = 0f;
            // A state left before its end still tells its behaviours it was left.
            if (previous != null)
            {
                foreach (StateMachineBehaviour behaviour in previous.behaviours)
                {
                    behaviour.OnStateExit(this, previousInfo, 0);
                }
            }
        }

        void GoDefault()
        {
            _state = null;
            _stateTime = 0f;
        }

        internal override void EngineTick(float deltaTime)
        {
            _stateTime += deltaTime * speed;
            if (_state == null || _stateTime + 1e-5 < _state.length)
            {
                return;
            }
            // The state has ended: rest in the default state first, so anything the callbacks below
            // start (a trigger, disabling the animator) stands.
            RuntimeAnimatorController.State ended = _state;
            AnimatorStateInfo info = new AnimatorStateInfo(ended.name, ended.length);
            GoDefault();
            foreach (StateMachineBehaviour behaviour in ended.behaviours)
            {
                behaviour.OnStateExit(this, info, 0);
            }
            if (ended.endEvent != null && !_destroyed)
            {
                gameObject.SendMessage(ended.endEvent);
            }
        }

        internal override void OnEnabledChanged()
        {
            GoDefault();
            if (enabled && _controller != null && gameObject.activeInHierarchy)
            {
                RuntimeAnimatorController.State entry = _controller.Entry();
                if (entry != null)
                {
                    Enter(entry);
                }
            }
        }

        internal override void OnActivation(bool active)
        {
            GoDefault();
        }

        internal override void OnCloned()
        {
            _bools = new Dictionary<string, bool>(_bools);
            _ints = new Dictionary<string, int>(_ints);
            _floats = new Dictionary<string, float>(_floats);
            GoDefault();
        }
    }

    /// <summary>The legacy animation component: Play records the clip and reports success.</summary>
    public class Animation : Behaviour
    {
        /// <summary>The clip most recently played.</summary>
        public string lastPlayed;

        public bool Play(string clip)
        {
            lastPlayed = clip;
            return true;
        }
    }
}
