/*
 * Entering this state notifies the UIScreen on the animator's parent object that the loading bar
 * animation is done.
 */
using UnityEngine;

public class LoadingBarAnimationBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.parent.gameObject.GetComponent<UIScreen>().OnLoadingBarAnimationDone();
    }
}
