/*
 * Boots the game once through the singleton. DoWaitLoad logs the build, starts the store, sets the
 * frame rate and publishes the inspector-assigned scriptable objects. It then opens the save
 * system and the configured asset bundle, waits for that bundle, initialises sibling components,
 * loads every chapter's level goals, hands them to UserDataManager and starts DOTween. The
 * singleton's _isLoaded flag makes later calls just wait one frame. Update drives the store each
 * frame, while pause and quit shut the managers down and resume reopens the save system.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DG.Tweening;

using UnityEngine;

public class Main : MonoBehaviourSingleton<Main>
{
	#region Public members

	[Header("Scriptable Objects (to be set in SetScriptableObjects method)")]
	public SettingsSO SettingsSO;
	public PrefabLibrarySO PrefabLibrarySO;
	public EffectsSO EffectsSO;
	public BadgesSO BadgesSO;
	public DemoLevelsSO DemoLevelsSO;

	public int HandheldTargetFPS = 30;
	public int ConsoleTargetFPS = 60;

	#endregion



	#region Private members

	private bool _isLoaded = false;

	#endregion



	#region Coroutines

	public IEnumerator DoWaitLoad()
	{		
		if (!Instance._isLoaded)
		{
			string startLogMessage = Application.productName;
			startLogMessage += " - Version: " + Application.version + " - " + Application.platform;
			startLogMessage += " - Resolution: " + Screen.width + "x" + Screen.height + " DPI: " + TouchHelper.GetDPI();
			DebugHelper.Log(startLogMessage, true);

			StoreManager.Init();

			SetFrameRate();

			// This must run before the reads of ScriptableObjectsManager.Settings below, which
			// take the bundle name and the chapter count from it.
			SetScriptableObjects();

			SaveGameHelper.Init();
			AssetBundlesManager.Init();
			string bundleName = ScriptableObjectsManager.Settings.AssetBundleName;
			AssetBundlesManager.LoadBundle(bundleName);

			// wait for the bundle to be loaded
			yield return Instance.WaitForBundleToBeLoaded(bundleName);
			DebugHelper.Log("Loaded " + AssetBundlesManager.GetVariant() + " variant", true);

			// load tmx controller
			TmxController tmxController = gameObject.GetComponent<TmxController>();
			tmxController.Init();

			// load achievements
			AchievementsManager achievementsManager = gameObject.GetComponent<AchievementsManager>();
			achievementsManager.Init();

			// load mission
			var loadMissionCoroutine = this.StartCoroutine<Mission>(LoadMission(ScriptableObjectsManager.Settings.NbChapters));
			// UserDataManager.Init receives the finished mission, so the loader coroutine is
			// awaited here first.
			yield return loadMissionCoroutine.coroutine;

			// load user
			UserDataManager.Init(loadMissionCoroutine.Value, achievementsManager);

			// load settings
			SettingsManager settingManager = gameObject.GetComponent<SettingsManager>();
			settingManager.Init();

			DOTween.Init();

			Instance._isLoaded = true;
		}
		else
		{
			yield return null;
		}
	}

	// Init frame rate
	private void SetFrameRate()
	{
		if (Application.isMobilePlatform)
		{
			Application.targetFrameRate = HandheldTargetFPS;
		}
		else
		{
			Application.targetFrameRate = ConsoleTargetFPS;
		}
	}

	// assign scriptable objects so they can be accessed from scripts
	private void SetScriptableObjects()
	{
		ScriptableObjectsManager.Settings = SettingsSO;
		ScriptableObjectsManager.PrefabLibrary = PrefabLibrarySO;
		ScriptableObjectsManager.Effects = EffectsSO;
		ScriptableObjectsManager.Badges = BadgesSO;
		ScriptableObjectsManager.DemoLevels = DemoLevelsSO;
	}

	// Wait for the specified bundle to be loaded
	private IEnumerator WaitForBundleToBeLoaded(string bundleName)
	{
		// Polls every 0.05 s and leaves only once HasLoadedBundle reports true.
		while (!AssetBundlesManager.HasLoadedBundle(bundleName))
		{
			yield return new WaitForSeconds(0.05f);
		}
	}

	// Load mission
	private IEnumerator LoadMission(int nbChapters)
	{
		var mission = new Mission();
		for (int chapterIndex = 0; chapterIndex < nbChapters; chapterIndex++)
		{
			// ex: 1.obj.txt
			int chapterNumber = chapterIndex + 1;
			// There is one file per chapter, numbered from 1: chapter index 0 reads
			// Levels/1.obj.txt from streaming assets.
			string filepath = GameDataHelper.GetStreamingAssetFilepath("Levels", chapterNumber + ".obj.txt");

			// read file
			string content = null;
			WWW www = new WWW(filepath);
			yield return www;
			// On a read error, content stays null and the reader gets an empty string, so the
			// chapter is still added but with no levels.
			if (!string.IsNullOrEmpty(www.error))
			{
				DebugHelper.LogError("Can't read " + filepath + " : " + www.error);
			}
			else
			{
				content = www.text;
			}
			www.Dispose();

			// fill chapter mission
			var chapterCompletion = new ChapterMission(chapterNumber);
			using (StringReader reader = new StringReader(content ?? string.Empty))
			{
				bool hasMoreLines = true;
				int levelNumber = 0;
				while (hasMoreLines)
				{
					string line = reader.ReadLine();
					// Each non-empty line is one level, numbered from 1. The first empty line or
					// the end of the file ends the chapter, and any lines after a blank one are
					// ignored.
					if (!string.IsNullOrEmpty(line))
					{
						levelNumber++;

						var levelMission = new LevelMission(levelNumber);
						string[] goals = line.Split(new char[] { ',' });
						for (int goalIndex = 0; goalIndex < goals.Length; goalIndex++)
						{
							// A line "3,5,8" gives a level with goals 3, 5 and 8; a token that is
							// not an integer makes Convert.ToInt32 throw.
							levelMission.AddGoal(Convert.ToInt32(goals[goalIndex]));
						}
						chapterCompletion.AddLevel(levelMission);
					}
					else
					{
						hasMoreLines = false;
					}
				}
			}

			// add chapter
			mission.AddChapter(chapterCompletion);
		}

		// This is yielded last so the caller can read the result through
		// loadMissionCoroutine.Value.
		yield return mission;
	}

	#endregion



	#region Event Handlers

	void Update()
	{
		StoreManager.Update();
	}

	void OnDestroy()
	{
	}

	void OnApplicationPause(bool pauseStatus)
	{
		DebugHelper.Log("OnApplicationPause(" + pauseStatus + ")");

		// On resume the save system is reopened. On pause the same managers are shut down as on
		// quit, in the same order.
		if (!pauseStatus)
		{
			SaveGameHelper.Init();
		}

		if (pauseStatus)
		{
			DebugHelper.Log("OnApplicationPause");

			UserDataManager.Exit();

			AssetBundlesManager.Exit();

			SaveGameHelper.Exit();

			StoreManager.Exit();
		}
	}

	void OnApplicationQuit()
	{
		DebugHelper.Log("Application Quit", true);

		UserDataManager.Exit();

		AssetBundlesManager.Exit();

		SaveGameHelper.Exit();

		StoreManager.Exit();
	}

	#endregion
}
