/*
 * Animator state behaviour that shows the child Canvas named after the current state, hides it on
 * exit, and cross-fades CanvasGroup alpha during transitions. Canvases are matched by hashing
 * their names against the state's fullPathHash, which Unity builds from "Layer.State", so each
 * canvas must carry that full name. The canvas, group and hash arrays are built on the first
 * OnStateEnter and are read by every other callback.
 */
using UnityEngine;

public class UIStateMachine : StateMachineBehaviour
{

    Canvas[] m_canvas;
    CanvasGroup[] m_canvasGroups;
    int[] m_hashes;

    int FindChildByHash(Animator animator, AnimatorStateInfo info)
    {
        for (int i = 0; i < m_hashes.Length; i++)
        {
            if (info.fullPathHash == m_hashes[i])
            {
                return i;
            }
        }
        // When nothing matches, the first canvas found is used.
        return 0;
    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineEnter(animator, stateMachinePathHash);
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (m_canvas == null)
        {
            // Inactive children are included, so hidden canvases can be matched and shown.
            m_canvas = animator.GetComponentsInChildren<Canvas>(true);
            m_canvasGroups = new CanvasGroup[m_canvas.Length];
            m_hashes = new int[m_canvas.Length];
            for (int i = 0; i < m_canvas.Length; i++)
            {
                // OnStateUpdate expects a CanvasGroup on every canvas.
                m_canvasGroups[i] = m_canvas[i].GetComponent<CanvasGroup>();
                m_hashes[i] = Animator.StringToHash(m_canvas[i].name);
            }
        }
        if (layerIndex == 3)
        {
            Debug.LogFormat("{0}:{1}", stateInfo.fullPathHash, Animator.StringToHash("Story.Vignettes"));
        }
        
        int childIndex = FindChildByHash(animator, stateInfo);
        Canvas c = m_canvas[childIndex];
        c.gameObject.SetActive(true);
        c.enabled = true;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int childIndex = FindChildByHash(animator, stateInfo);
        Canvas c = m_canvas[childIndex];
        c.gameObject.SetActive(false);
        c.enabled = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.IsInTransition(layerIndex))
        {
            // While leaving, the current state's group fades down from 1 as the transition
            // progresses, so halfway gives alpha 0.5, and it stops taking input.
            AnimatorTransitionInfo transitionInfo = animator.GetAnimatorTransitionInfo(layerIndex);
            int childIndex = FindChildByHash(animator, stateInfo);
            CanvasGroup c = m_canvasGroups[childIndex];
            c.alpha = 1 - transitionInfo.normalizedTime;
            c.interactable = false;
            c.blocksRaycasts = false;
        }
        AnimatorStateInfo nextStateInfo = animator.GetNextAnimatorStateInfo(layerIndex);
        if (nextStateInfo.fullPathHash != 0)
        {
            int childIndex = FindChildByHash(animator, nextStateInfo);
            CanvasGroup c = m_canvasGroups[childIndex];
            // The incoming state fades in with its own normalized time and becomes interactive
            // once alpha passes 0.9.
            c.alpha = nextStateInfo.normalizedTime;
            if (c.alpha > 0.9f)
            {
                c.interactable = true;
                c.blocksRaycasts = true;
            }
        }
        else
        {
            int childIndex = FindChildByHash(animator, stateInfo);
            CanvasGroup c = m_canvasGroups[childIndex];
            // With no next state, the current one keeps fading in the same way.
            c.alpha = stateInfo.normalizedTime;
            if (c.alpha > 0.9f)
            {
                c.interactable = true;
                c.blocksRaycasts = true;
            }
        }
    }
}
