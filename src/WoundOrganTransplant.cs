/*
 * A transplant wound with three phases: cut the scalpel path, take out the sick organ, then place
 * the healthy one. DoOnEnable gathers the path-part objects, inactive ones included.
 * OnPathPartDisabled removes each one as it is cut, and when none are left it enables
 * TransplantCollider, nudges the sick organ and raises an event. The first OnPartHealed only marks
 * the extraction done, and the second completes the wound. GetPartToHeal, GetPartToHealSprite and
 * ShowPartToHeal switch on that flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class WoundOrganTransplant : Wound
{
    public event GenericDelegates.SimpleDelegate    OnSickOrganCanBeRemovedEvent;
    public event GenericDelegates.SimpleDelegate    OnHealthyOrganCanBePlacedEvent;

    public GameObject                   SickOrganContainer;
    public GameObject                   HealthyOrganContainer;                    
    public PolygonCollider2D            TransplantCollider;
    public BoxCollider2D                AreaToPlaceOrgan;
    
    List<GameObject>                    pathPartsObjs = new List<GameObject>();
    

    bool                                _sickOrganExtractionDone;
    bool                                _isHealed;
    
    
    protected override void DoOnEnable()
    {  
        // The true argument includes inactive children, so path parts hidden at enable time are
        // still tracked.
        ScalpelPathPart[] pathParts = GetComponentsInChildren<ScalpelPathPart>(true);
        int count = pathParts.Length;

        for (int i = 0; i < count; ++i)
            pathPartsObjs.Add(pathParts[i].gameObject);
    }


    public override bool IsHealed()
    {
        return _isHealed;
    }

    public override bool OnPartHealed(Tool toolHealedBy, GameObject partHealed = null)
    {
        // The first report only finishes extraction and returns false. The healthy organ is shown
        // through ShowPartToHeal.
        if (!_sickOrganExtractionDone)
        {
            _sickOrganExtractionDone = true;
            return false;
        }

        OnCurrentStateHealed(toolHealedBy);

        return true;
    }

    public override void   OnCurrentStateHealed(Tool toolHealedBy)
    {
        HealthyOrganContainer.transform.parent = gameObject.transform;
        // The organ is reparented under the wound and then placed at the world origin.
        HealthyOrganContainer.transform.position = Vector3.zero;
        TransplantCollider.enabled = false;
        AreaToPlaceOrgan.enabled = false;
        _isHealed = true;

        base.OnCurrentStateHealed(toolHealedBy);
        // After the base handling, the body part is told the wound's registration changed, with
        // the flag true.
        _bodyPart.UpdateWoundRegistration(this, true);
    }

    public void OnPathPartDisabled(GameObject pathPart)
    {
        pathPartsObjs.Remove(pathPart);

        if (pathPartsObjs.Count == 0)
        {
            TransplantCollider.enabled = true;
            // Shifts the sick organ 0.15 right and 0.1 down once the last path part is gone.
            SickOrganContainer.transform.position = new Vector3(SickOrganContainer.transform.position.x + 0.15f, SickOrganContainer.transform.position.y - 0.1f, SickOrganContainer.transform.position.z);

            if(OnSickOrganCanBeRemovedEvent != null)
                OnSickOrganCanBeRemovedEvent();
        }            
    }


    public override GameObject GetPartToHeal()
    {
        if (!_sickOrganExtractionDone)
            return SickOrganContainer;
        else
            return HealthyOrganContainer;
    }

    public override SpriteRenderer GetPartToHealSprite()
    {
        if (!_sickOrganExtractionDone)
            return SickOrganContainer.GetComponent<SpriteRenderer>();
        else
            return HealthyOrganContainer.GetComponent<SpriteRenderer>();
    }

    public override void ShowPartToHeal()
    {
        if (_sickOrganExtractionDone)
        {
            SickOrganContainer.SetActive(false);
            HealthyOrganContainer.SetActive(true);
            AreaToPlaceOrgan.enabled = true;
            // Moves the transplant collider's centre 1.8 units up to fit the placement phase.
            TransplantCollider.offset = new Vector2(0, 1.8f);

            if(OnHealthyOrganCanBePlacedEvent != null)
                OnHealthyOrganCanBePlacedEvent();
        }
    }
}
