/*
 * Reports to its owning path whenever this part's object is disabled.
 */
using UnityEngine;

public class ScalpelPathPart : MonoBehaviour
{
    public WoundOrganTransplant pathOwner;
    public BoxCollider2D pathCollider;

    private void OnDisable()
    {
        pathOwner.OnPathPartDisabled(gameObject);
    }
}
