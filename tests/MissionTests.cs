using System.Collections.Generic;
using Xunit;

public class MissionTests
{
    [Fact]
    public void UnknownGoalsOfAnOlderSaveAreSkipped()
    {
        var level = new LevelMission(1);
        level.AddGoal(10);
        level.AddGoal(11);
        var chapter = new ChapterMission(1);
        chapter.AddLevel(level);
        var mission = new Mission();
        mission.AddChapter(chapter);

        // 99 is no goal of the level and is skipped, so only 10 counts
        mission.SetCompletedGoals(1, 1, new List<int> { 10, 99 }, true);
        Assert.Equal(1, mission.GetNumberOfGoalsCompletedInChapter(1));
    }
}
