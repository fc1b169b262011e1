/*
 * On entering this state, signals that the tutorial out animation is done: to the level selection
 * manager when its tagged object exists, otherwise to both the HUD and the level's tutorial
 * manager.
 */
using UnityEngine;

public class TutorialOutAnimationBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject levelSelection = GameObject.FindGameObjectWithTag(GlobalConstants.LEVELSELECTION_TAG);
        if (levelSelection != null)
        {
            levelSelection.GetComponent<LevelSelectionManager>().OnTutorialOutDone();
        }
        else
        {
            Singleton<HUDManager>.Instance.OnTutorialOutDone();
            Singleton<LevelConfigManager>.Instance.TutorialManager.OnTutorialOutDone();
        }
    }
}
