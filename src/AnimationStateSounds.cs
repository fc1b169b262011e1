/*
 * Plays a named sound effect when an animator state is entered and, unless StopSfxOnExit is
 * cleared, stops that same sound when the state is exited.
 */
using UnityEngine;

public class AnimationStateSounds : StateMachineBehaviour
{
    public string OnStateEnterSfxName;

    public bool StopSfxOnExit = true;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Singleton<SfxManager>.Instance.Play(OnStateEnterSfxName);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (StopSfxOnExit)
        {
            Singleton<SfxManager>.Instance.Stop(OnStateEnterSfxName);
        }
    }
}
