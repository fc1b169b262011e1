/*
 * On entering the door-in state, the level selection manager is notified if a level selection
 * object is tagged in the scene; otherwise the HUD's current in-game screen is.
 */
using UnityEngine;

public class ScreenDoorBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject levelSelection = GameObject.FindGameObjectWithTag(GlobalConstants.LEVELSELECTION_TAG);
        if (levelSelection != null)
        {
            levelSelection.GetComponent<LevelSelectionManager>().OnDoorInAnimationDone();
        }
        else
        {
            Singleton<HUDManager>.Instance.GetCurrentActiveScreen().GetComponent<InGameUIScreen>().OnDoorInAnimationDone();
        }
    }
}
