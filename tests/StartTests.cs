/*
 * Starts at scene 0 and checks that the loading bar is animating out at 0.55 s and the main menu
 * and profile manager exist 2 s later.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheIntroLoadsTheMainMenuThroughTheLoadingBar()
    {
        Start();
        Assert.Equal(0, Application.loadedLevel);
        Run("wait 0.55");
        Assert.Equal("LoadingBarOut", Find("LoadingBar").GetComponent<Animator>().CurrentState);

        Run("wait 2");

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.NotNull(Find("MainMenu"));
        Assert.NotNull(ProfileManager.Instance);
    }
}
