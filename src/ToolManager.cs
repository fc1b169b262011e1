/*
 * Tracks which tool is equipped and moves its own transform to follow the pointer. HUD tool
 * buttons call the OnSelected methods, which all go through OnSelectedTool. Selecting a different
 * tool unequips the old one, equips the new one and raises OnToolSelected; reselecting the current
 * tool does nothing. Pointer tracking runs on GameLogic.onGameUpdate while the component is
 * enabled, and it relies on Start having cached the transform and the main camera.
 */
using UnityEngine;

public class ToolManager : Singleton<ToolManager> 
{
    public ToolLaser ToolLaser;
    public ToolCottonBall ToolCottonBall;
    public ToolIce ToolIce;
    public ToolNeedle ToolNeedle;
    public ToolSuction ToolSuction;
    public ToolForceps ToolForceps;
    public ToolScalpel ToolScalpel;

    private Tool _currentSelectedTool;
    private Transform _cachedTransform;
    private Camera _cachedCamera;

    public event GenericDelegates.SimpleDelegate OnToolSelected;
    public event GenericDelegates.SimpleDelegate OnTrayShownEvent;

    public Transform CachedTransform
    {
        get
        {
            return _cachedTransform;
        }
    }


    // Unity Methods ============================================================
    void Start()
    {
        _cachedTransform = transform;
        _cachedCamera = Camera.main;
    }

    void OnEnable()
    {
        GameLogic.onGameUpdate += OnUpdate;
    }

    void OnDisable()
    {
        GameLogic.onGameUpdate -= OnUpdate;
    }

    private void OnUpdate()
    {
        // Input.mousePosition has z 0, so the result lies in the camera's own plane, taking the
        // camera's z.
        _cachedTransform.position = _cachedCamera.ScreenToWorldPoint(Input.mousePosition);
    }


    // Tools methods ============================================================
    public void OnSelectedLaser()
    {
        OnSelectedTool(ToolLaser);
    }

    public void OnSelectedCottonBall()
    {
        OnSelectedTool(ToolCottonBall);
    }

    public void OnSelectedIce()
    {
        OnSelectedTool(ToolIce);
    }

    public void OnSelectedScalpel()
    {
        OnSelectedTool(ToolScalpel);
    }

    public void OnSelectedNeedle()
    {
        OnSelectedTool(ToolNeedle);
    }

    public void OnSelectedForceps()
    {
        OnSelectedTool(ToolForceps);
    }

    public void OnSelectedSuction()
    {
        OnSelectedTool(ToolSuction);
    }

    private void OnSelectedTool(Tool tool)
    {
        // Reselecting the equipped tool is a no-op, so OnEquipped does not run twice in a row for
        // the same tool.
        if (_currentSelectedTool != tool)
        {
            if (_currentSelectedTool != null)
            {
                // Unequip the current tool if we are selecting another one
                _currentSelectedTool.OnUnequipped();
            }

            _currentSelectedTool = tool;
            tool.OnEquipped();
            
            if (OnToolSelected != null)
            {
                OnToolSelected();
            }
        }
    }

    /// <summary>
    /// With waitForToolEnd and the forceps equipped, this only flags the forceps to unequip once
    /// their treatment ends, and the selection stays set. Otherwise it unequips the tool and clears
    /// the selection, so the next pick re-equips it even if it is the same tool.
    /// </summary>
    public void ForceUnequipCurrentTool(bool waitForToolEnd = false)
    {
        if (_currentSelectedTool != null)
        {
            if (waitForToolEnd && _currentSelectedTool.ToolType == ToolType.ToolForceps)
            {
                ToolForceps.UnequipAfterTreatmentFinished = true;
            }
            else
            {
                _currentSelectedTool.OnUnequipped();
                _currentSelectedTool = null;
            }            
        }
    }

    /// <summary>
    /// Makes the equipped tool act as if input was released; with no tool equipped, nothing
    /// happens.
    /// </summary>
    public void ForceInputReleaseCurrentTool()
    {
        if (_currentSelectedTool != null)
        {
            _currentSelectedTool.OnInputReleased();
        }
    }

    /// <summary>
    /// Returns null for any type without a case.
    /// </summary>
    public Tool GetToolFromType(ToolType tooltype)
    {
        switch (tooltype)
        {
            case ToolType.ToolScalpel:
                return ToolScalpel;

            case ToolType.ToolLaser:
                return ToolLaser;

            case ToolType.ToolNeedle:
                return ToolNeedle;

            case ToolType.ToolIce:
                return ToolIce;

            case ToolType.ToolForceps:
                return ToolForceps;

            case ToolType.ToolSuction:
                return ToolSuction;

            case ToolType.ToolCottonBall:
                return ToolCottonBall;

            default:
                return null;
        }
    }

    /// <summary>
    /// Forwards the tray-in animation end to the forceps only when they are equipped, then raises
    /// OnTrayShownEvent in either case.
    /// </summary>
    public void OnAnimationTrayInDone()
    {
        if (_currentSelectedTool != null && _currentSelectedTool.ToolType == ToolType.ToolForceps)
        {
            ToolForceps.OnAnimationTrayInDone();
        }

        if (OnTrayShownEvent != null)
        {
            OnTrayShownEvent();
        }
    }

}
