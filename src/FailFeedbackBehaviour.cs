/*
 * Entering this animator state turns the HUD feedback off through ToggleFeedback(false).
 */
using UnityEngine;

public class FailFeedbackBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Singleton<HUDManager>.Instance.ToggleFeedback(false);
    }
}
