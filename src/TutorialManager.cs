using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keep track of the tutorials being shown and their order.
/// As all the tutorials are being used in-game, for previous tutorials use events.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Collection of tutorials that haven't been initialized.
	/// If empty on Awake, no tutorials are shown.
	/// In OnStart is where the checking for each tutorial when it will be shown and when it will be removed from the list.
	/// </summary>
	public List<TutorialData> TutorialsInlevel = new List<TutorialData>();
	
	//use a queue, so that once we're done initializing a tutorial, we dequeue it.

	//collection of effect that will be used as indicator for the wound selected on the current tutorial
	private List<GameObject> _tutorialEffect = new List<GameObject>();
	//hold a remaining queue list for use
	private Queue<TutorialData> _remainingTutorials;

	//the current tutorial. Only to hold the data fields. It will be overwritten each initialization
	private TutorialData _currentTutorial;

	//flag that tells if tutorial is being shown
	private bool _isShowingTutorial;

	private void Awake()
	{
		// An empty list leaves _remainingTutorials null, so HasTutorialsRemaining stays false and
		// nothing is shown for the whole level.
		if (TutorialsInlevel.Count == 0)
		{
			return;
		}

		// The queue is filled only while the level index is above the last completed level, so
		// replaying a finished level skips its tutorials.
		int levelIndex = (int)Singleton<LevelConfigManager>.Instance.GetCurrentLevelID();

		//tutorials are shown 1 time once the player finishes a level, so we only add the tutorial
		//if hasn't been shown before
		if (levelIndex > Singleton<ProfileManager>.Instance.GetData(ProfileData.LastCompletedLevel))
		{
			//user hasn't seen tutorial yet, so we put them on queue
			_remainingTutorials = new Queue<TutorialData>(TutorialsInlevel);
		}
	}

	private void Start()
	{
		// Passing true lets a body part tutorial at the front show at once instead of waiting for
		// a return to the body map.
		InitializeNextTutorial(true);
	}

	/// <summary>
	/// Initialize the current tutorial in queue using the data from it
	/// </summary>
	private void InitializeNextTutorial(bool isOnStart = false)
    {
		// Also covers a level that is already completed, where the queue was never created.
		if (!HasTutorialsRemaining())
		{
			return;
		}

		// Indicators from the previous step were stored back to the pool in OnTutorialCompleted;
		// clearing keeps them from being stored again.
		_tutorialEffect.Clear();

		//take the tutorial at the front of the queue
		_currentTutorial = _remainingTutorials.Peek();
		
		//this will tell us what event to subscribe to.
		//so if user is in bodypart selection and subscribed to bodypart event
		//we know to initialize with body as target
		if (IsBodyPartTutorial())
		{
			// The checks run in this order, so a step with a body part set is handled as a body
			// part tutorial even if it also names a tool or layers.
			InitializeBodyPartTutorial(isOnStart);
		}
		else if (IsToolTutorial())
		{
			InitializeToolTutorial();
		}
		else if (IsBodyLayerTutorial())
		{
			InitializeBodyLayerTutorial();
		}
		else
		{
			InitializeGeneralTutorial();
		}
	}

	//this tutorial has the body as target, required bodypart as show HUDIndicator
	private void InitializeBodyPartTutorial(bool isOnStart = false)
	{
		//if just logged in, start tutorial automatically
		if (isOnStart)
		{
			ShowNextTutorial();
		}
		else
		{//else subscribe to event, and wait till we're back on bodymap
			// The handler stays subscribed until ResetTutorialEvents removes it, which only runs
			// after this step completes.
			Singleton<BodyMapManager>.Instance.OnReturnToBodyMap += ShowNextTutorial;
		}
	}

	private void InitializeBodyLayerTutorial()
	{
		int count = _currentTutorial.BodyLayerForTutorial.Length;
		for (int i = 0; i < count; i++)
		{
			// Any of the listed layers can start the step; ShowNextTutorial ignores the later
			// enables.
			_currentTutorial.BodyLayerForTutorial[i].OnBodyLayerEnabled += ShowNextTutorial;
		}
	}

	//this tutorial has as target a specific tool
	private void InitializeToolTutorial()
	{
		if (_currentTutorial.ShowWhenThisWoundIsEnabled != null)
		{
			_currentTutorial.ShowWhenThisWoundIsEnabled.OnWoundEnabled += ShowNextTutorial;
		}
		else if (_currentTutorial.ShowWhenOrganCanBeRemoved != null)
		{
			_currentTutorial.ShowWhenOrganCanBeRemoved.OnSickOrganCanBeRemovedEvent += ShowNextTutorial;
		}
		else
		{//none, just go on
			// With no start condition, the tool step is shown at once.
			ShowNextTutorial();
		}
	}

	private void InitializeGeneralTutorial()
	{
		if (_currentTutorial.ShowWhenThisWoundIsEnabled != null)
		{
			_currentTutorial.ShowWhenThisWoundIsEnabled.OnWoundEnabled += ShowNextTutorial;
		}
		else if (_currentTutorial.ShowWhenOrganCanBeRemoved != null)
		{
			_currentTutorial.ShowWhenOrganCanBeRemoved.OnSickOrganCanBeRemovedEvent += ShowNextTutorial;
		}
		else
		{
			ShowNextTutorial();
		}
	}

	/// <summary>
	/// Tells the HUD to show the tutorials. When user hides the speech bubble, it will call OnTutorialOutDone
	/// </summary>
	private void ShowNextTutorial()
	{
		// A step already showing (another of its layers enabled) is not shown again.
		if (_isShowingTutorial)
		{
			return;
		}

		// Stays true until OnTutorialCompleted, which is what IsShowingTutorial reports.
		_isShowingTutorial = true;

		//if requested, remove the equipped tool before showing the tutorial
		if (_currentTutorial.RemoveEquippedToolBeforeTutorial)
		{
			Singleton<ToolManager>.Instance.ForceUnequipCurrentTool();
			Singleton<HUDManager>.Instance.RestoreTools();
		}

		// This check uses the same order as InitializeNextTutorial, so the finish handler attached
		// here matches the one ResetTutorialEvents removes.
		if (IsBodyPartTutorial())
		{
			//show only indicator for that bodypart
			Singleton<HUDManager>.Instance.ShowOnlyBodyPart(_currentTutorial.BodyPartForTutorial);

			//when advancing tutorial in bodypart selection, we wait until the user has selected a bodypart which is the tutorial target instead
			//of the messagebox
			Singleton<BodyMapManager>.Instance.OnBodyPartSelected += OnTutorialCompleted;
		}
		else if (IsToolTutorial())
		{
			//show effect indicator on wounds specified on the tutorial
			int woundCount = _currentTutorial.WoundsInTutorial.Length;
			for (int i = 0; i < woundCount; i++)
			{
                Vector3 finalPos = _currentTutorial.WoundsInTutorial[i].transform.position + _currentTutorial.WoundIndicatorPosOffset;
				// One indicator per wound; each is kept so it can be returned to the effect pool
				// when the step ends.
				GameObject go = Singleton<EffectManager>.Instance.PlayEffect(EffectId.TutorialIndicator, finalPos, _currentTutorial.WoundIndicatorScale);
				_tutorialEffect.Add(go);
			}
			
			//in an effort to show wounds in order depending on what you need to clean or repair, lets store only the ones that will be shown for
			//this tutorial
			CheckWoundsStateInTutorial();

			//turn on tool indicator at this point
			Singleton<HUDManager>.Instance.OnToggleToolTutorial(_currentTutorial.ToolForTutorial);

			//if there are no remove conditions except click on ok from indicator,
			//attach to tool treatment finished
			if (!_currentTutorial.FinishOnTrayShown &&
				_currentTutorial.FinishWhenOrganCanBePlaced == null)
			{
				// Treatment finished on the tutorial tool is the fallback finish only when neither
				// the tray nor organ placement finishes the step.
				Singleton<ToolManager>.Instance.GetToolFromType(_currentTutorial.ToolForTutorial).OnTreatmentFinishedEvent += OnTutorialCompleted;
			}
		}

		// Only the first finish condition set in this chain is subscribed; setting several in
		// TutorialData does not make the step wait for all of them.
		if (_currentTutorial.FinishOnLayerHealed)
		{
			// Subscribes on the body part current at this moment; the unsubscribe later uses
			// whatever body part is current then.
			Singleton<BodyMapManager>.Instance.CurrentBodyPart.OnBodyLayerHealed += OnTutorialCompleted;
		}
		else if (_currentTutorial.FinishWhenThisWoundIsEnabled != null)
		{
			_currentTutorial.FinishWhenThisWoundIsEnabled.OnWoundEnabled += OnTutorialCompleted;
		}
		else if (_currentTutorial.FinishAfterToolChange)
		{
			//we have been waiting for the tool change after finishing tutorial
			Singleton<ToolManager>.Instance.OnToolSelected += OnTutorialCompleted;
		}
        else if (_currentTutorial.FinishWhenThisToolIsUsed != ToolType.ToolMAX)
        {//specific tool was used 
            Singleton<ToolManager>.Instance.GetToolFromType(_currentTutorial.FinishWhenThisToolIsUsed).OnToolUsedOverWoundEvent += OnTutorialCompleted;
        }
        else if (_currentTutorial.FinishWhenThisToolHeals != ToolType.ToolMAX)
        {//as we subscribed above on previous logic and validations
            //if none is met, subscribe to this specific tool
            //so if the treatment is finished, proceed
            Singleton<ToolManager>.Instance.GetToolFromType(_currentTutorial.FinishWhenThisToolHeals).OnTreatmentFinishedEvent += OnTutorialCompleted;
        }
        else if (_currentTutorial.FinishOnTrayShown)
		{
			//surgery of organ has been done and tool tray was shown
			Singleton<ToolManager>.Instance.OnTrayShownEvent += OnTutorialCompleted;
		}
		else if (_currentTutorial.FinishWhenOrganCanBePlaced != null)
		{
			//suscribe to action, as nothing but an event can know if user has actually picked up the healthy organ and can place it
			_currentTutorial.FinishWhenOrganCanBePlaced.OnHealthyOrganCanBePlacedEvent += OnTutorialCompleted;
		}

		//out of all the conditions, we leave the final tutorial
		Singleton<HUDManager>.Instance.OnToggleTutorial(true, _currentTutorial.TutorialLocTerm);
	}

	/// <summary>
	/// Removes the subscription to events as soon as the condition is met
	/// </summary>
	private void OnTutorialCompleted()
	{
		// Runs for every finish event; the step is dequeued below, so the next start waits for
		// OnTutorialOutDone from the HUD.
		_isShowingTutorial = false;

		//if necessary, remove controller back again
		if (_currentTutorial.RemoveEquippedToolAfterTutorial)
		{
			Singleton<ToolManager>.Instance.ForceUnequipCurrentTool(true);
			Singleton<HUDManager>.Instance.ToggleToolIndicator(false);
			Singleton<HUDManager>.Instance.RestoreTools();
		}

		//remove effect only when user selects okay
		int count = _tutorialEffect.Count;
		for (int i = 0; i < count; i++)
		{
			// Indicators go back to the pool here; InitializeNextTutorial clears the list
			// afterwards.
			EffectPoolManager.Instance.store(_tutorialEffect[i]);
		}

		//if wounds were re-enabled, restore
		if (_currentTutorial.WoundsInTutorial.Length > 0)
		{
            BodyLayer layer = Singleton<BodyMapManager>.Instance.CurrentBodyPart.CurrentActiveLayer;
			// Passing true restores interaction that CheckWoundsStateInTutorial limited to the
			// tutorial wounds.
			layer.UpdateWoundsInteractionState(_currentTutorial.WoundsInTutorial, true);
		}

		// Must run before Dequeue, since it reads _currentTutorial to decide which handlers to
		// remove.
		ResetTutorialEvents();

		//turn off everything we enabled
		Singleton<HUDManager>.Instance.OnToggleTutorial(false);

		//once no conditions are met and user has finished clicking on ok screens,
		//remove from queue so we can advance in tutorial
		_remainingTutorials.Dequeue();
	}

	/// <summary>
	/// Tutorial picked was read by the user, now go to next if available
	/// </summary>
	public void OnTutorialOutDone()
	{
		InitializeNextTutorial();
	}

	/// <summary>
	/// Remove subscription to pending events as soon as condition has been met
	/// </summary>
	private void ResetTutorialEvents()
	{
		// Removal follows the same type order as subscription; the finish handlers that
		// ShowNextTutorial adds for every kind are removed in the last block.
		if (IsBodyPartTutorial())
		{
			Singleton<BodyMapManager>.Instance.OnReturnToBodyMap -= ShowNextTutorial;
			Singleton<BodyMapManager>.Instance.OnBodyPartSelected -= OnTutorialCompleted;
		}
		else if (IsToolTutorial())
		{
			if (_currentTutorial.FinishOnTrayShown)
			{
				Singleton<ToolManager>.Instance.OnTrayShownEvent -= OnTutorialCompleted;
			}
			else if(_currentTutorial.FinishWhenOrganCanBePlaced != null)
			{
				_currentTutorial.FinishWhenOrganCanBePlaced.OnHealthyOrganCanBePlacedEvent -= OnTutorialCompleted;
			}
			else
			{
				Singleton<ToolManager>.Instance.GetToolFromType(_currentTutorial.ToolForTutorial).OnTreatmentFinishedEvent -= OnTutorialCompleted;
			}
			if (_currentTutorial.ShowWhenThisWoundIsEnabled != null)
			{
				_currentTutorial.ShowWhenThisWoundIsEnabled.OnWoundEnabled -= ShowNextTutorial;
			}
			if (_currentTutorial.ShowWhenOrganCanBeRemoved != null)
			{
				_currentTutorial.ShowWhenOrganCanBeRemoved.OnSickOrganCanBeRemovedEvent -= ShowNextTutorial;
			}
		}
		else if (IsBodyLayerTutorial())
		{
			int count = _currentTutorial.BodyLayerForTutorial.Length;
			for (int i = 0; i < count; i++)
			{
				_currentTutorial.BodyLayerForTutorial[i].OnBodyLayerEnabled -= ShowNextTutorial;
			}

			//it could be possible that this tutorial we check for a specific tool heal,
			//so we should unsubscribe from it
			if (_currentTutorial.FinishWhenThisToolHeals != ToolType.ToolMAX)
			{
				Singleton<ToolManager>.Instance.GetToolFromType(_currentTutorial.FinishWhenThisToolHeals).OnTreatmentFinishedEvent -= OnTutorialCompleted;
			}

            if (_currentTutorial.FinishWhenThisToolIsUsed != ToolType.ToolMAX)
            {
                Singleton<ToolManager>.Instance.GetToolFromType(_currentTutorial.FinishWhenThisToolIsUsed).OnToolUsedOverWoundEvent -= OnTutorialCompleted;
            }
        }

		//any kind of step may have subscribed its finish condition in ShowNextTutorial
		if (_currentTutorial.ShowWhenThisWoundIsEnabled != null)
		{
			_currentTutorial.ShowWhenThisWoundIsEnabled.OnWoundEnabled -= ShowNextTutorial;
		}
		if (_currentTutorial.ShowWhenOrganCanBeRemoved != null)
		{
			_currentTutorial.ShowWhenOrganCanBeRemoved.OnSickOrganCanBeRemovedEvent -= ShowNextTutorial;
			//only used when we have place, after we remove from one area
		}
		if (_currentTutorial.FinishWhenOrganCanBePlaced != null)
		{
			_currentTutorial.FinishWhenOrganCanBePlaced.OnHealthyOrganCanBePlacedEvent -= OnTutorialCompleted;
		}

		Singleton<BodyMapManager>.Instance.CurrentBodyPart.OnBodyLayerHealed -= OnTutorialCompleted;

		if (_currentTutorial.FinishWhenThisWoundIsEnabled != null)
		{
			_currentTutorial.FinishWhenThisWoundIsEnabled.OnWoundEnabled -= OnTutorialCompleted;
		}
		if (_currentTutorial.FinishAfterToolChange)
		{
			//we have been waiting for the tool change after finishing tutorial
			Singleton<ToolManager>.Instance.OnToolSelected -= OnTutorialCompleted;
		}
		if (_currentTutorial.FinishWhenThisToolHeals != ToolType.ToolMAX)
		{
			Singleton<ToolManager>.Instance.GetToolFromType(_currentTutorial.FinishWhenThisToolHeals).OnTreatmentFinishedEvent -= OnTutorialCompleted;
		}

        if (_currentTutorial.FinishWhenThisToolIsUsed != ToolType.ToolMAX)
        {
            Singleton<ToolManager>.Instance.GetToolFromType(_currentTutorial.FinishWhenThisToolIsUsed).OnToolUsedOverWoundEvent -= OnTutorialCompleted;
        }

        if (_currentTutorial.FinishOnTrayShown)
        {
            Singleton<ToolManager>.Instance.OnTrayShownEvent -= OnTutorialCompleted;
        }
    }

    //-------------------- CONVENIENCE METHODS -----------------------//
    private bool HasTutorialsRemaining()
    {
		// False both when no queue was created and when every step has been dequeued.
		return _remainingTutorials != null && _remainingTutorials.Count > 0;
    }
    
    private bool IsBodyPartTutorial()
    {
		// These checks read _currentTutorial, so they are only valid after InitializeNextTutorial
		// has set it.
		return _currentTutorial.BodyPartForTutorial != null;
    }

	private bool IsToolTutorial()
    {
		// ToolMAX marks that no tool is set.
		return _currentTutorial.ToolForTutorial != ToolType.ToolMAX;
    }

	private bool IsBodyLayerTutorial()
	{
		// Relies on BodyLayerForTutorial being a non-null array.
		return _currentTutorial.BodyLayerForTutorial.Length > 0;
	}

	/// <summary>
	/// Scene is waiting for user action on tutorial.
	/// </summary>
	public bool IsShowingTutorial()
	{
		return _isShowingTutorial;
	}

	/// <summary>
	/// User must not interact with wounds outside the tutorial.
	/// </summary>
	public void CheckWoundsStateInTutorial()
	{
		if (_currentTutorial.WoundsInTutorial.Length > 0)
		{
			BodyLayer layer = Singleton<BodyMapManager>.Instance.CurrentBodyPart.CurrentActiveLayer;
			// Passing false limits interaction to the wounds of this step.
			layer.UpdateWoundsInteractionState(_currentTutorial.WoundsInTutorial, false);
		}
	}
}
