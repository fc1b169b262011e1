/*
 * Drives the gameplay HUD: tool buttons, body-part selectors, progression bar, heart-rate monitor
 * readout and animator, tutorial panel, sparkle effect and end screens. Awake wires each tool
 * button's click to the matching ToolManager selection, keeps only the tools LevelConfigManager
 * allows, hides them, and collects the body-part buttons whose second persistent click target
 * exists. ResetProgressionBar must run before UpdateProgressionBar, and InitializeHRMValue before
 * UpdateHRMValue, since each sets the step or thresholds its update relies on. HRM threshold
 * crossings fire animator triggers and tell LevelConfigManager to switch music.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System;

public class HUDManager : Singleton<HUDManager>
{
    // IDs for the HRM Animator
    private const string _failFeedbackEndState = "Idle";
    /// <summary>
    /// Animator state names that ResumeHRMSFX matches against to pick one of the three loop sounds
    /// below; InitializeHRMValue starts the animator in the green one.
    /// </summary>
    private const string _HRMInitialStateName = "HRMGreen";
    private const string _HRMMediumStateName = "HRMYellow";
    private const string _HRMLowStateName = "HRMRed";
    private const string _HRMInitialStateSfx = "FeedbackHRMNormal";
    private const string _HRMMediumStateSfx = "FeedbackHRMSick";
    private const string _HRMLowStateSfx = "FeedbackHRMDanger";
    /// <summary>
    /// Animator triggers fired by UpdateHRMValue when the value crosses a threshold downward or
    /// upward.
    /// </summary>
    private const string _HRMFeedbackLowState = "GoToLowerHRMState";
    private const string _HRMFeedbackHighState = "GoToHigherHRMState";

    // End gameplay screens
    [SerializeField]
    public GameObject LevelCompleteScreen;
    [SerializeField]
    public GameObject GameOverScreen;

    // Gameplay Controller Scripts
    public PauseManager PauseManager;

    // Body parts
    [SerializeField]
    public List<Button> BodyParts = new List<Button>();

    // HUD texts
    [SerializeField]
    public Text HRMTime;
    public Text HRMValue;

    // HUD animators
    [SerializeField]
    public Animator HRMAnimator;
    [SerializeField]
    public Animator FailFeedback;

    // Game tools UI and info
    [SerializeField]
    public Canvas ToolsCanvas;
    [SerializeField]
    public Image LevelProgressionBar;
    [SerializeField]
    public TutorialPanel TutorialPanel;
    [SerializeField]
    public Animator TutorialAnimator;
    [SerializeField]
    public Transform TutorialIndicator;
    [SerializeField]
    public ToolButtons[] ToolButtons;
    [SerializeField]
    public Sprite DefaultToolFrame;
    [SerializeField]
    public Sprite UnavailableToolFrame;
    [SerializeField]
    public Sprite TutorialToolFrame;

    // Sparkles Effect
    [SerializeField]
    public Transform SparklesEffect;

    // Private members =========================================================
    private int _initialHRMVal;
    /// <summary>
    /// Value from the last update; threshold crossings are found by comparing it with the new
    /// value, so it must be refreshed after every change.
    /// </summary>
    private int _previousHRMVal;
    /// <summary>
    /// Thresholds set by InitializeHRMValue to a third and a half of the initial value.
    /// </summary>
    private int _HRMLowState;
    private int _HRMMedState;
    /// <summary>
    /// Tool button currently shown as selected and held non-interactable; it becomes interactable
    /// again when another tool is pressed or the tools are hidden.
    /// </summary>
    private Button _lastSelectedToolBtn;

    /// <summary>
    /// Only body parts whose button has a BodyPartManager as its second persistent click target;
    /// filled once in Awake.
    /// </summary>
    private List<BodyPartUIInfo> _bodyPartsInLevel = new List<BodyPartUIInfo>();
    /// <summary>
    /// Subset of ToolButtons allowed in this level; the toggle, tutorial and restore loops in this
    /// class walk only this list.
    /// </summary>
    private List<ToolButtons> _toolsInLevelButtons = new List<ToolButtons>();
    /// <summary>
    /// Every Image under ToolsCanvas, inactive ones included, faded together by ToggleToolsButtons.
    /// </summary>
    private List<Image> _toolCanvasImgs = new List<Image>();
    private int _toolCanvasImgsLen;
    private int _toolButtonsLen;

    /// <summary>
    /// Fill fraction added per healed wound state, the reciprocal of
    /// _progressionBarTotalWoundStates.
    /// </summary>
    private float _progressionBarAmountToChange;
    private int _progressionBarTotalWoundStates;

    // Events
    public event GenericDelegates.SimpleDelegate OnSparkleEffectFinishedEvent;


    //=============================================================================
    // Unity Methods
    void Awake()
    {
        // Configuration must come before the hide call, because ToggleToolsButtons loops over the
        // lists and counts that ConfigureToolsButtons fills.
        ConfigureToolsButtons();
        ToggleToolsButtons(false);

        ConfigureBodyPartsInLevel();
    }


    //=============================================================================
    // Private Methods
    private void ConfigureToolsButtons()
    {
        // Each listener resolves the ToolManager singleton only when clicked, not during Awake.
        // Tool types without a case get no listener but still go through the availability check
        // below.
        for (int i = 0, toolAmount = ToolButtons.Length; i < toolAmount; i++)
        {
            // Create delegates for the button OnClick event based on it's ToolType
            switch (ToolButtons[i].toolType)
            {
                case ToolType.ToolScalpel:
                    ToolButtons[i].toolButton.onClick.AddListener(() => { Singleton<ToolManager>.Instance.OnSelectedScalpel(); });
                    break;

                case ToolType.ToolLaser:
                    ToolButtons[i].toolButton.onClick.AddListener(() => { Singleton<ToolManager>.Instance.OnSelectedLaser(); });
                    break;

                case ToolType.ToolNeedle:
                    ToolButtons[i].toolButton.onClick.AddListener(() => { Singleton<ToolManager>.Instance.OnSelectedNeedle(); });
                    break;

                case ToolType.ToolIce:
                    ToolButtons[i].toolButton.onClick.AddListener(() => { Singleton<ToolManager>.Instance.OnSelectedIce(); });
                    break;

                case ToolType.ToolForceps:
                    ToolButtons[i].toolButton.onClick.AddListener(() => { Singleton<ToolManager>.Instance.OnSelectedForceps(); });
                    break;

                case ToolType.ToolSuction:
                    ToolButtons[i].toolButton.onClick.AddListener(() => { Singleton<ToolManager>.Instance.OnSelectedSuction(); });
                    break;

                case ToolType.ToolCottonBall:
                    ToolButtons[i].toolButton.onClick.AddListener(() => { Singleton<ToolManager>.Instance.OnSelectedCottonBall(); });
                    break;

                default:
                    break;
            }

            // Disable unavailable tools for current level
            if (Singleton<LevelConfigManager>.Instance.IsToolAvailableInLevel(ToolButtons[i].toolType))
            {
                // Kept tools are the only ones this class later toggles, highlights or restores;
                // unavailable ones are disabled with the unavailable frame.
                _toolsInLevelButtons.Add(ToolButtons[i]);
            }
            else
            {
                DisableToolButton(ToolButtons[i]);
            }
        }

        // Store all tool canvas images to toggle when needed
        _toolCanvasImgs.AddRange(ToolsCanvas.GetComponentsInChildren<Image>(true));
        // Counts are cached here and used as loop bounds from now on, so the lists must not change
        // size after Awake.
        _toolCanvasImgsLen = _toolCanvasImgs.Count;

        _toolButtonsLen = _toolsInLevelButtons.Count;
    }

    /// <summary>
    /// A body part is treated as in the level only when its button has at least two persistent
    /// onClick entries and the second has a target. Failing parts have their indicator and parent
    /// HUD object hidden. The rest get a BodyPartUIInfo holding the button, its parent object, and
    /// the checkmark and indicator from the HUDBodyPartsData found in the parents.
    /// </summary>
    private void ConfigureBodyPartsInLevel()
    {
        for (int i = 0; i < BodyParts.Count; i++)
        {
            // Find body parts that are available in this level and disable those that are not
            if (BodyParts[i].onClick.GetPersistentEventCount() <= 1 || BodyParts[i].onClick.GetPersistentTarget(1) == null)
            {
                BodyParts[i].GetComponentInParent<HUDBodyPartsData>().ObjectIndicator.SetActive(false);
                BodyParts[i].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                BodyPartUIInfo currBodyPartInfo = new BodyPartUIInfo();
                // Direct cast: a second target that is not a BodyPartManager throws
                // InvalidCastException here.
                currBodyPartInfo.bodyPart = (BodyPartManager)BodyParts[i].onClick.GetPersistentTarget(1);
                currBodyPartInfo.bodyPartHudObj = BodyParts[i].transform.parent.gameObject;
                currBodyPartInfo.bodyPartButton = BodyParts[i];

                HUDBodyPartsData bodyPartData = BodyParts[i].GetComponentInParent<HUDBodyPartsData>();
                currBodyPartInfo.bodyPartCheckmarkObj = bodyPartData.ObjectCheck;
                currBodyPartInfo.bodyPartIndicatorObj = bodyPartData.ObjectIndicator;

                _bodyPartsInLevel.Add(currBodyPartInfo);
            }
        }
    }

    /// <summary>
    /// Hides every body-part selector and indicator; ShowRemainingBodyParts brings them back.
    /// </summary>
    public void OnPressedBodyPart()
    {
        HideAllBodyParts();
    }

    /// <summary>
    /// Reactivates every in-level selector. Healed parts show the checkmark, hide the indicator and
    /// refuse clicks. Unhealed ones show the indicator and accept clicks, and their checkmark is
    /// left as it was.
    /// </summary>
    public void ShowRemainingBodyParts()
    {
        for (int i = 0, amountBodyParts = _bodyPartsInLevel.Count; i < amountBodyParts; i++)
        {
            _bodyPartsInLevel[i].bodyPartHudObj.SetActive(true);

            if (_bodyPartsInLevel[i].bodyPart.IsHealed)
            {
                _bodyPartsInLevel[i].bodyPartCheckmarkObj.SetActive(true);
                _bodyPartsInLevel[i].bodyPartIndicatorObj.SetActive(false);
                _bodyPartsInLevel[i].bodyPartButton.interactable = false;
            }
            else
            {
                _bodyPartsInLevel[i].bodyPartIndicatorObj.SetActive(true);
                _bodyPartsInLevel[i].bodyPartButton.interactable = true;
            }
        }
    }

    /// <summary>
    /// Checkmarks and interactable flags are left untouched; the next ShowRemainingBodyParts resets
    /// them.
    /// </summary>
    private void HideAllBodyParts()
    {
        for (int i = 0, amountBodyParts = _bodyPartsInLevel.Count; i < amountBodyParts; i++)
        {
            _bodyPartsInLevel[i].bodyPartHudObj.SetActive(false);
            _bodyPartsInLevel[i].bodyPartIndicatorObj.SetActive(false);
        }
    }

    /// <summary>
    /// Among unhealed parts, keeps only the given one clickable and indicated. Healed parts are
    /// skipped, so they stay as ShowRemainingBodyParts left them. HUD objects are not activated
    /// here.
    /// </summary>
    public void ShowOnlyBodyPart(BodyPartManager bodyPartToShow)
    {
        for (int i = 0, amountBodyParts = _bodyPartsInLevel.Count; i < amountBodyParts; i++)
        {
            if (_bodyPartsInLevel[i].bodyPart.IsHealed)
            {
                continue;
            }

            // With null, no part matches, so every unhealed part is locked and its indicator
            // hidden.
            bool areSameBodyPart = _bodyPartsInLevel[i].bodyPart == bodyPartToShow;

            _bodyPartsInLevel[i].bodyPartButton.interactable = areSameBodyPart;
            _bodyPartsInLevel[i].bodyPartIndicatorObj.SetActive(areSameBodyPart);
        }
    }

    public void OnPressedBackButton()
    {
        PauseManager.OnPressedPause(null);
    }

    /// <summary>
    /// Holds only one tool button non-interactable at a time, to mark it as selected. It restores
    /// the previous button first, then starts the sparkle effect on the new one.
    /// </summary>
    public void OnPressedTool(Button selectedTool)
    {
        // Enable the previous selected tool button, if any.
        if (_lastSelectedToolBtn != null)
        {
            _lastSelectedToolBtn.interactable = true;
        }

        // Disable the currently selected tool button
        selectedTool.interactable = false;

        ToggleSparkleEffect(selectedTool, true);

        _lastSelectedToolBtn = selectedTool;
    }

    /// <summary>
    /// Switches the Button components of in-level tools on or off through enabled, not
    /// interactable. It cross-fades every canvas image to alpha 1 or 0 over fadeTime seconds; with
    /// the default 0 the change is immediate. Hiding also makes the last selected button
    /// interactable again but keeps it as _lastSelectedToolBtn.
    /// </summary>
    public void ToggleToolsButtons(bool show, float fadeTime = 0)
    {
        // Toggle buttons
        for (int i = 0; i < _toolButtonsLen; i++)
        {
            _toolsInLevelButtons[i].toolButton.enabled = show;
        }

        // Fade by alpha
        float alphaAmount = show ? 1 : 0;
        for (int i = 0; i < _toolCanvasImgsLen; i++)
        {
            // The false argument makes the fade follow Time.timeScale, so it does not progress
            // while the game's time is scaled to zero.
            _toolCanvasImgs[i].CrossFadeAlpha(alphaAmount, fadeTime, false);
        }

        // Enable the previous selected tool button, if any.
        if (!show && _lastSelectedToolBtn != null)
        {
            _lastSelectedToolBtn.interactable = true;
        }
    }

    /// <summary>
    /// Clears both enabled and interactable, so the button ignores clicks, and swaps its frame to
    /// the unavailable sprite.
    /// </summary>
    public void DisableToolButton(ToolButtons button)
    {
        button.toolButton.enabled = false;
        button.toolButton.interactable = false;
        button.toolFrameIcon.sprite = UnavailableToolFrame;
    }

    /// <summary>
    /// Empties the bar and derives the step from the current body part's total states to heal: 4
    /// states give a step of 0.25. A total of zero gives an infinite step, because float division
    /// does not throw.
    /// </summary>
    public void ResetProgressionBar()
    {
        LevelProgressionBar.fillAmount = 0;

        // Calculate amount of step for the progression bar
        _progressionBarTotalWoundStates = Singleton<BodyMapManager>.Instance.CurrentBodyPart.GetTotalStatesToHeal();
        _progressionBarAmountToChange = 1.0f / _progressionBarTotalWoundStates;
    }

    /// <summary>
    /// Without afterWoundCreated, each call advances the bar by one step for a healed state. With
    /// it, newStates are added to the total and the fill is rescaled so the healed count stays the
    /// same.
    /// </summary>
    public void UpdateProgressionBar(bool afterWoundCreated, int newStates = 0)
    {
        if (afterWoundCreated)
        {
            float prevAmountToChange = _progressionBarAmountToChange;

            _progressionBarTotalWoundStates += newStates;
            _progressionBarAmountToChange = 1.0f / _progressionBarTotalWoundStates;

            // Example: 4 states at fill 0.5 (2 healed); adding 4 makes the step 0.125 and the fill
            // 0.5 * 0.125 / 0.25 = 0.25, still two steps.
            LevelProgressionBar.fillAmount = (LevelProgressionBar.fillAmount * _progressionBarAmountToChange) / prevAmountToChange;
        }
        else
        {
            LevelProgressionBar.fillAmount += _progressionBarAmountToChange;
        }
    }

    /// <summary>
    /// Uses only the Minutes and Seconds components, so hours are dropped and fractions truncated:
    /// 3725 seconds shows 2 minutes and 5 seconds.
    /// </summary>
    public void UpdateHRMTime(float seconds)
    {
        TimeSpan currSeconds = TimeSpan.FromSeconds(seconds);
        HRMTime.text = string.Format(GlobalConstants.LEVEL_TIME_FORMAT, currSeconds.Minutes, currSeconds.Seconds);
    }

    /// <summary>
    /// Seeds the previous value and both thresholds that the crossing checks compare against, and
    /// resets the animator to green.
    /// </summary>
    public void InitializeHRMValue(int initialValue)
    {
        HRMValue.text = initialValue.ToString();

        _initialHRMVal = initialValue;
        _previousHRMVal = initialValue;
        // Integer division: an initial 100 gives low 33 and medium 50; an initial 1 gives 0 for
        // both.
        _HRMLowState = _initialHRMVal / 3;
        _HRMMedState = _initialHRMVal / 2;

        HRMAnimator.Play(_HRMInitialStateName);
    }

    /// <summary>
    /// The isIncreasing flag, not the sign of the change, selects which direction is tested. A drop
    /// across both thresholds fires one trigger, for example 60 to 30 with thresholds 50 and 33.
    /// Low music starts only at or below the low threshold. Any upward crossing, the medium one
    /// included, switches back to normal music.
    /// </summary>
    public void UpdateHRMValue(int newValue, bool isIncreasing)
    {
        if (!isIncreasing && 
            (ReachedLowerHRMStage(newValue, _HRMMedState) || 
             ReachedLowerHRMStage(newValue, _HRMLowState)))
        {
            HRMAnimator.SetTrigger(_HRMFeedbackLowState);

            // Reached Low Hrm State, notify gameLogic to update music
            if (newValue <= _HRMLowState)
            {
                Singleton<LevelConfigManager>.Instance.OnHRMStateChange(true);
            }
        }
        else if (isIncreasing && 
                 (ReachedHigherHRMStage(newValue, _HRMMedState) || 
                  ReachedHigherHRMStage(newValue, _HRMLowState)))
        {
            HRMAnimator.SetTrigger(_HRMFeedbackHighState);

            // Notify gameLogic to update music
            Singleton<LevelConfigManager>.Instance.OnHRMStateChange(false);
        }

        HRMValue.text = newValue.ToString();
        // Stored after the checks, which need the old value.
        _previousHRMVal = newValue;
    }

    /// <summary>
    /// True only on the update that moves from above the threshold to at or below it, so further
    /// drops below it do not fire again.
    /// </summary>
    private bool ReachedLowerHRMStage(int newHRMValue, int HRMStateToCheck)
    {
        if (_previousHRMVal > HRMStateToCheck && newHRMValue <= HRMStateToCheck)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Mirror of the lower check: it tests a move from at or below the threshold to above it, so a
    /// value equal to the threshold counts as below.
    /// </summary>
    private bool ReachedHigherHRMStage(int newHRMValue, int HRMStateToCheck)
    {
        if (_previousHRMVal <= HRMStateToCheck && newHRMValue > HRMStateToCheck)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Replays the loop sound that matches the animator's current layer-0 state; if that state is
    /// none of the three, nothing plays.
    /// </summary>
    public void ResumeHRMSFX()
    {
        if (HRMAnimator.GetCurrentAnimatorStateInfo(0).IsName(_HRMInitialStateName))
        {
            Singleton<SfxManager>.Instance.Play(_HRMInitialStateSfx);
        }
        else if (HRMAnimator.GetCurrentAnimatorStateInfo(0).IsName(_HRMMediumStateName))
        {
            Singleton<SfxManager>.Instance.Play(_HRMMediumStateSfx);
        }
        else if (HRMAnimator.GetCurrentAnimatorStateInfo(0).IsName(_HRMLowStateName))
        {
            Singleton<SfxManager>.Instance.Play(_HRMLowStateSfx);
        }
    }

    public void ToggleFeedback(bool toggle)
    {
        FailFeedback.gameObject.SetActive(toggle);
    }

    /// <summary>
    /// At the sparkle animation's end: hides the effect and raises OnSparkleEffectFinishedEvent.
    /// </summary>
    public void ToggleSparkleEffect()
    {
        ToggleSparkleEffect(null, false);
    }

    /// <summary>
    /// Starts the effect on the pressed button.
    /// </summary>
    public void ToggleSparkleEffect(Button button)
    {
        ToggleSparkleEffect(button, true);
    }

    /// <summary>
    /// The finish event fires only when the effect is disabled and has subscribers, so
    /// OnPressedTool, which enables it, never raises it.
    /// </summary>
    public void ToggleSparkleEffect(Button button, bool enable)
    {
        UIScreen.ToggleEffect(SparklesEffect, button, enable);

        if (!enable && OnSparkleEffectFinishedEvent != null)
        {
            OnSparkleEffectFinishedEvent();
        }
    }

    public void ToggleGameOverScreen(bool show)
    {
        GameOverScreen.SetActive(show);
    }

    public void ToggleLevelCompleteScreen(bool show)
    {
        LevelCompleteScreen.SetActive(show);
    }

    /// <summary>
    /// GameOverScreen wins if both are active; activeInHierarchy also requires every parent to be
    /// active.
    /// </summary>
    public GameObject GetCurrentActiveScreen()
    {
        if (GameOverScreen.activeInHierarchy)
        {
            return GameOverScreen;
        }
        else if (LevelCompleteScreen.activeInHierarchy)
        {
            return LevelCompleteScreen;
        }

        return null;
    }

    //=============================================================================
    // Tutorial mode
    public void OnToggleTutorial(bool show, string localizationTermToUse = null)
    {
        // The term is set even when hiding, so the text can change during the out animation; a
        // null or empty term keeps the current text.
        if (string.IsNullOrEmpty(localizationTermToUse) == false)
        {
            TutorialPanel.tutorialTextLocalization.SetTerm(localizationTermToUse);
        }

        // Showing activates the container at once; hiding only starts the out animation, and
        // OnTutorialOutDone deactivates the container afterwards.
        if (show)
        {
            TutorialPanel.tutorialContainer.SetActive(show);
        }
        else
        {
            TutorialAnimator.SetTrigger(GlobalConstants.TUTORIAL_ANIMATION_OUT_STATE);
        }
    }

    public void OnTutorialOutDone()
    {
        TutorialPanel.tutorialContainer.SetActive(false);
    }

    /// <summary>
    /// Only the named tool can be clicked. It gets the tutorial frame and the indicator is moved
    /// onto it. Every other in-level tool is disabled and shown with the unavailable frame. If the
    /// tool is not in the level, all are disabled and the indicator is left as it was.
    /// </summary>
    public void OnToggleToolTutorial(ToolType toolInTutorial)
    {
        for (int i = 0; i < _toolButtonsLen; i++)
        {
            if (_toolsInLevelButtons[i].toolType == toolInTutorial)
            {
                _toolsInLevelButtons[i].toolButton.enabled = true;
                _toolsInLevelButtons[i].toolFrameIcon.sprite = TutorialToolFrame;

                TutorialIndicator.position = _toolsInLevelButtons[i].toolButton.transform.position;
                ToggleToolIndicator(true);
            }
            else
            {
                _toolsInLevelButtons[i].toolButton.enabled = false;
                _toolsInLevelButtons[i].toolFrameIcon.sprite = UnavailableToolFrame;
            }
        }
    }

    public void ToggleToolIndicator(bool enable)
    {
        TutorialIndicator.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Undoes tutorial and selection looks: every in-level tool becomes enabled, interactable and
    /// default-framed, and the indicator is hidden. _lastSelectedToolBtn is not cleared.
    /// </summary>
    public void RestoreTools()
    {
        for (int i = 0; i < _toolButtonsLen; i++)
        {
            _toolsInLevelButtons[i].toolButton.interactable = true;
            _toolsInLevelButtons[i].toolButton.enabled = true;
            _toolsInLevelButtons[i].toolFrameIcon.sprite = DefaultToolFrame;
        }

        ToggleToolIndicator(false);
    }

}

/// <summary>
/// Per-body-part references gathered once in ConfigureBodyPartsInLevel, so the show and hide
/// methods need no further lookups.
/// </summary>
public class BodyPartUIInfo
{
    public BodyPartManager bodyPart;
    public GameObject bodyPartHudObj;
    public GameObject bodyPartCheckmarkObj;
    public GameObject bodyPartIndicatorObj;
    public Button bodyPartButton;
}

/// <summary>
/// Serializable so the ToolButtons array can be filled in the Inspector; it pairs a tool type with
/// its button and with the frame image whose sprite the HUD swaps.
/// </summary>
[Serializable]
public class ToolButtons
{
    public ToolType toolType;
    public Button toolButton;
    public Image toolFrameIcon;
}

/// <summary>
/// Container toggled by the tutorial methods, plus the I2 Localize component whose term sets the
/// tutorial text.
/// </summary>
[Serializable]
public class TutorialPanel
{
    public GameObject tutorialContainer;
    public I2.Loc.Localize tutorialTextLocalization;
}
