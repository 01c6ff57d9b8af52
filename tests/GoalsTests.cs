/*
 * Plays shipped levels through the TestGame helpers and checks goal indicators, the objectives
 * panel, the win screen and its buttons, the chapter achievement, the rating request, the in-game
 * menu, the ball tutorial and the next-level routing. Each test opens a game in a using block,
 * sends key, click, button, swipe and wait commands, and then reads named scene objects, sprite
 * names, label text and saved user data. The optional third argument to PlayLevel prepares the
 * saved data, either Completed(...) or a lambda that also sets counters. Most checks only hold
 * after the waits before them, so the wait lengths are part of each check.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// Goals, the win screen, achievements, rating, in-game menu and tutorials, played on the shipped levels.
public class GoalsTests
{
    [Fact]
    public void GoalIndicatorsFollowThePickUpsAndTheObjectivesPanelShowsThem()
    {
        // Goal 1030 is seeded as completed, which is why the first indicator already reads
        // GoalCompleted before any move while the other two depend on this play.
        using (var game = PlayLevel(1, 3, Completed(1030)))
        {
            // The indicators follow the level's goal order. Before any move the third goal already
            // predicts success, and it keeps that prediction until a move breaks it.
            Assert.Equal(new[] { "GoalCompleted", "GoalUnknown", "GoalWillSucceed" }, Indicators());
            // a duck of two, then the forbidden bottle, then the second duck
            game.Run(Moves("DownArrow", "DownArrow", "RightArrow", "RightArrow", "UpArrow"));
            // Holding one duck of the two needed leaves the second goal Unknown. Picking up the
            // bottle turns the third goal to GoalWillFail.
            Assert.Equal(new[] { "GoalCompleted", "GoalUnknown", "GoalWillFail" }, Indicators());
            game.Run(Moves("DownArrow", "RightArrow"));
            // The second duck completes the count of two, so the second goal now predicts success.
            // The third goal stays failed, because a broken goal does not recover.
            Assert.Equal(new[] { "GoalCompleted", "GoalWillSucceed", "GoalWillFail" }, Indicators());

            // The half-second wait lets the objectives panel appear before its labels are read.
            game.Run("key O", "wait 0.5");
            Assert.Equal("I - 3", Label("ObjectivesLevelNumberText"));
            Assert.Equal("SwimOutCompleted", GameObject.Find("SwimOutCompletionImage").GetComponent<Image>().sprite.name);
            Transform rows = GameObject.Find("GoalsPanel").transform;
            // Only the first two rows are read. The duck row shows its count badge of 2. The
            // bottle row has no active badge, so Row leaves its middle field empty, which produces
            // the double space.
            Assert.Equal(new[] { "Aim_Duck 2 GoalWillSucceed", "Aim_Bottle  GoalWillFail" }, Enumerable.Range(0, 2).Select(i => Row(rows.GetChild(i))));
            // The Objectives action toggles the panel closed again.
            game.Run("button Objectives", "wait 0.5");
            Assert.Null(GameObject.Find("ObjectivesPanel"));
            // RightArrow is pressed while the panel is open and still moves the hero to (4,1), so
            // the open panel does not swallow play input.
            game.Run("click ObjectivesButton", "wait 0.5", "key RightArrow", "wait 1.5");
            Assert.Equal("(4,1)", Manager.HeroController.CurrentCoordinates.ToString());
            game.Run("click ObjectivesBackground", "wait 0.5");
            Assert.Null(GameObject.Find("ObjectivesPanel"));
        }
    }

    [Theory]
    [InlineData(1, 2, "InfoNextButton")]
    [InlineData(1, 2, "InfoLevelSelectButton")]
    [InlineData(2, 1, "InfoRestartButton")]
    public void WinningSavesTheNewGoalsAndTheWinScreenLeadsOn(int chapter, int level, string button)
    {
        using (var game = PlayLevel(chapter, level))
        {
            game.Run(Moves(Enumerable.Repeat("RightArrow", 7).ToArray()));
            // In this data set the Next button appears only on chapter 1's win screen. The row for
            // 2-1 finds none.
            Assert.Equal(chapter == 1, GameObject.Find("InfoNextButton") != null);
            // the next chapter's number after a chapter's last level only (2-1), none mid-chapter (1-2)
            Assert.Equal(chapter == 1 ? null : "III", GameObject.Find("NextChapterText")?.GetComponent<Text>().text);
            // The win animation's sprite name is read before and after 1.5 s. The name must
            // change, which shows that the animation is advancing frames and not stuck on one.
            Image win = GameObject.Find("AnimationWin").GetComponent<Image>();
            string frame = win.sprite.name;
            game.Run("wait 1.5");
            Assert.NotEqual(frame, win.sprite.name);

            // Seven seconds covers the fade and the load of whichever scene the button leads to.
            game.Run("click " + button, "wait 7");
            if (button == "InfoLevelSelectButton")
            {
                // Child 1 of LevelsPanel is level 2. Both of its icons being completed shows that
                // the win saved every goal of 1-2.
                Transform levelTwo = GameObject.Find("LevelsPanel").transform.GetChild(1);
                Assert.Equal(new[] { "GoalCompleted", "GoalCompleted" }, Sprites(levelTwo.Find("ObjectivesPanel")));
                Assert.Equal("2/10", Label("ObjectivesCounterText"));
            }
            else
            {
                // The first GameScene load is this level. The second comes from Next or Restart,
                // so exactly two loads are expected.
                Assert.Equal(2, Regex.Matches(game.Log, "Loaded scene GameScene").Count);
                // Next from 1-2 opens 1-3, and Restart from 2-1 reopens 2-1.
                Assert.Equal(chapter == 1 ? "I - 3" : "II - 1", Label("LevelNumberText"));
            }
        }
    }

    [Fact]
    public void SwimmingOutOfAChaptersLastLevelCompletesItsAchievementOnce()
    {
        using (var game = PlayLevel(1, 2, Completed(1010, 1030, 1040, 1050)))
        {
            // past the move limit: that goal fails, and the win saves only the swim-out
            game.Run(Moves("UpArrow", "DownArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow"));
            // The saved map keeps Unknown for the goal missed on this run, not a failed value, so
            // a later win can still complete it.
            Assert.Equal(GoalCompletionEnum.Unknown, UserDataManager.GetLevelMission(1, 2).GetGoalMissions()[1021]);
            Assert.Equal("Achievement unlocked: Chapter I", Label("AchievementsNotificationText"));
            // An alpha of 1 right after the win means the notification is fully shown.
            Assert.Equal(1f, GameObject.Find("AchievementsNotificationPanel").GetComponent<CanvasGroup>().alpha);
            game.Run("wait 4");
            // GameObject.Find also returns null for inactive objects, so this only proves that the
            // panel is gone or hidden after 4 s.
            Assert.Null(GameObject.Find("AchievementsNotificationPanel"));

            game.Run("click InfoRestartButton", "wait 7");
            game.Run(Moves(Enumerable.Repeat("RightArrow", 7).ToArray()));
            Assert.Equal(GoalCompletionEnum.Completed, UserDataManager.GetLevelMission(1, 2).GetGoalMissions()[1021]);
            Assert.Null(GameObject.Find("AchievementsNotificationPanel"));
            // Across both wins the log holds a single completion line, so completing goal 1021 on
            // the replay does not complete the achievement again.
            Assert.Single(Regex.Matches(game.Log, "Achievement completed: Chapter_I"));
        }
    }

    [Fact]
    public void AfterEnoughWinsTheRatingIsAskedOnceAndYesOpensTheStore()
    {
        using (var game = PlayLevel(1, 5, () =>
        {
            // Completed returns an action. It is invoked here so that both seeds run in the same
            // setup.
            Completed(1010, 1020, 1030, 1040)();
            // Seeding the counter at 4 makes this win the one that triggers the rating prompt.
            UserDataManager.UserAppData.NbLevelsWonSinceLastUpdate = 4;
        }))
        {
            game.Run(Moves("UpArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow"));
            Assert.NotNull(GameObject.Find("RatingPanel"));
            // While the rating question is pending, the rating panel stands in place of the info
            // panel.
            Assert.Null(GameObject.Find("InfoPanel"));
            game.Run("click RateYesButton", "wait 1");
            // Yes is checked through the OpenURL line in the game log, which points at a store
            // page.
            Assert.Contains("OpenURL market://details?id=", game.Log);
            Assert.Null(GameObject.Find("RatingPanel"));
            // Once the rating question is answered, the normal win screen and its title come back.
            Assert.Equal("Well done !", Label("InfoTitleText"));

            // the next level won first does not ask again
            game.Run("click InfoLevelSelectButton", "wait 3", "button Next Chapter", "wait 1", "key Space", "wait 7");
            game.Run(Moves(Enumerable.Repeat("RightArrow", 7).ToArray()));
            // The counter keeps counting wins: 4 seeded, 5 after the first win, 6 after this one.
            // Even so, the win screen shows at once, so the rating is asked only once.
            Assert.Equal(6, UserDataManager.UserAppData.NbLevelsWonSinceLastUpdate);
            Assert.Equal("Well done !", Label("InfoTitleText"));
        }
    }

    [Fact]
    public void TheInGameMenuOpensAndClosesAndLeadsToTheSettings()
    {
        using (var game = PlayLevel(2, 1))
        {
            // The MainPanel component is taken once, and IsOpen is then read from that same
            // instance as the menu toggles.
            MainPanel menu = GameObject.Find("MainPanel").GetComponent<MainPanel>();
            game.Run("button Menu", "wait 1");
            Assert.True(menu.IsOpen);
            // Every button under MainPanelButtons must be interactable once the menu is open.
            Assert.All(GameObject.Find("MainPanelButtons").GetComponentsInChildren<Button>(), b => Assert.True(b.interactable));
            game.Run("button Menu", "wait 1");
            Assert.False(menu.IsOpen);

            game.Run("click MainPanelButton", "wait 1", "click SettingsButton", "wait 1");
            Assert.NotNull(GameObject.Find("SettingsPanel"));
        }
    }

    [Fact]
    public void TheBallTutorialPointsAtTheBagAndTheSwimmerThenInvitesToRestart()
    {
        using (var game = PlayLevel(1, 5))
        {
            game.Run("swipe 960 400 960 700", "wait 2");
            // Two seconds after the swipe, the first tutorial arrow is fully opaque.
            Assert.Equal(1f, GameObject.Find("MolusTutorialArrow(Clone)").GetComponentInChildren<Image>().color.a);

            game.Run(Moves("UpArrow", "UpArrow"));
            game.Run("key Space", "wait 2");
            // Space hides the first arrow (alpha 0) and brings in the target arrow.
            Assert.Equal(0f, GameObject.Find("MolusTutorialArrow(Clone)").GetComponentInChildren<Image>().color.a);
            GameObject target = GameObject.Find("MolusTutorialTargetArrow");
            // Both positions are cast to Vector2, so the z component is ignored and only x and y
            // have to match the settings value.
            Assert.Equal((Vector2)ScriptableObjectsManager.Settings.TutorialArrowIfNPCOnTop, (Vector2)target.transform.localPosition);
            Assert.Equal(1f, target.GetComponentInChildren<Image>().color.a);

            // thrown beside the swimmer: the menu opens and the restart button pulses
            game.Run("key DownArrow", "key Space", "wait 6.5");
            Assert.True(GameObject.Find("MainPanel").GetComponent<MainPanel>().IsOpen);
            // A scale below 1 catches the restart button partway through its pulse.
            Assert.True(GameObject.Find("RestartButton").transform.localScale.x < 1f);
        }
    }

    [Fact]
    public void NextLevelActionGoesToTheNextLevelChapterOrLevelSelect()
    {
        using (var game = LevelSelect())
        {
            // Starting from level select, the action advances the current level to 2 and ends with
            // a GameScene load.
            UserDataManager.DoNextLevelAction();
            game.Run("wait 0.1");
            Assert.Equal(2, UserDataManager.CurrentLevel);
            Assert.EndsWith("Loaded scene GameScene", game.Log.Trim());

            UserDataManager.CurrentLevel = 5;
            // At level 5, the last one listed for chapter I, the action moves to chapter 2, level
            // 1. It also writes the chapter into UserAppData, which is why three values are
            // checked.
            UserDataManager.DoNextLevelAction();
            game.Run("wait 0.1");
            Assert.Equal(new[] { 2, 1, 2 }, new[] { UserDataManager.CurrentChapter, UserDataManager.CurrentLevel, UserDataManager.UserAppData.CurrentChapter });

            UserDataManager.CurrentChapter = 4;
            // Chapter 4 has no following chapter in this data, so the action falls back to loading
            // the level select scene.
            UserDataManager.DoNextLevelAction();
            game.Run("wait 0.1");
            Assert.EndsWith("Loaded scene LevelSelectScene", game.Log.Trim());
        }
    }



    #region Helpers

    private static string[] Indicators()
    {
        // Returns the sprite names of the GoalsCompletionPanel children in order, using the shared
        // Sprites helper.
        return Sprites(GameObject.Find("GoalsCompletionPanel").transform);
    }

    // A goal row: its aim's picture, its count and its completion
    private static string Row(Transform row)
    {
        // The AimController is taken by position (index 4) among the row's nested controllers, so
        // changing the row hierarchy's order changes which aim is read.
        AimController aim = row.GetComponentsInChildren<AimController>()[4];
        // An inactive badge gives an empty count, which leaves two spaces between the aim sprite
        // and the completion sprite.
        return aim.AimImage.sprite.name + " " + (aim.OccurenceBadge.activeSelf ? aim.OccurenceNumber.text : "") + " " + row.GetComponent<GoalController>().GoalCompletionImage.sprite.name;
    }

    #endregion
}
