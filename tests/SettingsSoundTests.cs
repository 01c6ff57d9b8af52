/*
 * Runs the settings panels, automatic quality, sound and scene visuals through the same TestGame
 * commands. The checks read DeAudio group volumes and playing clips, saved UserPreferences, camera
 * image effects, shared materials and animated transforms. To prove what was saved, several tests
 * dispose a game and start a new TestGame on its data directory. SavedQuality seeds the quality
 * preferences before play, and Heard collects the FX clips sampled during a stretch of game time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.DeAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static TestGame;

// Settings, automatic quality, sound, and the visual components of the scenes and prefabs, played as the host does.
public class SettingsSoundTests
{
    /// <summary>
    /// The three constants name the DeAudio groups the checks read. Ambience is read from the
    /// library's internal global group.
    /// </summary>
    private const DeAudioGroupId Music = DeAudioGroupId.Music, Fx = DeAudioGroupId.FX, Ambience = DeAudioGroupId.INTERNAL_Global;

    #region Settings

    [Fact]
    public void TogglesSetTheVolumesAtOnceAndAreSavedWhenThePanelClosesOrTheGameQuits()
    {
        string dataDir;
        using (var game = LevelSelect())
        {
            dataDir = game.DataDir;
            game.Run("click SettingsButton", "wait 0.5", "click MusicButton");
            // The music toggle zeroes its group's volume at once, and the click itself plays
            // ButtonClicked in the FX group.
            Assert.Equal(0f, Volume(Music));
            Assert.Contains("ButtonClicked", Playing(Fx));
            game.Run("click SoundsButton");
            Assert.Equal(new[] { 0f, 0f }, new[] { Volume(Fx), Volume(Ambience) });
            // The saved music preference is still 1 while the panel is open, so the toggle does
            // not save by itself.
            Assert.Equal(1f, UserDataManager.UserPreferences.MusicVolume);

            game.Run("click FullscreenButton");
            Assert.False(Screen.fullScreen);
            game.Run("click FullscreenButton");
            Assert.True(Screen.fullScreen);

            game.Run("click AboutButton", "wait 0.5");
            Assert.Equal("Version 1.0", GameObject.Find("VersionText").GetComponent<Text>().text);
            game.Run("click AboutBackground", "wait 0.5");
            // By the time the About panel's background has been clicked, both volumes are saved as
            // 0.
            Assert.Equal(new[] { 0f, 0f }, new[] { UserDataManager.UserPreferences.MusicVolume, UserDataManager.UserPreferences.SoundsVolume });
        }

        using (var game = new TestGame(dataDir).Run("wait 3", "click SettingsButton", "wait 0.5"))
        {
            Assert.Equal(new[] { 0f, 0f, 0f }, new[] { Volume(Music), Volume(Fx), Volume(Ambience) });
            // The toggles restore their states, with music and sounds off and fullscreen on, and
            // the music button shows its off sprite.
            Assert.Equal(new[] { false, false, true }, new[] { "MusicButton", "SoundsButton", "FullscreenButton" }.Select(n => GameObject.Find(n).GetComponent<Toggle>().isOn));
            Assert.Equal("MusicOff", GameObject.Find("MusicButton").GetComponent<Image>().sprite.name);
            // Music is switched back on and the game quits at once. The third game reads
            // MusicVolume 1 with sounds still 0, so the quit saved the change.
            game.Run("click MusicButton", "quit");
        }

        using (new TestGame(dataDir).Run("wait 3"))
        {
            Assert.Equal(new[] { 1f, 0f }, new[] { UserDataManager.UserPreferences.MusicVolume, UserDataManager.UserPreferences.SoundsVolume });
        }
    }

    [Fact]
    public void QuitInTheLevelsSettingsSavesAndQuits()
    {
        string dataDir;
        using (var game = PlayLevel(1, 2))
        {
            dataDir = game.DataDir;
            game.Run("click MainPanelButton", "wait 1", "click SettingsButton", "wait 0.5", "click SoundsButton", "click QuitButton");
            // The Quit button in the level's settings ends the game right after the sounds toggle.
            Assert.True(HostCommands.HasQuit);
        }

        using (new TestGame(dataDir).Run("wait 3"))
        {
            Assert.Equal(0f, UserDataManager.UserPreferences.SoundsVolume);
            // On restart, the saved preference and the live FX volume are both 0.
            Assert.Equal(0f, Volume(Fx));
        }
    }

    // A joystick's selection (no joystick in the stand-in: set as the event system would)
    [Fact]
    public void TheSelectedSettingsButtonIsEnlargedOnALargeScreenCanvas()
    {
        using (var game = LevelSelect())
        {
            // A matchWidthOrHeight of 1 makes the CanvasScaler scale by height.
            Assert.Equal(1f, GameObject.Find("LevelSelectPage").GetComponent<CanvasScaler>().matchWidthOrHeight);
            game.Run("click SettingsButton", "wait 0.5");
            EventSystem.current.SetSelectedGameObject(GameObject.Find("MusicButton"));
            game.Run("wait 0.3");
            Assert.Equal(216f, Size("MusicButton").x, 3);
            EventSystem.current.SetSelectedGameObject(GameObject.Find("SoundsButton"));
            game.Run("wait 0.3");
            // The selected button is 216 wide and the unselected one 180, a factor of 1.2. The
            // values are rounded to compare them.
            Assert.Equal(new[] { 180f, 216f }, new[] { Size("MusicButton").x, Size("SoundsButton").x }.Select(x => (float)Math.Round(x)));
            // closed, then opened again on the same button (selected as the panel opens, with a joystick): enlarged again
            game.Run("click SettingsBackground", "wait 0.5");
            // The button's onClick is invoked directly, so the panel opens without a click, and
            // SoundsButton is then selected as the panel opens.
            GameObject.Find("SettingsButton").GetComponent<Button>().onClick.Invoke();
            EventSystem.current.SetSelectedGameObject(GameObject.Find("SoundsButton"));
            game.Run("wait 0.5");
            Assert.Equal(216f, Size("SoundsButton").x, 3);
        }
    }

    #endregion



    #region Automatic quality

    // Level 2-1 has a deco with a shadow and one in the wind; out of 2..5 the level goes back to 5
    [Theory]
    [InlineData(5)]
    [InlineData(4)]
    [InlineData(3)]
    [InlineData(2)]
    [InlineData(9)]
    public void TheSavedQualityLevelSwitchesTheEffects(int saved)
    {
        // Math.Min clamps only the high side, so 9 is expected to give 5, and the other rows
        // expect their own value.
        int level = Math.Min(saved, 5);
        using (var game = PlayLevel(2, 1, SavedQuality(saved)))
        {
            Assert.Equal(level, SettingsManager.Instance.CurrentQualityLevel);
            Assert.Equal(level, UserDataManager.UserPreferences.AutosettingsLevel);
            Vignette vignette = Camera.main.GetComponent<Vignette>();
            // The vignette is on only at level 5, and its intensity is the large-screen setting at
            // every level.
            Assert.Equal(new object[] { level >= 5, ScriptableObjectsManager.Settings.LargeScreenVignetteIntensity }, new object[] { vignette.enabled, vignette.Intensity });
            // The water shader's _Enabled flag is on from level 4, the shadow and the Wind
            // material from level 3.
            Assert.Equal(level >= 4 ? 1 : 0, WaterMaterial.GetInt("_Enabled"));
            Assert.Equal(level >= 3, GameObject.Find("Shadow") != null);
            Assert.Equal(level >= 3 ? "Wind" : "Sprites", GameObject.Find("TiledDecoSoftWindPrefab").GetComponent<SpriteRenderer>().sharedMaterial.name);
            game.Run("click MainPanelButton", "wait 1");
            // The blur is checked after the main panel opens and is on only at level 5.
            Assert.Equal(level >= 5, Camera.main.GetComponent<BlurOptimized>().enabled);
        }
    }

    [Fact]
    public void ALowFrameRateLowersTheQualityAndItIsSaved()
    {
        string dataDir;
        using (var game = PlayLevel(1, 2, SavedQuality(4)))
        {
            dataDir = game.DataDir;
            // At 20 fps the drop is not immediate: the level is still 4 after 5 s and becomes 3 by
            // 8 s.
            game.Run("fps 20", "wait 5");
            Assert.Equal(4, SettingsManager.Instance.CurrentQualityLevel);
            game.Run("wait 3");
            Assert.Equal(3, SettingsManager.Instance.CurrentQualityLevel);
            Assert.Equal(0, WaterMaterial.GetInt("_Enabled"));
            // Ten seconds back at 60 fps do not raise the quality again.
            game.Run("fps 60", "wait 10");
            Assert.Equal(3, SettingsManager.Instance.CurrentQualityLevel);
        }

        using (new TestGame(dataDir).Run("wait 3"))
        {
            Assert.Equal(3, SettingsManager.Instance.CurrentQualityLevel);
        }
    }

    // The first attempt comes at boot (the last one is long past), the next one a quarter of an hour later;
    // on a machine too slow for it, the failed attempt stays counted when the quality drops back
    [Fact]
    public void ThePeriodicAttemptRaisesTheQualityAndCountsItsFailures()
    {
        // A last-check minute of 0 makes the first attempt due at boot, so the saved 3 is already
        // 4 with no checks counted.
        using (var game = LevelSelect(SavedQuality(3, 0)))
        {
            Assert.Equal(4, SettingsManager.Instance.CurrentQualityLevel);
            Assert.Equal(0, UserDataManager.UserPreferences.AutosettingsNbChecks);
            // 905 s passes the quarter hour, 900 s, so the next attempt raises the level to 5 and
            // saves it.
            game.Run("wait 905");
            Assert.Equal(5, SettingsManager.Instance.CurrentQualityLevel);
            Assert.Equal(5, UserDataManager.UserPreferences.AutosettingsLevel);
            Assert.True(Camera.main.GetComponent<Vignette>().enabled);
        }

        // At 20 fps the boot attempt from 4 falls back to 4, and the check counter shows 1.
        using (new TestGame(ReturningPlayer(SavedQuality(4, 0))).Run("fps 20", "wait 8"))
        {
            Assert.Equal(4, SettingsManager.Instance.CurrentQualityLevel);
            Assert.Equal(1, UserDataManager.UserPreferences.AutosettingsNbChecks);
        }
    }

    #endregion



    #region Sound

    [Fact]
    public void MusicFadesInOnTheLevelSelect()
    {
        using (var game = new TestGame(ReturningPlayer()).WaitForScene("LevelSelectScene"))
        {
            game.Run("wait 1");
            Assert.Equal(new[] { "Music" }, Playing(Music));
            // One second in, the fading music is between 0.3 and 0.7, and 1.5 s later it is at
            // full volume.
            Assert.InRange(Volume(Music), 0.3f, 0.7f);
            game.Run("wait 1.5");
            Assert.Equal(1f, Volume(Music));
        }
    }

    [Theory]
    [InlineData(1, "AmbiencePool", "Pool")]
    [InlineData(3, "AmbienceSea", "Sea")]
    [InlineData(4, "AmbienceRiver", "River")]
    public void EachChapterPlaysItsAmbienceWithItsRandomSounds(int chapter, string ambience, string environment)
    {
        using (var game = PlayLevel(chapter, 1))
        {
            Assert.Equal(new[] { ambience }, Playing(Ambience));
            Assert.Equal(1f, Volume(Ambience));
            // In a level, every music source is paused while the ambience plays.
            Assert.All(DeAudioManager.GetAudioGroup(Music).sources, s => Assert.True(s.isPaused));
            // Twenty seconds of FX are filtered to environment prefixes, and each one found must
            // belong to this chapter's environment.
            string[] environmentSounds = Heard(game, 20).Where(s => new[] { "Pool", "Sea", "River" }.Any(s.StartsWith)).ToArray();
            Assert.NotEmpty(environmentSounds);
            Assert.All(environmentSounds, s => Assert.StartsWith(environment, s));
        }
    }

    // Level 1-3: two ducks, a portal to pool 2, the static NPC who makes the hero lose there
    [Fact]
    public void TheGamesEffectsPlayThroughTheFxGroupNotTwiceWithinTheirLock()
    {
        using (var game = PlayLevel(1, 3))
        {
            game.Run("key LeftArrow", "key LeftArrow");
            // Two quick blocked moves play Error only once. After 0.2 s a third blocked move adds
            // a second Error while the first is still listed.
            Assert.Single(Playing(Fx), "Error");
            game.Run("wait 0.2", "key LeftArrow");
            Assert.Equal(2, Playing(Fx).Count(s => s == "Error"));

            var heard = new HashSet<string>();
            foreach (string move in new[] { "DownArrow", "DownArrow", "RightArrow", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "RightArrow", "RightArrow" })
            {
                game.Run("key " + move);
                // Each move is followed by 2.5 s of sampling, so the sounds of moving, picking up
                // and taking a portal are collected.
                heard.UnionWith(Heard(game, 2.5f));
            }
            game.Run("wait 4", "key DownArrow", "wait 1.5", "key DownArrow", "wait 1.5", "key RightArrow");
            heard.UnionWith(Heard(game, 4f));
            Assert.Contains(heard, s => s.StartsWith("Swim"));
            Assert.True(heard.IsSupersetOf(new[] { "PickedUp", "OnPortal", "TookPortal", "Whistle" }), string.Join(" ", heard));
        }
    }

    // Level 1-4: row 2 is free, the 3-turn freeze molus lies at (5,1)
    [Fact]
    public void FreezingPlaysItsSoundAndTintsTheHero()
    {
        using (var game = PlayLevel(1, 4))
        {
            // Moves runs the four steps, and the returned game then takes the down arrow that
            // reaches the freeze molus.
            game.Run(Moves("RightArrow", "RightArrow", "RightArrow", "RightArrow")).Run("key DownArrow");
            Assert.Contains("Freeze", Heard(game, 1.5f));
            // The hero's renderer shares the freeze material from the effects settings.
            Assert.Equal(ScriptableObjectsManager.Effects.FreezeMaterial, Manager.HeroController.MainSpriteRenderer.sharedMaterial);
        }
    }

    #endregion



    #region Visual components

    // Level 2-1: a deco with a shadow, a plant in a soft wind, a barbecue, the ladder, a static NPC in the water
    [Fact]
    public void ThePoolsBoardEffectsRun()
    {
        // The Next Chapter action followed by Space opens level 2-1 from level select.
        using (var game = LevelSelect().Run("button Next Chapter", "wait 1", "key Space"))
        {
            Assert.Contains("Campfire", Heard(game, 6));
            SpriteRenderer deco = GameObject.Find("TiledDecoShadowPrefab").GetComponent<SpriteRenderer>();
            SpriteRenderer shadow = deco.transform.Find("Shadow").GetComponent<SpriteRenderer>();
            // The shadow is black, at a fifth of the deco's alpha, and offset 0.2 from it.
            Assert.Equal(new Color(0f, 0f, 0f, deco.color.a * 0.2f), shadow.color);
            Assert.Equal(0.2f, shadow.transform.localPosition.magnitude, 4);

            Material wind = GameObject.Find("TiledDecoSoftWindPrefab").GetComponent<SpriteRenderer>().sharedMaterial;
            Material dayNight = GameObject.Find("Background").GetComponent<SpriteRenderer>().sharedMaterial;
            Transform flames = GameObject.Find("BBQPrefab").transform.Find("Flames");
            Transform underWater = GameObject.Find("Sprite_Under").transform;
            float[] before = { wind.GetFloat("_WaveTimeX"), dayNight.GetFloat("_PercentNight"), flames.localEulerAngles.z, underWater.localPosition.x };
            game.Run("wait 0.5");
            float[] after = { wind.GetFloat("_WaveTimeX"), dayNight.GetFloat("_PercentNight"), flames.localEulerAngles.z, underWater.localPosition.x };
            // All four animated values must change within half a second: wind time, night percent,
            // flame angle and underwater x.
            Assert.All(before.Zip(after, (b, a) => b != a), Assert.True);
            Assert.True(dayNight.GetFloat("_PercentNight") > 0f);
            // The flames draw one sorting order above the barbecue.
            Assert.Equal(GameObject.Find("BBQPrefab").GetComponent<SpriteRenderer>().sortingOrder + 1, flames.GetComponent<SpriteRenderer>().sortingOrder);
            Assert.InRange(underWater.GetComponent<SpriteRenderer>().color.a, 0.69f, 0.91f);

            Transform ripples = GameObject.Find("NPCStaticPrefab").transform.Find("NPCStaticPrefab/ShadesContainer");
            // Polls for up to 10 s until the static NPC has spawned its first ripple.
            for (int i = 0; i < 100 && ripples.childCount == 0; i++)
            {
                game.Run("wait 0.1");
            }
            Transform ripple = ripples.GetChild(0);
            game.Run("wait 1");
            // One second later the ripple is part-way through its scaling and has moved below its
            // start.
            Assert.InRange(ripple.localScale.x, 0.01f, 0.99f);
            Assert.True(ripple.localPosition.y < 0f);
        }
    }

    [Theory]
    [InlineData(1, null)]
    [InlineData(3, "SandParticles")]
    [InlineData(4, "WindParticles")]
    public void TheWeatherFollowsTheEnvironment(int chapter, string gust)
    {
        using (var game = PlayLevel(chapter, 1))
        {
            ParticleSystem[] systems = { GameObject.Find("WindParticles").GetComponent<ParticleSystem>(), GameObject.Find("SandParticles").GetComponent<ParticleSystem>() };
            string[] blowing = new string[0];
            // Polls once a second for up to 300 s until either particle system emits.
            for (int i = 0; i < 300 && blowing.Length == 0; i++)
            {
                game.Run("wait 1");
                blowing = systems.Where(s => s.emission.enabled).Select(s => s.name).ToArray();
            }
            // Chapter 1 never gusts within the poll. The other chapters gust only with their own
            // system.
            Assert.Equal(gust == null ? new string[0] : new[] { gust }, blowing);
            if (gust != null)
            {
                Assert.Contains("Wind", Heard(game, 6));
                // After six more seconds the wind sound has been heard, and both systems have
                // stopped emitting.
                Assert.All(systems, s => Assert.False(s.emission.enabled));
            }
        }
    }

    [Fact]
    public void TheTutorialArrowBumpsWithItsShadow()
    {
        // A fresh game shows the first tutorial arrow after 8 s.
        using (var game = new TestGame().Run("wait 8"))
        {
            Transform arrow = GameObject.Find("TutorialArrow(Clone)").transform;
            Vector3 scale = arrow.localScale;
            game.Run("wait 1");
            Assert.NotEqual(scale, arrow.localScale);
            // The arrow's shadow is drawn at alpha 0.1.
            Assert.Equal(0.1f, arrow.Find("Shadow").GetComponent<SpriteRenderer>().color.a, 4);
        }
    }

    // Level 1-2: lines; a fifth lilo joins four, and all drown
    [Fact]
    public void LinesSweepTheirTilesAndDrowningParticlesGoWhenOver()
    {
        using (var game = PlayLevel(1, 2))
        {
            Transform sweep = GameObject.Find("LinePrefab").transform.Find("Forbidden Tile Effect");
            float y = sweep.localPosition.y;
            game.Run("wait 0.3");
            Assert.NotEqual(y, sweep.localPosition.y);
            // The forbidden-tile sweep moves within 0.3 s and is drawn at alpha 0.4.
            Assert.Equal(0.4f, sweep.GetComponent<SpriteRenderer>().color.a);

            // Right then Left brings about the fight. Its star particle must move, and then both
            // particle objects must be gone within 5.5 s.
            game.Run(Moves("RightArrow", "LeftArrow"));
            Transform star = GameObject.Find("FightParticleSystem(Clone)").transform.Find("Star");
            Vector3 position = star.localPosition;
            game.Run("wait 0.5");
            Assert.NotEqual(position, star.localPosition);
            game.Run("wait 5");
            Assert.Null(GameObject.Find("FightParticleSystem(Clone)"));
            Assert.Null(GameObject.Find("DrownParticleSystem(Clone)"));
        }
    }


    #endregion



    #region Helpers

    /// <summary>
    /// Returns a seed action for PlayLevel, LevelSelect or ReturningPlayer. With the NaN default,
    /// the saved last-check minute is left as it was.
    /// </summary>
    private static Action SavedQuality(int level, double lastCheckMinute = double.NaN)
    {
        return () =>
        {
            UserDataManager.UserPreferences.AutosettingsLevel = level;
            if (!double.IsNaN(lastCheckMinute))
            {
                UserDataManager.UserPreferences.LastAutosettingsCheckMinute = lastCheckMinute;
            }
            UserDataManager.SaveUserPreferences();
        };
    }

    // Every clip played in the FX group while the game runs s seconds
    private static HashSet<string> Heard(TestGame game, float seconds)
    {
        var heard = new HashSet<string>();
        // Samples every 0.05 s of game time and returns the union, so the order and repeats of
        // clips are lost.
        for (float t = 0f; t < seconds; t += 0.05f)
        {
            game.Run("wait 0.05");
            heard.UnionWith(Playing(Fx));
        }
        return heard;
    }

    private static Vector2 Size(string name)
    {
        return GameObject.Find(name).GetComponent<RectTransform>().sizeDelta;
    }

    // The water of the first pool (its tiles share the prefab's material)
    private static Material WaterMaterial
    {
        // Reads the prefab's shared material, so the check sees the flag that the level's water
        // tiles use.
        get { return ScriptableObjectsManager.PrefabLibrary.WaterPool1Prefab.GetComponent<MeshRenderer>().sharedMaterial; }
    }
    #endregion
}
