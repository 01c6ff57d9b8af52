/*
 * Exercises the level select scene. It covers the chapter title, the level list, per-level goal
 * icons and the chapter counter, paging between chapters by button, rewired action, arrow key and
 * swipe, the level highlight and starting a level, the settings and achievements panels, the
 * full-product slideshow, and quitting. Each test opens the scene through LevelSelect, sometimes
 * after seeding completed goals, and reads named objects after waits. The quit test keeps the data
 * directory and starts a new TestGame on it, to show which chapter is restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class LevelSelectTests
{
    [Fact]
    public void ShowsTheChapterWithItsLevelsCompletionAndCounter()
    {
        // With one goal seeded, level 2 shows one completed icon out of two, and the chapter
        // counter reads 1/10.
        using (var game = LevelSelect(Completed(1020)))
        {
            Assert.Equal("I", Label("Title"));
            Transform levels = GameObject.Find("LevelsPanel").transform;
            // Each level control's NumberText is read in child order, so the list must be 1 to 5
            // for chapter I.
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Enumerable.Range(0, levels.childCount).Select(i => levels.GetChild(i).Find("NumberText").GetComponent<Text>().text));
            Assert.Equal(new[] { "GoalCompleted", "GoalUnknown" }, Sprites(levels.GetChild(1).Find("ObjectivesPanel")));
            Assert.Equal(new[] { "GoalUnknown", "GoalUnknown", "GoalUnknown" }, Sprites(levels.GetChild(2).Find("ObjectivesPanel")));
            Assert.Equal("1/10", Label("ObjectivesCounterText"));
            // The first chapter shows no Previous button.
            Assert.Null(GameObject.Find("PreviousButton"));

            game.Run("click NextButton", "click NextButton", "click NextButton", "wait 1");
            Assert.Equal("IV", Label("Title"));
            Assert.Equal("0/1", Label("ObjectivesCounterText"));
            Assert.NotNull(GameObject.Find("PreviousButton"));
            Assert.Null(GameObject.Find("NextButton"));
        }
    }

    [Fact]
    public void ChangesChapterByRewiredArrowsPastTheEndsAndSwipes()
    {
        using (var game = LevelSelect())
        {
            game.Run("button Next Chapter", "wait 1");
            Assert.Equal("II", Label("Title"));
            // RightArrow from the last level of a chapter moves on to the next chapter.
            game.Run("key RightArrow", "wait 1");
            Assert.Equal("III", Label("Title"));
            // The Previous Chapter action goes back to II, and LeftArrow past its first level goes
            // back to I. Entering a chapter from the right lands on its last level, 5, which gets
            // the Joystick Highlighted trigger.
            game.Run("button Previous Chapter", "key LeftArrow", "wait 1");
            Assert.Equal("I", Label("Title"));
            Assert.Equal(5, UserDataManager.CurrentLevel);
            Assert.Equal("Joystick Highlighted", GameObject.Find("LevelsPanel").transform.GetChild(4).GetComponent<Animator>().LastTrigger);

            // A swipe from x 1500 to x 300 pages forward, and the reverse swipe pages back.
            game.Run("swipe 1500 500 300 500", "wait 1");
            Assert.Equal("II", Label("Title"));
            game.Run("swipe 300 500 1500 500", "wait 1");
            Assert.Equal("I", Label("Title"));
        }
    }

    [Theory]
    [InlineData("key Space", 3)]
    [InlineData("button Select", 3)]
    [InlineData("click LevelControl(Clone)", 1)]
    public void MovesTheHighlightAndPlaysALevel(string play, int level)
    {
        using (var game = LevelSelect())
        {
            // right twice; down has no level 6 places further
            game.Run("key RightArrow", "key RightArrow", "key DownArrow");
            Transform levels = GameObject.Find("LevelsPanel").transform;
            // The highlight starts on the first level. Two rights move it to index 2, and the down
            // arrow leaves it there.
            Assert.Equal(new[] { "Normal", "Normal", "Joystick Highlighted", "Normal", "Normal" }, Enumerable.Range(0, 5).Select(i => levels.GetChild(i).GetComponent<Animator>().LastTrigger));

            game.Run(play, "wait 0.3");
            Assert.Equal(1, UserDataManager.CurrentChapter);
            // Space and Select play the highlighted level 3. The click targets the first control
            // that the find returns, which is level 1 here.
            Assert.Equal(level, UserDataManager.CurrentLevel);
            // The scene load is delayed: GameScene is absent at 0.3 s and present after another
            // 0.2 s.
            Assert.DoesNotContain("GameScene", game.Log);
            game.Run("wait 0.2");
            Assert.Contains("GameScene", game.Log);
        }
    }

    [Fact]
    public void OpensAndClosesTheSettingsByButtonAndMenu()
    {
        using (var game = LevelSelect())
        {
            // Two open/close pairs are tried: the Settings button closed by the Menu action, and
            // the Menu action closed by a click on the background.
            foreach (string[] openClose in new[] { new[] { "click SettingsButton", "button Menu" }, new[] { "button Menu", "click SettingsBackground" } })
            {
                game.Run(openClose[0], "wait 0.5");
                Assert.True(GameObject.Find("SettingsPanel").GetComponent<SettingsPanel>().IsDisplayed);
                game.Run(openClose[1], "wait 0.5");
                // After closing, OverCanvas is no longer found, which shows the settings overlay
                // is gone.
                Assert.Null(GameObject.Find("OverCanvas"));
            }
        }
    }

    [Fact]
    public void ListsEveryAchievementWonOrNot()
    {
        using (var game = LevelSelect(Completed(2010)))
        {
            game.Run("click AchievementsButton", "wait 0.5");
            SingleAchievementDisplayInList[] rows = GameObject.Find("AchievementsPanel").GetComponentsInChildren<SingleAchievementDisplayInList>();
            // One row appears per AchievementEnum name, in enum order, with underscores shown as
            // spaces.
            Assert.Equal(Enum.GetNames(typeof(AchievementEnum)).Select(n => n.Replace('_', ' ')), rows.Select(r => r.Text.text));
            // After the seeded goal, only Chapter II has the won sprite together with black text.
            Assert.Equal(new[] { "Chapter II" }, rows.Where(r => r.Image.sprite.name == "AchievementWon" && r.Text.color == Color.black).Select(r => r.Text.text));
        }
    }

    [Fact]
    public void FullProductButtonCyclesItsPicturesAndOpensTheStore()
    {
        using (var game = LevelSelect())
        {
            var shown = new HashSet<string>();
            // Four samples taken two seconds apart must see exactly three distinct pictures, so
            // the slideshow changes pictures within those intervals.
            for (int i = 0; i < 4; i++)
            {
                game.Run("wait 2");
                shown.Add(GameObject.Find("SlideshowImage").GetComponent<Image>().sprite.name);
            }
            Assert.Equal(3, shown.Count);

            game.Run("click FullProductPageButton");
            Assert.Contains("OpenURL http://store.steampowered.com/app/662200/", game.Log);
        }
    }

    [Theory]
    [InlineData("key Escape")]
    [InlineData("button Level Select")]
    public void QuitsAfterTheFadeAndRemembersTheChapter(string quit)
    {
        // The data directory outlives the first game, so that the second game reads what the first
        // one saved.
        string dataDir;
        using (var game = LevelSelect())
        {
            dataDir = game.DataDir;
            // Quitting waits for the fade: the game has not quit at 0.9 s, and it has quit after
            // another 0.2 s.
            game.Run("click NextButton", quit, "wait 0.9");
            Assert.False(HostCommands.HasQuit);
            game.Run("wait 0.2");
            Assert.True(HostCommands.HasQuit);
            Assert.Contains("Exiting game", game.Log);
        }

        // A fresh game on the same data opens on chapter II, the chapter shown when the game quit.
        using (var game = new TestGame(dataDir).Run("wait 3"))
        {
            Assert.Equal("II", Label("Title"));
        }
    }
}
