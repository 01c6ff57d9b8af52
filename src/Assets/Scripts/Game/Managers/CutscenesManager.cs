using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// On the Global Controllers object: plays the scene that ends a won level, the GameScene's win screen (InfoPanel)
public class CutscenesManager : MonoBehaviour
{
    #region Public members

    // Set by GamePage before PlayScene: completion of each goal of the level won, null when it only has the swim-out goal
    [HideInInspector]
    public List<GoalCompletionEnum> GoalsCompletion;

    #endregion



    #region Public methods

    // The win screen, from which Restart, Level select and Next go through the scene's NavigationController
    public void PlayScene()
    {
        if (GoalsCompletion != null)
        {
            DebugHelper.Log("Win with " + GoalsCompletion.Count(g => g == GoalCompletionEnum.Completed) + "/" + GoalsCompletion.Count + " goals completed");
        }

        NavigationController navigationController = FindObjectOfType<NavigationController>();
        InfoPanel infoPanel = navigationController.InfoPanel;
        infoPanel.gameObject.SetActive(true);
        infoPanel.Setup(UserDataManager.CurrentChapter,
                        UserDataManager.CurrentLevel,
                        navigationController,
                        gameObject.SafeGetComponent<SoundManager>(),
                        ResultEnum.Won,
                        Vector2.zero);
        // Run by the panel, so that it ends with the scene
        infoPanel.StartCoroutine(infoPanel.Show());
    }

    #endregion
}
