// Stand-in for Unity's engine: animator controller assets (built in code by the host) and override controllers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    /// <summary>
    /// Unity keeps this class in UnityEditor.Animations and holds states in each layer's state
    /// machine, whereas here layers hold their states directly.
    /// </summary>
    public class AnimatorController : RuntimeAnimatorController
    {
        public List<AnimatorControllerLayer> layers = new List<AnimatorControllerLayer>();

        public AnimatorControllerLayer AddLayer(string name)
        {
            var layer = new AnimatorControllerLayer { name = name };
            layers.Add(layer);
            return layer;
        }
    }

    public class AnimatorControllerLayer
    {
        public string name;
        public List<AnimatorState> states = new List<AnimatorState>();
        public AnimatorState defaultState;

        public AnimatorState AddState(string name, float length = 1f, params StateMachineBehaviour[] behaviours)
        {
            var state = new AnimatorState(name, length, behaviours);
            states.Add(state);
            if (defaultState == null)
                defaultState = state;
            return state;
        }
    }

    public class AnimatorStateTransition
    {
        public AnimatorState destinationState;
        public string trigger;
    }

    public class AnimatorState
    {
        public string name;
        public float length;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public List<AnimatorStateTransition> transitions = new List<AnimatorStateTransition>();

        // Set only for a bare state played by hash: the hash it was asked for.
        internal int? bareHash;

        public AnimatorState(string name, float length = 1f, params StateMachineBehaviour[] behaviours)
        {
            this.name = name;
            this.length = length;
            if (behaviours != null)
                this.behaviours.AddRange(behaviours);
        }

        public AnimatorState AddTransition(AnimatorState to, string trigger = null)
        {
            transitions.Add(new AnimatorStateTransition { destinationState = to, trigger = trigger });
            return this;
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        internal readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// Set-only here, whereas Unity's indexer can also be read. The clips are stored, but this
        /// stub's Animator never plays them.
        /// </summary>
        public AnimationClip this[string name]
        {
            set { clips[name] = value; }
        }

        // The host-built controller underneath any number of overrides.
        internal AnimatorController baseController
        {
            get
            {
                RuntimeAnimatorController c = runtimeAnimatorController;
                for (int i = 0; i < 32 && c is AnimatorOverrideController o; i++)
                    c = o.runtimeAnimatorController;
                return c as AnimatorController;
            }
        }
    }
}
