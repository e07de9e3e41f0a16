// The host's command loop: boots the game and carries out the typed commands of README.md on the
// Unity stand-in. Tests drive this same class.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameHost
{
	public const float FrameTime = 1f / 30f;
	readonly TextWriter _out;

	public GameHost(TextWriter output)
	{
		_out = output;
	}

	/// <summary>Clears the engine, hands it the scene and prefab builders and loads the first scene.</summary>
	public void Boot(string firstScene = "Island")
	{
		HostLoop.Reset();
		EasyTouch.ResetAll();
		string seed = Environment.GetEnvironmentVariable("GAME_SEED");
		if (!string.IsNullOrEmpty(seed)) UnityEngine.Random.InitState(int.Parse(seed));
		GameServer.StartFromSetting();
		HostLoop.SceneBuilder = SceneBuilders.Build;
		HostLoop.PrefabBuilder = PrefabBuilders.Build;
		SceneManager.LoadScene(firstScene);
		HostLoop.Run(0.5f, FrameTime);
	}

	/// <summary>Carries out one command line; false on quit.</summary>
	public bool Execute(string line)
	{
		string[] p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0 || p[0].StartsWith("#")) return true;
		try
		{
			switch (p[0])
			{
				case "quit": return false;
				case "scene": SceneManager.LoadScene(p[1]); HostLoop.Run(0.5f, FrameTime); break;
				case "wait": HostLoop.Run(Num(p[1]), FrameTime); break;
				case "tap": // an object by name, else a button an OnGUI pass drew with that text
					string name = string.Join(" ", p.Skip(1));
					if (GameObject.Find(name) == null && GUI.Press(name)) HostLoop.Run(0.2f, FrameTime); else Pointer.Tap(Find(name)); break;
				case "twist": Pointer.Twist(p.Length > 1 ? Num(p[1]) : 90f); break;
				case "pinch": Pointer.Pinch(p[1] == "out", p.Length > 2 ? Num(p[2]) : 1f); break;
				case "swipe": Pointer.Swipe(p[1]); break;
				case "drag": // drag OBJECT X Y [SECONDSs]: a last token such as "2.5s" makes it a gesture of that length, holding at the end
					int n = p.Length > 4 && p[p.Length - 1].EndsWith("s") ? 1 : 0;
					Pointer.Drag(Find(string.Join(" ", p.Skip(1).Take(p.Length - 3 - n))), Num(p[p.Length - 2 - n]), Num(p[p.Length - 1 - n]), n == 1 ? Num(p[p.Length - 1].TrimEnd('s')) : 0f); break;
				case "tilt": Input.acceleration = new Vector3(Num(p[1]), Num(p[2]), -1f); HostLoop.Run(0.1f, FrameTime); break;
				case "show": Show(); break;
				case "state": State(); break;
				default: _out.WriteLine("unknown command: " + p[0]); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			_out.WriteLine("error: " + e.Message);
		}
		return true;
	}

	static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>An active object by name (or path); the most recently made one when several share the name; else the button
	/// whose label shows that text.</summary>
	public static GameObject Find(string name)
	{
		GameObject go = HostLoop.SceneObjects.LastOrDefault(o => o && o.activeInHierarchy && o.name == name);
		if (go == null) go = GameObject.Find(name);
		if (go == null)
		{
			Component label = UILabel.VisibleLabels().FirstOrDefault(l => l.text == name) ??
				(Component)UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.text == name);
			for (Transform t = label != null ? label.transform : null; t != null && go == null; t = t.parent)
				if (t.GetComponent<Collider>() != null || t.GetComponent<UnityEngine.UI.Button>() != null) go = t.gameObject;
		}
		if (go == null) throw new ArgumentException("no active object named " + name);
		return go;
	}

	/// <summary>The scene name and the text of every visible label.</summary>
	public void Show()
	{
		_out.WriteLine("scene: " + SceneManager.GetActiveScene().name);
		foreach (UILabel label in UILabel.VisibleLabels()) _out.WriteLine(label.name + ": " + label.text.Replace("\n", " "));
		foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
			if (text.enabled && text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text) && text.canvasRenderer.GetAlpha() > 0.001f) _out.WriteLine(text.name + ": " + text.text.Replace("\n", " "));
		foreach (var (kind, text) in GUI.Drawn) _out.WriteLine("GUI " + kind + ": " + text);
	}

	/// <summary>The saved progress, as PlayerPrefs holds it.</summary>
	public void State()
	{
		foreach (var pair in PlayerPrefs.Snapshot().OrderBy(k => k.Key, StringComparer.Ordinal)) _out.WriteLine(pair.Key + " = " + pair.Value);
	}
}
