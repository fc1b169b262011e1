/*
 * Tracks the wounds and scalpel paths that belong to one body layer and decides when the layer is
 * healed. Wounds register as they are enabled and unregister as they leave a state, and each new
 * registration checks whether every registered wound reports healed. When all are healed, any
 * remaining scalpel paths are shown; once no path remains, the layer pools its wounds, tells its
 * BodyPart, and for inside layers may raise the organ counter and achievement.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyLayer : MonoBehaviour
{
	public BodyLayerTypeId BodyLayerType;
    public BodyPartManager BodyPart;

    public event GenericDelegates.SimpleDelegate OnBodyLayerEnabled;

    private bool _isHealed = false;
    public bool IsHealed
    {
        get { return _isHealed; }
    }
    /// <summary>
    /// Both maps are keyed by GameObject, so registering the same object twice is ignored instead
    /// of throwing.
    /// </summary>
    private Dictionary<GameObject, Wound> _woundsActiveInLayer = new Dictionary<GameObject, Wound>();
    private Dictionary<GameObject, WoundScalpel> _scalpelPathsInLayer = new Dictionary<GameObject, WoundScalpel>();

    private void Start()
    {
        // Paths are shown at start only when no wound is registered yet.
        if (_woundsActiveInLayer.Count == 0 && _scalpelPathsInLayer.Count > 0)
        {
            ToggleScalpelPaths(true);
        }
        if (Singleton<LevelConfigManager>.Instance.IsShowingTutorial())
        {
            Singleton<LevelConfigManager>.Instance.TutorialManager.CheckWoundsStateInTutorial();
        }
    }

    public void OnLayerEnabled()
    {
        if (OnBodyLayerEnabled != null)
        {
            OnBodyLayerEnabled();
        }
    }

    public int GetTotalStatesToHeal()
    {
        int result = 0;
        // Inactive child wounds are included, so two children needing 2 and 1 states give a total
        // of 3.
        Wound[] wounds = GetComponentsInChildren<Wound>(true);
        for (int i = 0, max = wounds.Length; i < max; i++)
        {
            result += wounds[i].AmountOfStatesUntilHealed;
        }
        return result;
    }

    public void UpdateWoundRegistration(Wound woundToRegister, bool bRegister)
    {
        if (bRegister && !_woundsActiveInLayer.ContainsKey(woundToRegister.gameObject))
        {
            // The healed check runs only when a wound is added, so the layer is judged healed when
            // a WoundHealed state registers, not when a wound is removed.
            _woundsActiveInLayer.Add(woundToRegister.gameObject, woundToRegister);

            if (AreAllWoundsHealed())
            {
                if (AreScalpelPathsRemaining())
                {
                    // Scalpel paths come after the wounds: the layer is not marked healed while
                    // any path is still registered.
                    ToggleScalpelPaths(true);
                }
                else
                {
                    /*Layer healed, do stuff*/
                    _isHealed = true;
                    // Pooling the wounds also clears the active map, so later checks on this layer
                    // start from empty.
                    StoreAllWounds();
                    BodyPart.OnLayerHealed();
                    // The organ counter lives in the profile and grows by one per healed inside
                    // layer until the achievement completes, after which it stops growing.
                    if (BodyLayerType == BodyLayerTypeId.InsideBody && !Singleton<AchievementManager>.Instance.IsAchievementCompleted(Achievements.HealOrgans))
                    {
                        /* Compute and store the progress of the achievement HealOrgans*/
                        int totalHealedOrgans = Singleton<ProfileManager>.Instance.GetData(ProfileData.TotalHealedOrgans);
                        totalHealedOrgans++;
                        Singleton<ProfileManager>.Instance.SetData(ProfileData.TotalHealedOrgans, totalHealedOrgans);
                        Singleton<AchievementManager>.Instance.UpdateAchievement(Achievements.HealOrgans);
                    }
                }
            }
        }
        else if (!bRegister && _woundsActiveInLayer.ContainsKey(woundToRegister.gameObject))
        {
            _woundsActiveInLayer.Remove(woundToRegister.gameObject);
        }
    }

    private bool AreAllWoundsHealed()
    {
		// An empty map counts as all healed.
		foreach (Wound wound in _woundsActiveInLayer.Values)
        {
            if (!wound.IsHealed())
            {
                return false;
            }
        }

        return true;
    }

    private void StoreAllWounds()
    {
		foreach (Wound wound in _woundsActiveInLayer.Values)
        {
            wound.StoreIntoPool();
        }
        _woundsActiveInLayer.Clear();
    }
    public void UpdateScalpelPathRegistration(WoundScalpel pathToRegister, bool bRegister)
    {
        if (bRegister && !_scalpelPathsInLayer.ContainsKey(pathToRegister.gameObject))
        {
            _scalpelPathsInLayer.Add(pathToRegister.gameObject, pathToRegister);
        }
        else if (!bRegister && _scalpelPathsInLayer.ContainsKey(pathToRegister.gameObject))
        {
            // The path being removed is skipped while every other path is hidden.
            GameObject pathRegistered = pathToRegister.gameObject;
            _scalpelPathsInLayer.Remove(pathRegistered);
            ToggleScalpelPaths(false, pathRegistered);
        }
    }
    public void ToggleScalpelPaths(bool show, GameObject pathToSkip = null)
    {
        foreach (WoundScalpel path in _scalpelPathsInLayer.Values)
        {
            // When showing, a path flagged EnabledAfterAllPathsHealed stays hidden while more than
            // one path is registered, so it appears only once it is the last; with show false
            // every path except pathToSkip is hidden.
            if(show && path.EnabledAfterAllPathsHealed && _scalpelPathsInLayer.Count > 1){ //do not loop out and enable the scapel paths that should show only after all the paths before are gone
                
            } else if (path.gameObject != pathToSkip)
            {
                path.gameObject.SetActive(show);
            }
        }
    }

    private bool AreScalpelPathsRemaining()
    {
        return _scalpelPathsInLayer.Count > 0;
    }

    public void UpdateWoundsInteractionState(Wound[] exceptTheseWounds, bool enableInteraction)
    {
        bool valid = true;
        int exceptTheseWoundsLength = exceptTheseWounds.Length;
		foreach (Wound woundActive in _woundsActiveInLayer.Values)
        {
			for(int i = 0; i < exceptTheseWoundsLength; i++)
            {
            	// A wound is skipped if it is in the exception list or comes from the active pool;
            	// with an empty list this loop never runs, so every active wound is updated.
            	if (woundActive == exceptTheseWounds[i] || WoundPoolManager.Instance.IsFromActivePool(woundActive.gameObject))
                {
                    valid = false;
                    break;
                }
            }
            if (valid)
            {
                woundActive.UpdateInteractionState(enableInteraction);
            }
            valid = true;
        }
    }
}
