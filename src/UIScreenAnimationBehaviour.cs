/*
 * Entering this state tells the UIScreen on the same object that its exit animation has finished.
 */
using UnityEngine;

public class UIScreenAnimationBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<UIScreen>().OnScreenExitAnimationDone();
    }
}
