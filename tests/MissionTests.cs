using System.Collections.Generic;
using Xunit;

public class MissionTests
{
    [Fact]
    public void CompletionCountsAndSwimOutsFollowTheSavedGoals()
    {
        var mission = new Mission();
        var chapter = new ChapterMission(1);
        for (int levelNumber = 1; levelNumber <= 2; levelNumber++)
        {
            var level = new LevelMission(levelNumber);
            level.AddGoal(levelNumber * 10);
            level.AddGoal(levelNumber * 10 + 1);
            chapter.AddLevel(level);
        }
        mission.AddChapter(chapter);

        mission.SetCompletedGoals(1, 1, new List<int> { 10, 11 });
        Assert.Equal(4, mission.GetNumberOfGoalsInChapter(1));
        Assert.Equal(2, mission.GetNumberOfGoalsCompletedInChapter(1));
        Assert.False(mission.UserHasCompletedEverySwimOutGoalInChapter(1));
        Assert.Single(mission.GetUserMissionCompletion());

        // unknown goals of an older save are skipped when a mismatch is possible
        mission.SetCompletedGoals(1, 2, new List<int> { 20, 99 }, true);
        Assert.True(mission.UserHasCompletedEverySwimOutGoalInChapter(1));
        Assert.Equal(3, mission.GetNumberOfGoalsCompletedInChapter(1));
    }
}
