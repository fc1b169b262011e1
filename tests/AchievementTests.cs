/*
 * Checks that an Achievement made with 3 and 5 is not completed at 3 or after an update to 4,
 * becomes completed after an update to 5 and stays completed after an update to 0, and that one
 * made with 10 and 10 is completed at once.
 */
using Xunit;

public class AchievementTests
{
    [Fact]
    public void CompletesAtTheTargetAndStaysCompleted()
    {
        Achievement award = new Achievement("award1", 3, 5);
        Assert.False(award.IsAchievementCompleted());

        award.updateAchievement(4);
        Assert.False(award.IsAchievementCompleted());

        award.updateAchievement(5);
        Assert.True(award.IsAchievementCompleted());

        award.updateAchievement(0);
        Assert.True(award.IsAchievementCompleted());
        Assert.True(new Achievement("award2", 10, 10).IsAchievementCompleted());
    }
}
