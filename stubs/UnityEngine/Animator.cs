// Stand-in for Unity's engine: the Animator (parameters, layer state machines, state behaviours).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime, float length)
        {
            this.fullPathHash = fullPathHash;
            this.shortNameHash = shortNameHash;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public int fullPathHash { get; }
        public int shortNameHash { get; }
        public float normalizedTime { get; }
        public float length { get; }

        public bool IsName(string name)
        {
            if (fullPathHash == 0 && shortNameHash == 0)
                return false;
            int hash = Animator.StringToHash(name);
            return hash == fullPathHash || hash == shortNameHash;
        }
    }

    public struct AnimatorTransitionInfo
    {
        /// <summary>
        /// Always 0 in this stub, since no transition ever runs.
        /// </summary>
        public float normalizedTime { get { return 0f; } }
    }

    public class Animator : Behaviour
    {
        class LayerRun
        {
            public AnimatorControllerLayer layer;
            public AnimatorState state;
            public float normalizedTime;
            public bool entered;
        }

        // Serialized so that Instantiate gives the clone the same controller.
        [SerializeField] RuntimeAnimatorController m_Controller;

        AnimatorController _base;
        readonly List<LayerRun> _layers = new List<LayerRun>();
        readonly Dictionary<AnimatorState, StateMachineBehaviour[]> _behaviours = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
        readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> _ints = new Dictionary<int, int>();

        public float speed { get; set; } = 1f;

        // FNV-1a over the UTF-8 bytes: the same in every run.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                hash ^= b;
                hash *= 16777619;
            }
            return unchecked((int)hash);
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; Sync(); }
        }

        // Parameters: a name and its hash address the same value; triggers are bools that transitions use up.
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { _bools[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { _bools[id] = false; }

        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return _bools.TryGetValue(id, out v) && v; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _bools[id] = value; }

        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return _floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { _floats[id] = value; }

        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return _ints.TryGetValue(id, out v) ? v : 0; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { _ints[id] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            if (layerIndex < 0 || layerIndex >= _layers.Count)
                return default(AnimatorStateInfo);
            return Info(_layers[layerIndex]);
        }

        // No cross-fades here: there is never a next state or a running transition.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return default(AnimatorTransitionInfo); }
        public bool IsInTransition(int layerIndex) { return false; }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            Sync();
            foreach (LayerRun run in _layers)
                foreach (AnimatorState state in run.layer.states)
                    foreach (StateMachineBehaviour b in Behaviours(state))
                        if (b is T found)
                            return found;
            return null;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            PlayHash(StringToHash(stateName), stateName, layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            PlayHash(stateNameHash, null, layer, normalizedTime);
        }

        void PlayHash(int hash, string name, int layer, float normalizedTime)
        {
            Sync();
            if (_layers.Count == 0 || layer >= _layers.Count)
                return;
            int index = layer;
            AnimatorState state = null;
            if (layer >= 0)
            {
                state = Find(_layers[layer].layer, hash);
            }
            else
            {
                index = 0;
                for (int i = 0; i < _layers.Count && state == null; i++)
                {
                    state = Find(_layers[i].layer, hash);
                    if (state != null)
                        index = i;
                }
            }
            // An unknown state is entered here as a bare state of length 1, whereas Unity logs a
            // warning and leaves the layer where it is.
            if (state == null)
            {
                state = new AnimatorState(name, 1f);
                if (name == null)
                    state.bareHash = hash;
            }
            // The change, with its OnStateExit and OnStateEnter calls, happens inside Play here,
            // whereas Unity applies it on the Animator's next update.
            ChangeState(index, state, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        static AnimatorState Find(AnimatorControllerLayer layer, int hash)
        {
            foreach (AnimatorState s in layer.states)
                if (StringToHash(s.name) == hash || StringToHash(layer.name + "." + s.name) == hash)
                    return s;
            return null;
        }

        static AnimatorController Resolve(RuntimeAnimatorController controller)
        {
            if ((object)controller is AnimatorOverrideController over)
                return over.baseController;
            return (object)controller as AnimatorController;
        }

        // Follows the controller: a different base controller starts the layers afresh at their default states.
        void Sync()
        {
            AnimatorController b = Resolve(m_Controller);
            if (!ReferenceEquals(b, _base))
            {
                _base = b;
                _layers.Clear();
                _behaviours.Clear();
            }
            if (b == null)
                return;
            while (_layers.Count < b.layers.Count)
            {
                AnimatorControllerLayer layer = b.layers[_layers.Count];
                _layers.Add(new LayerRun { layer = layer, state = layer.defaultState });
                foreach (AnimatorState s in layer.states)
                    Behaviours(s);
            }
        }

        StateMachineBehaviour[] Behaviours(AnimatorState state)
        {
            StateMachineBehaviour[] list;
            if (_behaviours.TryGetValue(state, out list))
                return list;
            var clones = new List<StateMachineBehaviour>();
            foreach (StateMachineBehaviour b in state.behaviours)
                if ((object)b != null)
                    clones.Add(b.CloneForAnimator());
            list = clones.ToArray();
            _behaviours[state] = list;
            return list;
        }

        static AnimatorStateInfo Info(LayerRun run)
        {
            AnimatorState s = run.state ?? run.layer.defaultState;
            if (s == null)
                return default(AnimatorStateInfo);
            int shortHash = s.bareHash ?? StringToHash(s.name);
            int fullHash = s.bareHash ?? StringToHash(run.layer.name + "." + s.name);
            return new AnimatorStateInfo(fullHash, shortHash, run.normalizedTime, s.length);
        }

        void StartLayer(int index)
        {
            LayerRun run = _layers[index];
            run.entered = true;
            int hash = StringToHash(run.layer.name);
            foreach (AnimatorState s in run.layer.states)
                foreach (StateMachineBehaviour b in Behaviours(s))
                    b.OnStateMachineEnter(this, hash);
        }

        void ChangeState(int index, AnimatorState state, float normalizedTime)
        {
            LayerRun run = _layers[index];
            if (!run.entered)
                StartLayer(index);
            else if (run.state != null)
            {
                AnimatorStateInfo old = Info(run);
                foreach (StateMachineBehaviour b in Behaviours(run.state))
                    b.OnStateExit(this, old, index);
            }
            run.state = state;
            run.normalizedTime = normalizedTime;
            AnimatorStateInfo info = Info(run);
            foreach (StateMachineBehaviour b in Behaviours(state))
                b.OnStateEnter(this, info, index);
        }

        static readonly List<AnimatorStateTransition> NoTransitions = new List<AnimatorStateTransition>();

        void Step(float dt)
        {
            Sync();
            for (int i = 0; i < _layers.Count; i++)
            {
                LayerRun run = _layers[i];
                // A layer entering its default state takes no transition in the same update.
                bool entering = !run.entered;
                if (entering)
                {
                    AnimatorState first = run.state ?? run.layer.defaultState;
                    if (first == null)
                        continue;
                    ChangeState(i, first, 0f);
                }
                if (run.state == null)
                    continue;

                AnimatorState next = null;
                // Only triggers and exit time move a layer here, and each move is instant. A
                // transition with a trigger fires whenever that trigger is set, and one without a
                // trigger fires once the state has run its full length. There are none of the
                // other conditions, blending or durations that Unity's transitions have.
                foreach (AnimatorStateTransition t in entering ? NoTransitions : run.state.transitions)
                {
                    if (t.destinationState == null || string.IsNullOrEmpty(t.trigger))
                        continue;
                    int hash = StringToHash(t.trigger);
                    if (GetBool(hash))
                    {
                        _bools[hash] = false;
                        next = t.destinationState;
                        break;
                    }
                }
                if (next == null && !entering && run.normalizedTime >= 1f)
                {
                    foreach (AnimatorStateTransition t in run.state.transitions)
                    {
                        if (t.destinationState != null && string.IsNullOrEmpty(t.trigger))
                        {
                            next = t.destinationState;
                            break;
                        }
                    }
                }
                if (next != null)
                    ChangeState(i, next, 0f);
                if (run.state == null)
                    continue;

                if (run.state.length > 0f)
                    run.normalizedTime += dt * speed / run.state.length;
                else
                    run.normalizedTime = 1f;

                AnimatorStateInfo info = Info(run);
                foreach (StateMachineBehaviour b in Behaviours(run.state))
                    b.OnStateUpdate(this, info, i);
            }
        }

        internal static void UpdateAll(float dt)
        {
            var animators = new List<Animator>();
            foreach (GameObject go in new List<GameObject>(GameObject.all))
                if (go != null && go.activeInHierarchy)
                    animators.AddRange(go.GetComponents<Animator>());
            foreach (Animator a in animators)
                if (a != null && a.isActiveAndEnabled)
                    a.Step(dt);
        }
    }
}
