/*
 * Entering this animator state tells the ToolManager that the tray-in animation has finished.
 */
using UnityEngine;

public class ForcepsTrayBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Singleton<ToolManager>.Instance.OnAnimationTrayInDone();
    }
}
