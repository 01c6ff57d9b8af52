/*
 * Runs the boot loading screen as a coroutine: it waits for Main to finish loading and warms all
 * shaders. It then loads the level select scene, or the game scene while level 1 has not been
 * finished. The new scene stays inactive until it has loaded and at least two seconds have passed
 * since Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPage : MonoBehaviour
{
    public Slider ProgressBar = null;
    public GameObject GlobalControllers = null;

    [Header("Used when starting with Game Scene")]
    [Tooltip("For testing when playing directly GameScene")]
    public int SceneTestChapterNb =  1;
    [Tooltip("For testing when playing directly GameScene")]
    public int SceneTestLevelNb = 1;
    
    private IEnumerator Start()
    {
        float startTime = Time.time;

        Main main = GlobalControllers.GetComponent<Main>();
        yield return main.DoWaitLoad();

        Shader.WarmupAllShaders();

        string sceneToLoad = "LevelSelectScene";
        if (UserDataManager.UserAppData.HasFinishedLevel1 == false)
        {
            sceneToLoad = "GameScene";
        }

        AsyncOperation asyncOp = ApplicationHelper.LoadSceneAsync(sceneToLoad);
        asyncOp.allowSceneActivation = false;

        // With activation held back, the load progress stops at 0.9, so that value marks the end
        // of loading.
        while (asyncOp.progress < 0.9f)
        {
            ProgressBar.value = asyncOp.progress;
            yield return new WaitForEndOfFrame();
        }

        // Keeps the screen up for at least two seconds from Start; e.g. a 0.5 s load waits another
        // 1.5 s.
        while (Time.time - startTime < 2.0f)
        {
            yield return new WaitForEndOfFrame();
        }

        asyncOp.allowSceneActivation = true;

        yield return null;
    }
}
