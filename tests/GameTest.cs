using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scenes from its typed commands, with a profile file of the test's own; the
/// game's log is kept in Log, and no script may throw.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Prefs = Path.GetTempFileName();
    readonly StringWriter _log = new StringWriter();
    readonly TextWriter _console = Console.Out;

    protected GameTest()
    {
        File.Delete(Prefs);
        Console.SetOut(_log);
        UnityEngine.Advertisements.Advertisement.TestResult = UnityEngine.Advertisements.ShowResult.Finished;
        UnityEngine.Advertisements.Advertisement.TestReady = true;
    }

    protected string Log { get { return _log.ToString(); } }

    protected void Start(SystemLanguage language = SystemLanguage.English)
    {
        Host.Start(Prefs, language);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Execute(command);
    }

    protected void ToMainMenu(SystemLanguage language = SystemLanguage.English)
    {
        Start(language);
        Run("wait 3");
    }

    protected void ToLevelSelection()
    {
        ToMainMenu();
        Run("click Play", "wait 1", "click Easy", "wait 3");
    }

    /// <summary>From the main menu, through the patient's story, into the level.</summary>
    protected void ToLevel(int level, bool unlockAll = true)
    {
        ToLevelSelection();
        if (unlockAll) Run("click UnlockAll");
        Run("click Patient" + level + "Button", "wait 2", "click ContinueStory", "wait 1", "click ContinueStory", "wait 3");
        Assert.Equal(level, Application.loadedLevel);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static string Text(string name) { return Find(name).GetComponent<UnityEngine.UI.Text>().text; }

    public void Dispose()
    {
        Console.SetOut(_console);
        File.Delete(Prefs);
        Assert.Empty(Engine.Errors);
    }
}
