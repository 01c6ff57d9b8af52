/*
 * Thin wrappers over SceneManager: one switches scenes by name, the other returns the
 * AsyncOperation so callers can track the load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class ApplicationHelper
{
	public static void LoadScene(string sceneName)
	{
		SceneManager.LoadScene(sceneName);
	}

	public static AsyncOperation LoadSceneAsync(string sceneName)
	{
		return SceneManager.LoadSceneAsync(sceneName);
	}
}
