// Stand-in for Unity's engine: StateMachineBehaviour, the script attached to animator states.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }

        // Each Animator works on its own copies of a state's behaviours.
        internal StateMachineBehaviour CloneForAnimator()
        {
            return (StateMachineBehaviour)MemberwiseClone();
        }
    }
}
