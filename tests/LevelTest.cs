using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Plays a level of the example with the tools, as a player would.</summary>
public abstract class LevelTest : GameTest
{
    protected void InArm(int level = 2)
    {
        ToLevel(level);
        Run("click Btn_Arm", "wait 1");
    }

    /// <summary>Selects the tool (if not already in hand), touches the point, holds, releases.</summary>
    protected void Use(string tool, float x, float y, float seconds = 0.1f)
    {
        Run("click Btn_" + tool, Invariant("touch {0} {1}", x, y), Invariant("wait {0}", seconds), "release");
    }

    protected void Drag(string tool, float x, float y, float toX, float toY)
    {
        Run("click Btn_" + tool, Invariant("touch {0} {1}", x, y), Invariant("move {0} {1}", toX, toY), "wait 0.2", "release");
    }

    protected void Stitch(float x, float y)
    {
        Run("click Btn_ToolNeedle");
        foreach (float dy in new[] { -0.4f, 0, 0.4f }) Run(Invariant("touch {0} {1}", x, y + dy), "release");
    }

    static string Invariant(string format, params object[] args) { return string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args); }

    /// <summary>The active, unhealed wound whose position is that point.</summary>
    protected static Wound WoundAt(float x, float y)
    {
        return Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Wound>())
            .FirstOrDefault(w => !w.IsHealed() && Vector3.Distance(w.transform.position, new Vector3(x, y, 0)) < 0.01f);
    }

    protected static WoundTypeId? TypeAt(float x, float y)
    {
        Wound wound = WoundAt(x, y);
        return wound == null ? (WoundTypeId?)null : wound.woundType;
    }

    protected static float Progress { get { return HUDManager.Instance.LevelProgressionBar.fillAmount; } }

    /// <summary>Every wound of the arm's skin, each with its tools in turn.</summary>
    protected void HealArm()
    {
        Use("ToolIce", -6, -2, 2);
        Use("ToolIce", -4, -2, 2);
        Use("ToolLaser", -2, -2);
        Use("ToolLaser", 0, -2);
        Use("ToolSuction", 2, -2, 3);
        Drag("ToolForceps", 4, -2, 0, 1.8f);
        Run("wait 1.5");
        FinishArm();
    }

    /// <summary>After the splinter's object is out: the rest of the arm.</summary>
    protected void FinishArm()
    {
        Use("ToolSuction", 4, -2, 3);
        Stitch(4, -2);
        Use("ToolScalpel", 6, -2);
        Use("ToolSuction", 6, -2, 3);
        Use("ToolIce", 6, -2, 2);
        Use("ToolLaser", 4, -2);
        Use("ToolLaser", 6, -2);
        foreach (float x in new[] { 0f, 4, 6 }) Use("ToolCottonBall", x, -2, 2);
        Run("wait 3");
    }

    /// <summary>The chest: the scalpel path, the organ transplant inside, then the cut's wound.</summary>
    protected void HealChest()
    {
        OpenChest();
        Drag("ToolForceps", 0, 0, 0, 1.8f);
        Run("wait 2");
        Drag("ToolForceps", 0, 1.8f, 0, 0);
        Run("wait 3");
        Stitch(0, -2);
        Use("ToolLaser", 0, -2);
        Use("ToolCottonBall", 0, -2, 2);
        Run("wait 4");
    }

    /// <summary>The chest's bruise, its scalpel path, then the cuts around the heart.</summary>
    protected void OpenChest()
    {
        Run("click Btn_Chest", "wait 1.5");
        Use("ToolIce", -4, -2, 2);
        Run("wait 1");
        CutPath();
        foreach (float[] cut in new[] { new[] { -0.9f, 0.9f }, new[] { 0.9f, 0.9f }, new[] { 0, -0.9f } }) Use("ToolScalpel", cut[0], cut[1], 0);
    }

    protected void CutPath()
    {
        Run("click Btn_ToolScalpel", "touch -1 -2", "wait 0.1", "move 0 -2", "wait 0.1", "move 1 -2", "wait 0.1", "release", "wait 2");
    }
}
