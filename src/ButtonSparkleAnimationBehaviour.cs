/*
 * When the sparkle state is entered, a scene holding a Player-tagged object hands the event to the
 * HUD; otherwise every active menu listed on the animator's UIMenuData is told the sparkle
 * finished.
 */
using UnityEngine;

public class ButtonSparkleAnimationBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        if (playerObj)
        {
            Singleton<HUDManager>.Instance.ToggleSparkleEffect();
        }
        else
        {
            UIMenuData menu = animator.gameObject.GetComponent<UIMenuData>();
            if (menu != null)
            {
                int menuCount = menu.Menus.Length;
                for (int i = 0; i < menuCount; i++)
                {
                    if (menu.Menus[i].gameObject.activeInHierarchy)
                    {
                        menu.Menus[i].OnSparkleEffectFinished();
                    }
                }
            }
        }
    }
}
