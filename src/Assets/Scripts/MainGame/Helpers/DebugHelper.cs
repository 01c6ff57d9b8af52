/*
 * Static wrappers around Unity's Debug logging: plain messages are written only in debug builds
 * unless forced, and exceptions also pause the editor. A separate component collects text lines
 * and draws them on screen on each GUI pass.
 */
using System;
using UnityEngine;

public static class DebugHelper
{
	#region Helpers

	public static void Log(object message, bool forceLog = false, UnityEngine.Object context = null)
	{
        if (forceLog || Debug.isDebugBuild)
        {
            Debug.Log(message, context);
        }
	}

    public static void LogWarning(object message, UnityEngine.Object context = null)
    {
        Debug.LogWarning(message, context);
    }

	public static void LogError(object message, UnityEngine.Object context = null)
	{
		Debug.LogError(message, context);
	}

	public static void LogException(Exception exception, UnityEngine.Object context = null)
	{
	    Debug.LogException(exception, context);
		// After the exception is logged, the editor pauses so its state can be inspected.
		Debug.Break();
    }

    public static void ClearConsole()
    {
        // The editor's internal log type is found by name through reflection, so it only resolves
        // where the UnityEditor assembly is loaded.
        System.Type logEntries = System.Type.GetType("UnityEditorInternal.LogEntries,UnityEditor.dll");
        System.Reflection.MethodInfo clearMethod = logEntries.GetMethod("Clear", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
        clearMethod.Invoke(null, null);
    }

	#endregion
}

public class DebugMonitor : MonoBehaviour
{
	#region Public members

	public Vector2 Position = new Vector2(20, 20);

	#endregion



	#region Private members

	private string _text;

	#endregion
	


	#region Public methods

	public void AddMessage(string text)
	{
		// Text only accumulates. It starts as null, and concatenating onto null yields just the
		// new line.
		_text += text + Environment.NewLine;
	}

	#endregion



	#region Event Handlers

	void OnGUI()
	{
		// The label runs from Position to the right and bottom edges of the screen.
		GUI.Label(new Rect(Position.x, Position.y, Screen.width - Position.x, Screen.height - Position.y), _text);
	}

	#endregion
}
