/*
 * A singleton component that, on every GUI pass, draws a colored label at the bottom center of the
 * screen. The label shows the configured text, with the application version appended when
 * AddVersion is set.
 */
using UnityEngine;

public class BuildName : MonoBehaviourSingleton<BuildName>
{
	#region Public members

	public string Text = "Beta Build";

	public Color Color = Color.white;
	public bool AddVersion = true;

	#endregion



	#region Event Handlers

	void OnGUI()
	{
		GUI.contentColor = Color;

		string text = Text;
		if (AddVersion)
		{
			text += " v" + Application.version;
		}

		// The style comes from the active skin, so changing its alignment here also affects other
		// labels drawn with that style.
		GUIStyle labelStyle = GUI.skin.GetStyle("Label");
		labelStyle.alignment = TextAnchor.UpperCenter;
		// The 800 pixel wide rectangle is centered horizontally, for example x = 560 on a 1920
		// wide screen, and it starts 24 pixels above the bottom edge.
		GUI.Label(new Rect((Screen.width - 800) / 2, Screen.height - 24, 800, 100), text, labelStyle);
	}

	#endregion
}
