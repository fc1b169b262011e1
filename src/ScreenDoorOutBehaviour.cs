/*
 * On leaving the door-out state, notifies the level selection manager when its tagged object
 * exists, otherwise the HUD's current in-game screen, that the door-out animation is done.
 */
using UnityEngine;

public class ScreenDoorOutBehaviour : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject levelSelection = GameObject.FindGameObjectWithTag(GlobalConstants.LEVELSELECTION_TAG);
        if (levelSelection != null)
        {
            levelSelection.GetComponent<LevelSelectionManager>().OnDoorOutAnimationDone();
        }
        else
        {
            Singleton<HUDManager>.Instance.GetCurrentActiveScreen().GetComponent<InGameUIScreen>().OnDoorOutAnimationDone();            
        }
    }
}
