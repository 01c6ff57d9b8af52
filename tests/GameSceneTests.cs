/*
 * Plays levels through TestGame commands (keys, buttons, axes, swipes, clicks and waits) and
 * checks what the game scene shows. The checks cover the level intro and its fade, where the hero
 * may move, portals between pools, winning, and restarting or leaving a level. PlayLevel, Hero,
 * Label, Playing, Volume, Moves and Manager come from the static import of TestGame.
 */
using System.Linq;
using System.Text.RegularExpressions;
using DG.DeAudio;
using UnityEngine;
using Xunit;
using static TestGame;

public class GameSceneTests
{
    [Fact]
    public void StartsLevel1_1UntilFinishedWithItsIntroThenThePlayersTurn()
    {
        string dataDir;
        using (var game = new TestGame())
        {
            dataDir = game.DataDir;
            game.Run("wait 1");
            // The chapter is set in the first run; the second run shares its data folder, and
            // because level 1 isn't finished it still opens level 1-1.
            UserDataManager.CurrentChapter = 3;
        }

        using (var game = new TestGame(dataDir))
        {
            // At 0.2 seconds the loading background is partly faded and the hero is less than half
            // opaque.
            game.WaitForScene("GameScene").Run("wait 0.2");
            Assert.Equal("I - 1", Label("LevelNumberText"));
            Assert.Equal(ScriptableObjectsManager.Settings.UnderwaterColorPool, ScriptableObjectsManager.Effects.UnderwaterMaterial.color);
            Assert.InRange(GameObject.Find("LoadingBackground").GetComponent<SpriteRenderer>().color.a, 0.01f, 0.99f);
            Assert.True(Hero.SpritesTransform.GetComponent<SpriteRenderer>().color.a < 0.5f);

            // After four more seconds the intro is over: the fade is gone, the camera sits on
            // (3,3), and the tutorial arrow marks (3,2), the tile the first UpArrow reaches.
            game.Run("wait 4");
            Assert.Null(GameObject.Find("LoadingBackground"));
            Assert.Equal(new Vector2(3, 3), (Vector2)Camera.main.transform.position);
            Assert.Equal(1f, Hero.SpritesTransform.GetComponent<SpriteRenderer>().color.a);
            Assert.Equal(1f, GameObject.Find("TutorialArrow(Clone)").GetComponent<SpriteRenderer>().color.a);
            Assert.Equal(new Vector2(3, 2), (Vector2)GameObject.Find("TutorialArrow(Clone)").transform.position);

            game.Run("key UpArrow", "wait 3");
            Assert.Equal("(3,2)", Hero.CurrentCoordinates.ToString());
            Assert.Null(GameObject.Find("TutorialArrow(Clone)"));
        }
    }

    [Fact]
    public void MovesTheHeroOneStepPerInputInTheWaterAndOnItsSideOfTheLines()
    {
        using (var game = PlayLevel(1, 2))
        {
            // refused out of the water, then across the line (rows 1-2 are the hero's)
            game.Run("key DownArrow", "wait 0.1");
            Assert.Contains("Error", Playing(DeAudioGroupId.FX));
            // After a move up, going up again would cross the line, so the Error sound plays and
            // the hero stays on (1,2).
            game.Run("key UpArrow", "wait 1.5", "button Move Up", "wait 0.1");
            Assert.Contains("Error", Playing(DeAudioGroupId.FX));
            Assert.Equal("(1,2)", Hero.CurrentCoordinates.ToString());

            // Button down, axis right and a swipe from x 800 to x 1200 each count as one step:
            // (1,1), then (2,1), then (3,1).
            game.Run("button Move Down", "wait 1.5", "axis Move Horizontal 1", "wait 1.5", "swipe 800 500 1200 500", "wait 1.5");
            Assert.Equal("(3,1)", Hero.CurrentCoordinates.ToString());

            // typed during the move: played next, faster meanwhile
            game.Run("key RightArrow", "key RightArrow");
            // The second key waits in a queue and time runs at the faster setting until it has
            // played.
            Assert.Equal(ScriptableObjectsManager.Settings.TimeScaleWhenPlayingWaitingActions, Time.timeScale);
            game.Run("wait 3");
            Assert.Equal("(5,1)", Hero.CurrentCoordinates.ToString());
            Assert.Equal(1f, Time.timeScale);
            // Six moves in total: up, down, axis, swipe and two rights. The two refused inputs
            // aren't counted.
            Assert.Equal("6", Label("NbMovesText"));
        }
    }

    [Fact]
    public void APortalHighlightsThenTakesTheHeroToTheNextPoolAndSavesACheckPoint()
    {
        using (var game = PlayLevel(1, 3))
        {
            // Four moves right put the hero beside portal 1: its arrow is fully shown and the
            // camera zooms in closer than pool 1's zoom level.
            game.Run(Moves("RightArrow", "RightArrow", "RightArrow", "RightArrow"));
            PortalController portal = Manager.PortalControllers.Single(p => p.Item.PortalId == 1);
            Assert.Equal(1f, portal.GlobalTransform.Find("Arrow").GetComponent<SpriteRenderer>().color.a);
            Assert.True(Camera.main.orthographicSize < Manager.Level.GetPool(1).CameraZoomLevel);

            // The fifth move enters the portal; after six seconds the hero is in pool 2 on (9,3).
            game.Run("key RightArrow", "wait 6");
            Assert.Equal("(9,3)", Hero.CurrentCoordinates.ToString());
            Assert.Equal(2, Manager.CurrentPoolId);
            // Pool 1's floating objects have faded out, pool 2's NPCs are fully shown, and the
            // camera sits at pool 2's position.
            Assert.Equal(0f, Manager.FloatingObjectControllers[1][0].SpriteRenderer.color.a);
            Assert.Equal(1f, Manager.NPCControllers[2][0].MainSpriteRenderer.color.a);
            Assert.Equal(Manager.Level.GetPool(2).CameraPos, (Vector2)Camera.main.transform.position);
            Assert.Equal(2, GameObject.Find("Scene Controllers").GetComponent<GameView>().CheckPointLayer.transform.childCount);

            // Play goes on in the new pool, one step per input.
            game.Run(Moves("RightArrow"));
            Assert.Equal("(10,3)", Hero.CurrentCoordinates.ToString());
        }
    }

    [Fact]
    public void SwimmingOutWinsSavesAndShowsTheWinScreen()
    {
        using (var game = new TestGame())
        {
            // A fresh run starts level 1-1; after the five-second intro, five moves up swim out of
            // the pool.
            game.WaitForScene("GameScene").Run("wait 5").Run(Moves("UpArrow", "UpArrow", "UpArrow", "UpArrow", "UpArrow"));
            Assert.True(UserDataManager.UserAppData.HasFinishedLevel1);
            // Goal 1010 of level 1-1 is saved as completed.
            Assert.Equal(GoalCompletionEnum.Completed, UserDataManager.GetLevelMission(1, 1).GetGoalMissions()[1010]);
            // music fades back in over the ambience
            Assert.True(Volume(DeAudioGroupId.Music) > 0.5f);
            Assert.True(Volume(DeAudioGroupId.INTERNAL_Global) < 0.5f);
            Assert.Equal("Well done !", Label("InfoTitleText"));
        }
    }

    [Theory]
    [InlineData("key R", "GameScene")]
    [InlineData("button Restart", "GameScene")]
    [InlineData("click RestartButton", "GameScene")]
    [InlineData("key L", "LevelSelectScene")]
    [InlineData("key Escape", "LevelSelectScene")]
    [InlineData("button Level Select", "LevelSelectScene")]
    [InlineData("click LevelSelectButton", "LevelSelectScene")]
    public void RestartsOrLeavesTheLevelWithAFade(string input, string scene)
    {
        using (var game = PlayLevel(3, 1))
        {
            // Level 3-1 uses the sea colour rather than the pool colour.
            Assert.Equal(ScriptableObjectsManager.Settings.UnderwaterColorSea, ScriptableObjectsManager.Effects.UnderwaterMaterial.color);
            // One move is played and the main panel opened before the input under test is given;
            // 0.1 second later the fade is under way.
            game.Run("key DownArrow", "wait 1.5", "click MainPanelButton", "wait 1", input, "wait 0.1");
            Assert.InRange(GameObject.Find("LoadingBackground").GetComponent<SpriteRenderer>().color.a, 0.01f, 0.99f);
            game.Run("wait 0.3");
            // The scene named in the data is expected to be loaded a second time.
            Assert.Equal(2, Regex.Matches(game.Log, "Loaded scene " + scene).Count);
            if (scene == "GameScene")
            {
                game.Run("wait 6");
                // After a restart, the hero is back on level 3-1's start tile (2,5).
                Assert.Equal("(2,5)", Hero.CurrentCoordinates.ToString());
            }
        }
    }
}
