// The console host: plays Unity's and the phone's part (DESIGN.md "Host"). It builds scene 0 and
// scene 1, steps frames, wires standard input to the stand-ins' touch, key, pause and alert calls,
// and prints the screen as text after each command.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Host
{
	public const float secondsPerCommand = 3f;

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

	/// <summary>Runs one command line; false on quit.</summary>
	public static bool Command(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		string path = words[0] == "drag" ? arg.Substring(0, Math.Max(0, arg.LastIndexOf(' '))) : arg;
		if ((words[0] == "tap" || words[0] == "drag" || words[0] == "press") && GameObject.Find(path) == null)
		{
			Console.WriteLine("not on screen: " + path);
			return true;
		}
		if (words[0] == "answer" && NativeBridge.openAlert == null)
		{
			Console.WriteLine("no alert is open");
			return true;
		}
		switch (words[0])
		{
			case "tap": UICamera.Tap(GameObject.Find(arg)); break;
			case "drag": UICamera.Drag(GameObject.Find(path), float.Parse(arg.Substring(path.Length), CultureInfo.InvariantCulture)); break;
			case "press": UICamera.Press(GameObject.Find(arg)); break;
			case "release": UICamera.Release(); break;
			case "answer": NativeBridge.Answer(arg); break;
			case "back": Input.PressKey(KeyCode.Escape); break;
			case "pause": Engine.ApplicationPause(true); break;
			case "resume": Engine.ApplicationPause(false); break;
			case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
			case "quit": return false;
			case "": break;
			default: Console.WriteLine("unknown command: " + words[0]); return true;
		}
		Engine.Run(secondsPerCommand);
		return true;
	}

	/// <summary>The renderer's stand-in: the open alert, then every active label's text and every
	/// tappable object, by path.</summary>
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		if (NativeBridge.openAlert != null)
		{
			text.AppendLine("ALERT " + NativeBridge.openAlert);
		}
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			if (go.transform.parent == null)
			{
				Describe(go.transform, go.name, text);
			}
		}
		return text.ToString();
	}

	private static void Describe(Transform t, string path, StringBuilder text)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		UILabel label = t.GetComponent<UILabel>();
		bool tappable = t.GetComponent<Collider>() != null;
		if ((label != null && label.enabled && !string.IsNullOrEmpty(label.text)) || tappable)
		{
			text.AppendLine(path + (tappable ? " [tap]" : string.Empty) + (label != null && label.enabled ? " \"" + label.text + "\"" : string.Empty));
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			Describe(child, path + "/" + child.name, text);
		}
	}

	public static int Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "savedata"));
		Engine.Run(8f);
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
