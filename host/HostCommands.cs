/*
 * Turns text commands into simulated player input and text reports on a headless Unity host. Boot
 * resets the engine, points saves at a data folder and loads scene 0. After that, each Run call
 * parses one line and hands it to an input helper or to Show. Every input helper sets a device
 * state on EngineHost or InputHost and advances frames with EngineHost.Step, so a command's
 * effects land before the next command runs, and all output goes to EngineHost.Log.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using DG.DeAudio;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's commands, one a line: what the player's devices and screen do in Unity, as text (Program and the tests use it).
public static class HostCommands
{
    private const int SwipeFrames = 6;
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// Reads EngineHost.QuitRequested; Program's read loop stops feeding lines once this is true.
    /// </summary>
    public static bool HasQuit
    {
        get { return EngineHost.QuitRequested; }
    }

    // A fresh world that saves under dataDir, with the game's scenes registered and scene 0 loaded
    public static void Boot(string dataDir)
    {
        Directory.CreateDirectory(dataDir);
        EngineHost.PersistentDataPath = dataDir;
        EngineHost.StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        EngineHost.Reset();
        GameStart.RegisterScenes();
        // SceneManager.LoadScene only takes effect on a later frame, so the single Step after it
        // makes scene 0 active before the first command.
        SceneManager.LoadScene(0);
        EngineHost.Step();
    }

    public static void Run(string line)
    {
        // Splitting on null separators breaks on any whitespace, and dropping empty entries makes
        // runs of spaces and blank lines harmless.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // A name (object, Rewired action such as "Level Select") may hold spaces
        string name = words.Length > 1 ? string.Join(" ", words, 1, words.Length - 1) : null;
        // Missing arguments (IndexOutOfRangeException), unparsable numbers (FormatException),
        // unknown key names and a one-word axis line (the ArgumentException family) all end in one
        // Bad command line instead of stopping the host.
        try
        {
            switch (words[0])
            {
                case "wait": EngineHost.RunSeconds(F(words[1])); break;
                // Key names are parsed case-insensitively, so "key space" matches KeyCode.Space.
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
                case "button": Button(Required(name)); break;
                // Everything between the command and the last word is the action name, and the
                // last word is the value: "axis Move Horizontal -1" sets "Move Horizontal" to -1.
                case "axis": Axis(string.Join(" ", words, 1, words.Length - 2), F(words[words.Length - 1])); break;
                case "click": Click(Required(name)); break;
                // A tap is a swipe of zero frames: press and release at the same point, two steps
                // in all, and the interpolation loop never runs, so nothing is divided by zero.
                case "tap": Swipe(F(words[1]), F(words[2]), F(words[1]), F(words[2]), 0); break;
                case "swipe": Swipe(F(words[1]), F(words[2]), F(words[3]), F(words[4]), SwipeFrames); break;
                case "fps": EngineHost.FrameRate = int.Parse(words[1], Inv); break;
                case "show": Show(name); break;
                case "quit": EngineHost.Quit(); break;
                default: Print("Unknown command: " + line); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Print("Bad command: " + line);
        }
    }

    #region Input

    /// <summary>
    /// A press lasts exactly one frame, down for one Step and up for the next, so code waiting for
    /// either the key-down or the key-up sees it.
    /// </summary>
    private static void Key(KeyCode key)
    {
        EngineHost.SetKey(key, true);
        EngineHost.Step();
        EngineHost.SetKey(key, false);
        EngineHost.Step();
    }

    private static void Button(string action)
    {
        InputHost.SetButton(action, true);
        EngineHost.Step();
        InputHost.SetButton(action, false);
        EngineHost.Step();
    }

    /// <summary>
    /// The value holds for a single Step and is reset to 0 without another step, so the next
    /// command's first frame already sees the axis at rest.
    /// </summary>
    private static void Axis(string action, float value)
    {
        InputHost.SetAxis(action, value);
        EngineHost.Step();
        InputHost.SetAxis(action, 0f);
    }

    // Press at 1, move over the given frames, release at 2
    private static void Swipe(float x1, float y1, float x2, float y2, int frames)
    {
        // Frame 0 presses at the start point. With x1=0, x2=60 and frames=6, the loop then moves
        // to 10, 20, … 60 with one Step each, and the last Step releases at the end point.
        EngineHost.SetMousePosition(new Vector3(x1, y1, 0f));
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step();
        for (int i = 1; i <= frames; i++)
        {
            EngineHost.SetMousePosition(new Vector3(x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames, 0f));
            EngineHost.Step();
        }
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step();
    }

    /// <summary>
    /// GameObject.Find skips inactive objects. A Button wins over a Toggle on the same object, and
    /// a Toggle is flipped through isOn. When neither is enabled and interactable, only the message
    /// is printed and no frame runs.
    /// </summary>
    private static void Click(string name)
    {
        GameObject go = GameObject.Find(name);
        Button button = go != null ? go.GetComponent<Button>() : null;
        Toggle toggle = go != null ? go.GetComponent<Toggle>() : null;
        if (button != null && button.enabled && button.IsInteractable())
        {
            button.onClick.Invoke();
        }
        else if (toggle != null && toggle.enabled && toggle.IsInteractable())
        {
            toggle.isOn = !toggle.isOn;
        }
        else
        {
            Print("No active interactable button or toggle named " + name);
            return;
        }
        EngineHost.Step();
    }

    #endregion

    #region Show

    /// <summary>
    /// With no name, lists the active scene from its roots at depth 1 under a scene header; with a
    /// name, lists only that object's subtree at depth 0. The state of the Music, FX and global
    /// DeAudio groups follows in both cases.
    /// </summary>
    private static void Show(string name)
    {
        StringBuilder sb = new StringBuilder();
        if (name == null)
        {
            Scene scene = SceneManager.GetActiveScene();
            sb.AppendLine("scene " + scene.name);
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                Describe(root.transform, 1, sb);
            }
        }
        else
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                Print("No active object named " + name);
                return;
            }
            Describe(go.transform, 0, sb);
        }
        foreach (DeAudioGroupId id in new[] { DeAudioGroupId.Music, DeAudioGroupId.FX, DeAudioGroupId.INTERNAL_Global })
        {
            DeAudioGroup group = DeAudioManager.GetAudioGroup(id);
            if (group != null)
            {
                sb.Append("sound ").Append(id).Append(" volume=").Append(group.volume.ToString("0.##", Inv)).Append(':');
                foreach (DeAudioSource source in group.sources)
                {
                    sb.Append(' ').Append(source.clip.name).Append(source.isPaused ? "(paused)" : "");
                }
                sb.AppendLine();
            }
        }
        // Write, not WriteLine, because every appended line already ends with a newline.
        EngineHost.Log.Write(sb.ToString());
    }

    // One line per active object: its name, text, place, sprite, alpha, button, toggle and slider
    private static void Describe(Transform t, int depth, StringBuilder sb)
    {
        // Returning before the recursion hides an inactive object's whole subtree, even children
        // that are themselves active.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        sb.Append(' ', depth * 2).Append(t.name);
        Text text = t.GetComponent<Text>();
        TextMesh mesh = t.GetComponent<TextMesh>();
        if (text != null || mesh != null)
        {
            // Newlines are escaped so that a multi-line text still keeps one line per object.
            sb.Append(" \"").Append((text != null ? text.text : mesh.text).Replace("\n", "\\n")).Append('"');
        }
        Vector3 p = t.localPosition;
        if (!(t is RectTransform) && (p.x != 0 || p.y != 0))
        {
            sb.Append(" at=(").Append(p.x.ToString("0.##", Inv)).Append(',').Append(p.y.ToString("0.##", Inv)).Append(')');
        }
        Image image = t.GetComponent<Image>();
        SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
        Sprite s = image != null ? image.sprite : sprite != null ? sprite.sprite : null;
        if (s != null)
        {
            sb.Append(" sprite=").Append(s.name);
        }
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        if (group != null || image != null || sprite != null)
        {
            // CanvasGroup alpha takes precedence over an Image's colour, which takes precedence
            // over a SpriteRenderer's.
            float alpha = group != null ? group.alpha : image != null ? image.color.a : sprite.color.a;
            sb.Append(" alpha=").Append(alpha.ToString("0.##", Inv));
        }
        Button button = t.GetComponent<Button>();
        if (button != null)
        {
            sb.Append(button.IsInteractable() ? " button" : " button(off)");
        }
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null)
        {
            sb.Append(toggle.isOn ? " toggle=on" : " toggle=off");
        }
        Slider slider = t.GetComponent<Slider>();
        if (slider != null)
        {
            sb.Append(" slider=").Append(slider.value.ToString("0.##", Inv));
        }
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++)
        {
            Describe(t.GetChild(i), depth + 1, sb);
        }
    }

    #endregion

    /// <summary>
    /// Throwing FormatException sends a command that lacks its name to Run's Bad command message.
    /// </summary>
    private static string Required(string name)
    {
        if (name == null)
        {
            throw new FormatException();
        }
        return name;
    }

    private static float F(string s)
    {
        return float.Parse(s, Inv);
    }

    private static void Print(string message)
    {
        EngineHost.Log.WriteLine(message);
    }
}
