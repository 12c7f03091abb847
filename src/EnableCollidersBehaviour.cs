using UnityEngine;

/// <summary>
/// Turns the animator's 2D colliders on (or off) when its state is entered.
/// </summary>
public class EnableCollidersBehaviour : StateMachineBehaviour
{
    public bool enableColliders = true;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SetColliderValue(animator, enableColliders);
    }

    public void SetColliderValue(Animator animator, bool value)
    {
        foreach (Collider2D c in animator.GetComponentsInChildren<Collider2D>(true))
        {
            c.enabled = value;
        }
    }
}
