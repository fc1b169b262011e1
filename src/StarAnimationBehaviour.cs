/*
 * Entering this state tells the HUD's level complete screen that a star animation has finished.
 */
using UnityEngine;

public class StarAnimationBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Singleton<HUDManager>.Instance.LevelCompleteScreen.GetComponent<LevelCompleteManager>().OnStarAnimationDone();
    }
}
