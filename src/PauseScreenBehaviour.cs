/*
 * Leaving this animator state flips the game's pause state and then deactivates the animated
 * object.
 */
using UnityEngine;

public class PauseScreenBehaviour : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Singleton<GameLogic>.Instance.SwitchPause();
        animator.gameObject.SetActive(false);
    }
}
