/*
 * Runs transitions from pages to scenes and shows one panel at a time. PlayLevel and
 * GoToLevelSelect raise OnStartTransitionEvent and subscribe to the pages' OnEndTransitionEvent.
 * When a page reports its transition finished, the handler unsubscribes and loads the target
 * scene. OnDisplayPanel and OnHideCurrentPanel track a single _currentPanel and fade or scale it
 * with DOTween. When a hide completes, they re-enable MainPanel and raise
 * OnHideCurrentPanelEndedEvent.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

[DisallowMultipleComponent]
public class NavigationController : MonoBehaviour
{
	#region Public members

	[Header("Pages")]
	public LevelSelectPage LevelSelectPage;
	public GamePage GamePage;
	public InfoPanel InfoPanel;

	[Header("Panels")]
	public GameObject MainPanel;

	[Header("Parameters")]
	public float AnimationDuration = 0.2f;
	public String GameSceneName = "GameScene";
	public String LevelSelectSceneName = "LevelSelectScene";

	public bool IsInfoPanelDisplayed { get; set; }

	#endregion



	#region Private members

	/// <summary>
	/// The panel last shown by OnDisplayPanel; null before any is shown and again after a hide
	/// completes.
	/// </summary>
	private GameObject _currentPanel;

	#endregion



	#region Events handlers

	private void Start()
	{
		if (MainPanel != null)
		{
			MainPanel.SetActive(true);
		}
	}

	private void OnDestroy()
	{
		// this is necessary because OnEndTransitionEvent is register in the PlayLevel method, and it stays in memory because it's static
		if (LevelSelectPage != null)
		{
			LevelSelectPage.OnEndTransitionEvent -= PlayLevel_OnEndTransitionEvent;
		}
		if (GamePage != null)
		{
			GamePage.OnEndTransitionEvent -= GamePage_OnEndTransitionEvent;
		}
		if (InfoPanel != null)
		{
			InfoPanel.OnEndTransitionEvent -= InfoPanel_OnEndTransitionEvent;
		}
	}

	#endregion



	#region Public methods

	public void Quit()
	{
		DebugHelper.Log("Exiting game", true);

		Application.Quit();
	}

	// fired by LevelSelectButton
	public void PlayLevel(int chapter, int number)
	{
		UserDataManager.CurrentChapter = chapter;
		UserDataManager.CurrentLevel = number;

		RaiseOnStartTransitionEvent();

		if (LevelSelectPage != null)
		{
			// The same handler goes on all three pages. Whichever page fires first detaches it
			// from all of them, so the scene loads once.
			LevelSelectPage.OnEndTransitionEvent += PlayLevel_OnEndTransitionEvent;
		}
		if (GamePage != null)
		{
			GamePage.OnEndTransitionEvent += PlayLevel_OnEndTransitionEvent;
		}
		if (InfoPanel != null)
		{
			InfoPanel.OnEndTransitionEvent += PlayLevel_OnEndTransitionEvent;
		}
	}

	private void PlayLevel_OnEndTransitionEvent(object sender, EventArgs e)
	{
		if (LevelSelectPage != null)
		{
			LevelSelectPage.OnEndTransitionEvent -= PlayLevel_OnEndTransitionEvent;
		}
		if (GamePage != null)
		{
			GamePage.OnEndTransitionEvent -= PlayLevel_OnEndTransitionEvent;
		}
		if (InfoPanel != null)
		{
			InfoPanel.OnEndTransitionEvent -= PlayLevel_OnEndTransitionEvent;
		}

		DoPlayLevel(UserDataManager.CurrentChapter, UserDataManager.CurrentLevel + 1);
	}

	private void DoPlayLevel(int chapter, int number)
	{
		// The chapter and number arguments are not read here; the choice made in PlayLevel stays
		// in UserDataManager.
		ApplicationHelper.LoadScene(GameSceneName);
	}

	public void PlayNextLevel()
	{
		// PlayLevel writes this incremented value back to CurrentLevel, so level 4 becomes 5
		// before the transition starts.
		PlayLevel(UserDataManager.CurrentChapter, UserDataManager.CurrentLevel + 1);
	}

	// fired by BackToListButton
	public void GoToLevelSelect()
	{
		RaiseOnStartTransitionEvent();

		if (GamePage != null)
		{
			// Either page ending its transition loads the level-select scene. The GamePage route
			// forces a garbage collection first.
			GamePage.OnEndTransitionEvent += GamePage_OnEndTransitionEvent;
		}
		if (InfoPanel != null)
		{
			InfoPanel.OnEndTransitionEvent += InfoPanel_OnEndTransitionEvent;
		}
	}

	private void GamePage_OnEndTransitionEvent(object sender, System.EventArgs e)
	{
		GamePage.OnEndTransitionEvent -= GamePage_OnEndTransitionEvent;

		GC.Collect();

		ApplicationHelper.LoadScene(LevelSelectSceneName);
	}

	private void InfoPanel_OnEndTransitionEvent(object sender, System.EventArgs e)
	{
		InfoPanel.OnEndTransitionEvent -= InfoPanel_OnEndTransitionEvent;

		ApplicationHelper.LoadScene(LevelSelectSceneName);
	}

	public void OnDisplayPanel(GameObject panel)
	{
		if (_currentPanel != null)
		{
			_currentPanel.SetActive(false);
		}

		if (panel != null)
		{
			// Starting from alpha 0 makes every display fade in over AnimationDuration. The scale
			// reset below undoes the 0.9 shrink left by an earlier hide.
			CanvasGroup groupCanvas = panel.SafeGetComponent<CanvasGroup>();
			if (groupCanvas != null)
			{
				groupCanvas.alpha = 0;
				groupCanvas.DOFade(1, AnimationDuration);
			}
			panel.SetActive(true);
			_currentPanel = panel;
			_currentPanel.transform.localScale = Vector3.one;
		}
	}

	public void OnHideCurrentPanel()
	{
		if (_currentPanel != null)
		{
			CanvasGroup groupCanvas = _currentPanel.SafeGetComponent<CanvasGroup>();
			if (groupCanvas != null)
			{
				groupCanvas.DOFade(0, AnimationDuration);
			}
			// The tween callback checks that no other panel was displayed in the meantime. If one
			// was, the newer panel stays active and no end event is raised.
			GameObject hiddenPanel = _currentPanel;
			_currentPanel.transform.DOScale(0.9f, AnimationDuration).OnComplete(() =>
			{
				if (_currentPanel == hiddenPanel)
				{
					_currentPanel.SetActive(false);

					OnHideCurrentPanelEnd();
				}
			});
		}
		else
		{
			// With no current panel, OnHideCurrentPanelEnd returns at once, so MainPanel is left
			// as is and no event is raised.
			OnHideCurrentPanelEnd();
		}
	}

	private void OnHideCurrentPanelEnd()
	{
		if (_currentPanel == null)
			return;

		_currentPanel = null;
		if (MainPanel != null)
		{
			MainPanel.SetActive(true);
		}

		RaiseOnHideCurrentPanelEndedEvent();
	}

	#endregion



	#region Events

	public event EventHandler OnHideCurrentPanelEndedEvent;
	private void RaiseOnHideCurrentPanelEndedEvent()
	{
		if (OnHideCurrentPanelEndedEvent != null)
		{
			OnHideCurrentPanelEndedEvent(this, new EventArgs());
		}
	}

	public event EventHandler OnStartTransitionEvent;
	private void RaiseOnStartTransitionEvent()
	{
		if (OnStartTransitionEvent != null)
		{
			OnStartTransitionEvent(this, new EventArgs());
		}
	}

	#endregion
}
