// The console host: plays Unity's and the phone's part. It builds scene 0 and
// scene 1, steps frames, wires standard input to the stand-ins' touch, key, pause, alert and music
// calls, passing on only the touches a finger could make, and prints the screen as text after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Host
{
	/// <summary>The simulated seconds run after each command but wait; the step command sets them.</summary>
	public static float secondsPerCommand = 3f;

	static bool _paused;

	/// <summary>Scene 0 (the splash); Application.LoadLevel(1) builds scene 1.</summary>
	public static void Start(string dataPath)
	{
		Directory.CreateDirectory(dataPath);
		Application.persistentDataPath = dataPath;
		Engine.loadLevelHandler = LoadScene;
		GameObject splash = new GameObject("SplashScreen");
		splash.AddComponent<GUITexture>();
		splash.AddComponent<AndroidSplashScreen>().tex = splash.GetComponent<GUITexture>();
	}

	private static void LoadScene(int level)
	{
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			if (go.transform.parent == null)
			{
				UnityEngine.Object.Destroy(go);
			}
		}
		if (level == 1)
		{
			GameObject root = new GameObject("Camera");
			root.transform.localScale = Vector3.one * (2f / UnityEngine.Screen.height);
			root.AddComponent<Camera>();
			root.AddComponent<UICamera>();
			root.AddComponent<AudioSource>();
			root.AddComponent<sbSoundManager>();
			root.AddComponent<sbMainController>();
			GameObject fps = new GameObject("FPS");
			fps.transform.parent = root.transform;
			fps.AddComponent<UILabel>();
			fps.AddComponent<sbHUDFPS>();
		}
	}

	/// <summary>Runs one command line; false on quit. Between pause and resume no frames run, as a paused
	/// app runs none.</summary>
	public static bool Command(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		string path = words[0] == "drag" ? arg.Substring(0, Math.Max(0, arg.LastIndexOf(' '))) : arg;
		GameObject target = null;
		if (words[0] == "tap" || words[0] == "drag" || words[0] == "press")
		{
			string refusal;
			target = Reach(path, out refusal);
			if (target == null)
			{
				Console.WriteLine(refusal);
				return true;
			}
		}
		if (words[0] == "answer" && NativeBridge.openAlert == null)
		{
			Console.WriteLine("no alert is open");
			return true;
		}
		switch (words[0])
		{
			case "tap": UICamera.Tap(target); break;
			case "drag": UICamera.Drag(target, float.Parse(arg.Substring(path.Length), CultureInfo.InvariantCulture)); break;
			case "press": UICamera.Press(target); break;
			case "release": UICamera.Release(); break;
			case "answer": NativeBridge.Answer(arg); break;
			case "back": Input.PressKey(KeyCode.Escape); break;
			case "pause": _paused = true; Engine.ApplicationPause(true); break;
			case "resume": _paused = false; Engine.ApplicationPause(false); break;
			case "music": NativeBridge.SendDeviceMusicEvent(arg); break;
			case "wait": Run(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
			case "step": secondsPerCommand = float.Parse(arg, CultureInfo.InvariantCulture); return true;
			case "quit": return false;
			case "": break;
			default: Console.WriteLine("unknown command: " + words[0]); return true;
		}
		Run(secondsPerCommand);
		return true;
	}

	static void Run(float seconds)
	{
		if (!_paused)
		{
			Engine.Run(seconds);
		}
	}

	/// <summary>What a finger on PATH reaches: nothing while a phone alert is open, and only what lies
	/// inside the newest open popup while popups are open (a name is looked for there first). Null, with
	/// the reason, when it can't be reached.</summary>
	public static GameObject Reach(string path, out string refusal)
	{
		refusal = null;
		sbPopup[] popups = UnityEngine.Object.FindObjectsOfType<sbPopup>();
		Transform top = popups.Length > 0 ? popups[popups.Length - 1].transform : null;
		Transform inTop = top == null ? null : Array.Find(top.GetComponentsInChildren<Transform>(), t => ("/" + PathOf(t)).EndsWith("/" + path.TrimStart('/')));
		GameObject go = inTop != null ? inTop.gameObject : GameObject.Find(path);
		if (NativeBridge.openAlert != null)
		{
			refusal = "the alert covers the screen: " + NativeBridge.openAlert;
		}
		else if (go == null)
		{
			refusal = "not on screen: " + path;
		}
		else if (top != null && !Inside(go.transform, top))
		{
			refusal = path + " is covered by " + PathOf(top);
		}
		return refusal == null ? go : null;
	}

	static bool Inside(Transform t, Transform top)
	{
		return t != null && (t == top || Inside(t.parent, top));
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>The renderer's and the speaker's stand-in: the open alert; every active object that shows
	/// something or can be tapped, by path, with what the code set on it that is drawn; then the music
	/// and the clips played since the last screen.</summary>
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		if (NativeBridge.openAlert != null)
		{
			text.AppendLine("ALERT " + NativeBridge.openAlert);
		}
		StringBuilder objects = new StringBuilder();
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			if (go.transform.parent == null)
			{
				Describe(go.transform, go.name, objects);
			}
		}
		string[] lines = objects.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0, same = 1; i < lines.Length; i++, same++)
		{
			if (i + 1 == lines.Length || lines[i + 1] != lines[i])
			{
				text.AppendLine(lines[i] + (same > 1 ? " (x" + same + ")" : string.Empty));
				same = 0;
			}
		}
		AudioSource music = sbSoundManager.Instance == null ? null : sbSoundManager.Instance.GetComponent<AudioSource>();
		text.AppendLine("SOUND music " + (music != null && music.isPlaying ? music.clip.name + " volume " + music.volume + (music.mute ? " muted" : string.Empty) : "none")
			+ ", played: " + (NGUITools.soundsPlayed.Count > 0 ? string.Join(" ", NGUITools.soundsPlayed) : "nothing"));
		NGUITools.soundsPlayed.Clear();
		return text.ToString();
	}

	/// <summary>One line for t if it shows something or can be tapped: a label's or TextMesh's text, a
	/// sprite or texture, an Animator's parameters, a widget's colour that is not white, a grid cell's
	/// content (a creature's own parts are that content), the editor's tool.</summary>
	private static void Describe(Transform t, string path, StringBuilder text)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		StringBuilder shown = new StringBuilder();
		if (t.GetComponent<Collider>() != null)
		{
			shown.Append(" [tap]");
		}
		UIWidget widget = t.GetComponent<UIWidget>();
		if (widget != null && widget.enabled)
		{
			Show(shown, widget is UILabel ? Quote(((UILabel)widget).text)
				: widget is UISprite ? Picture("sprite", ((UISprite)widget).spriteName)
				: widget is UI2DSprite ? Picture("sprite", Name(((UI2DSprite)widget).sprite2D))
				: widget is UITexture ? Picture("texture", Name(((UITexture)widget).mainTexture)) : null);
			Show(shown, ColorName(widget.color));
		}
		TextMesh mesh = t.GetComponent<TextMesh>();
		Show(shown, mesh == null ? null : Quote(mesh.text));
		SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
		Show(shown, sprite == null || sprite.sprite == null ? null : Picture("sprite", sprite.sprite.name));
		Animator animator = t.GetComponent<Animator>();
		if (animator != null && animator.enabled && animator.parameters.Count > 0)
		{
			List<string> parameters = new List<string>();
			foreach (KeyValuePair<string, object> parameter in animator.parameters)
			{
				parameters.Add(true.Equals(parameter.Value) ? parameter.Key : parameter.Key + "=" + Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
			}
			Show(shown, "anim(" + string.Join(" ", parameters) + ")");
		}
		sbCell cell = t.GetComponent<sbCell>();
		Show(shown, cell == null ? null : Content(cell));
		sbLevelEditor editor = t.GetComponent<sbLevelEditor>();
		Show(shown, editor == null ? null : Tool(editor));
		if (shown.Length > 0)
		{
			text.AppendLine(path + shown);
		}
		for (int i = 0; i < t.childCount && !(cell is sbBubble); i++)
		{
			Transform child = t.GetChild(i);
			Describe(child, path + "/" + child.name, text);
		}
	}

	static void Show(StringBuilder shown, string item)
	{
		if (!string.IsNullOrEmpty(item))
		{
			shown.Append(" " + item);
		}
	}

	static string Quote(string s)
	{
		return string.IsNullOrEmpty(s) ? null : "\"" + s + "\"";
	}

	static string Name(UnityEngine.Object asset)
	{
		return asset == null ? null : asset.name;
	}

	static string Picture(string kind, string name)
	{
		return string.IsNullOrEmpty(name) ? kind : kind + "(" + name + ")";
	}

	static readonly string[] colorNames = { "red", "orange", "yellow", "gray", "black" };
	static readonly Color[] colors = { Color.red, new Color(1f, 165 / 255f, 0f), Color.yellow, Color.gray, Color.black };

	/// <summary>A colour by name, or its rgb; white (whatever its alpha) is none.</summary>
	static string ColorName(Color c)
	{
		if (c.r == 1f && c.g == 1f && c.b == 1f)
		{
			return null;
		}
		for (int i = 0; i < colors.Length; i++)
		{
			if (colors[i].r == c.r && colors[i].g == c.g && colors[i].b == c.b)
			{
				return colorNames[i];
			}
		}
		return string.Format(CultureInfo.InvariantCulture, "rgb({0:0.##} {1:0.##} {2:0.##})", c.r, c.g, c.b);
	}

	/// <summary>A cell: its type (none when empty), and a creature's kind and size, or burst, or eaten by the boss.</summary>
	static string Content(sbCell cell)
	{
		sbBubble bubble = cell as sbBubble;
		if (bubble == null)
		{
			return cell.type == sbCell.Type.empty ? null : "<" + cell.type + ">";
		}
		return "<" + bubble.bubbleType + " " + (bubble.bubbleState == sbBubble.BubbleState.killedByBoss ? "eaten by the boss"
			: bubble.bubbleSize > 0 ? "size " + bubble.bubbleSize : "burst") + ">";
	}

	/// <summary>The editor's chosen tool (it draws none of its own).</summary>
	static string Tool(sbLevelEditor editor)
	{
		if (!(bool)Field(editor, "_hasTool"))
		{
			return "<no tool>";
		}
		object type = Field(editor, "_toolCellType");
		return "<tool " + (type.Equals(sbCell.Type.bubble) ? Field(editor, "_toolBubbleType") + " size " + Field(editor, "_toolBubbleSize") : type) + ">";
	}

	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	public static int Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "savedata"));
		Run(8f);
		Console.Write(Screen());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!Command(line))
			{
				break;
			}
			Console.Write(Screen());
		}
		return 0;
	}
}
