using System.Linq;
using System.IO;
using DG.DeAudio;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLoadsEverythingThenAsksForTheFirstLevel()
    {
        using (var game = new TestGame())
        {
            game.Run("wait 3");

            Assert.Contains("Loaded hd variant", game.Log);
            Assert.DoesNotContain("Can't read", game.Log);
            Assert.Equal(new[] { 5, 1, 1, 1 }, new[] { 1, 2, 3, 4 }.Select(UserDataManager.GetNumberOfLevelsInChapter));
            Assert.NotNull(DeAudioManager.GetAudioGroup(DeAudioGroupId.Music));
            Assert.Contains("GameScene", game.Log);
            Assert.DoesNotContain("LevelSelectScene", game.Log);
        }
    }

    [Fact]
    public void QuitSavesAndTheNextRunReadsItBack()
    {
        string dataDir;
        using (var game = new TestGame())
        {
            dataDir = game.DataDir;
            game.Run("wait 3");
            UserDataManager.UserAppData.HasFinishedLevel1 = true;
            UserDataManager.CurrentChapter = 3;
            UserDataManager.UserPreferences.MusicVolume = 0.5f;
            UserDataManager.SaveUserPreferences();
            game.Run("quit");
            Assert.True(File.Exists(Path.Combine(dataDir, "UserAppData.bin")));
        }

        using (var game = new TestGame(dataDir))
        {
            game.Run("wait 3");
            Assert.Equal(0.5f, UserDataManager.UserPreferences.MusicVolume);
            Assert.Equal(3, UserDataManager.CurrentChapter);
            Assert.Contains("LevelSelectScene", game.Log);
        }
    }
}
