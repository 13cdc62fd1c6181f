using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The program's start: Unity's part (the scenes' setups and the frame loop), and the device's screen and touch
/// through stdin/stdout: show, tap PATH, type PATH TEXT, wait SECONDS, quit.
/// Options: --save DIR (PlayerPrefs and the persistent data; host/save by default).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string save = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "save");
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--save")
				save = args[i + 1];
		}
		save = Path.GetFullPath(save);
		Directory.CreateDirectory(save);
		PlayerPrefs.FilePath = Path.Combine(save, "PlayerPrefs.json");
		Application.persistentDataPath = save;

		RegisterScenes();
		SceneManager.LoadScene("StartScene");

		var commands = new BlockingCollection<string>();
		var reader = new Thread(delegate () {
			string line;
			while ((line = Console.In.ReadLine()) != null)
				commands.Add(line);
			commands.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		// Idle frames keep the wall clock's pace: each is due one step after the one before (wait runs frames at once).
		var clock = System.Diagnostics.Stopwatch.StartNew();
		double due = 0;
		while (!commands.IsCompleted)
		{
			string command;
			if (commands.TryTake(out command, Math.Max(0, (int)((due - clock.Elapsed.TotalSeconds) * TimeSpan.MillisecondsPerSecond))))
			{
				if (!Run(command.Trim()))
					break;
			}
			else
			{
				Engine.Frame();
				due += Engine.Step;
			}
		}
		return 0;
	}

	/// Unity's part: each scene's setup, by the scene's name.
	public static void RegisterScenes()
	{
		Engine.RegisterScene("StartScene", StartScene.Setup);
		Engine.RegisterScene("MainMenu", MainMenuScene.Setup);
		Engine.RegisterScene("Gameplay", GameplayScene.Setup);
		ClanScenes.Register();
	}

	static bool Run(string command)
	{
		string[] words = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		Console.WriteLine("> " + command);
		try
		{
			switch (words[0])
			{
				case "quit":
					return false;
				case "show":
					Show();
					break;
				case "tap":
					Tap(command.Substring(4).Trim());
					break;
				case "type":
					Type(words[1], words.Length > 2 ? words[2] : string.Empty);
					break;
				case "wait":
					Engine.RunFrames(Mathf.CeilToInt(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) / Engine.Step));
					break;
				default:
					Console.WriteLine("commands: show | tap PATH | type PATH TEXT | wait SECONDS | quit");
					break;
			}
		}
		catch (ArgumentException e)
		{
			Console.WriteLine(e.Message);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
		return true;
	}

	// ---- the screen ----

	static List<GameObject> Roots(bool keptAcrossScenes)
	{
		var sceneRoots = new List<GameObject>(SceneManager.GetActiveScene().GetRootGameObjects());
		if (!keptAcrossScenes)
			return sceneRoots;
		var kept = new List<GameObject>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.parent == null && !sceneRoots.Contains(t.gameObject))
				kept.Add(t.gameObject);
		}
		return kept;
	}

	static void Show()
	{
		Console.WriteLine("# scene " + SceneManager.GetActiveScene().name);
		foreach (GameObject root in Roots(false))
			Print(root, 0);
		Console.WriteLine("# DontDestroyOnLoad");
		foreach (GameObject root in Roots(true))
			Print(root, 0);
	}

	static void Print(GameObject go, int depth)
	{
		if (!go.activeSelf)
			return;
		string line = new string(' ', depth * 2) + go.name;
		Text text = go.GetComponent<Text>();
		TMP_Text tmpText = go.GetComponent<TMP_Text>();
		if (text != null)
			line += " \"" + text.text.Replace("\n", "\\n") + "\"";
		if (tmpText != null)
			line += " \"" + tmpText.text.Replace("\n", "\\n") + "\"";
		InputField input = go.GetComponent<InputField>();
		if (input != null)
			line += " [input \"" + input.text + "\"]";
		Button button = go.GetComponent<Button>();
		if (button != null)
			line += button.IsInteractable() ? " [button]" : " [button, not interactable]";
		Console.WriteLine(line);
		if (go.GetComponent<Cyclist>() != null)
			return; // a rider's sprites
		for (int i = 0; i < go.transform.childCount; i++)
			Print(go.transform.GetChild(i).gameObject, depth + 1);
	}

	// ---- the touch ----

	static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		var candidates = Roots(false);
		candidates.AddRange(Roots(true));
		foreach (GameObject root in candidates)
		{
			GameObject found = Find(root, names, 0);
			if (found != null)
				return found;
		}
		throw new ArgumentException("no active object at " + path);
	}

	static GameObject Find(GameObject go, string[] names, int index)
	{
		if (!go.activeSelf || (go.name != names[index] && go.name + "#" + Occurrence(go) != names[index]))
			return null;
		if (index == names.Length - 1)
			return go;
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject found = Find(go.transform.GetChild(i).gameObject, names, index + 1);
			if (found != null)
				return found;
		}
		return null;
	}

	// NAME#N in a path: the N-th active object of that name under the same parent.
	static int Occurrence(GameObject go)
	{
		Transform parent = go.transform.parent;
		int n = 1;
		for (int i = 0; parent != null && parent.GetChild(i) != go.transform; i++)
		{
			if (parent.GetChild(i).gameObject.activeSelf && parent.GetChild(i).name == go.name)
				n++;
		}
		return n;
	}

	static void Tap(string path)
	{
		GameObject target = Find(path);
		Button button = target.GetComponentInParent<Button>();
		if (button != null && !button.IsInteractable())
			Console.WriteLine(path + " is not interactable");
		else if (ExecuteEvents.ExecuteHierarchy(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler) == null)
			Console.WriteLine("nothing to tap at " + path);
	}

	static void Type(string path, string text)
	{
		InputField input = Find(path).GetComponent<InputField>();
		if (input == null)
			throw new ArgumentException("no input field at " + path);
		input.text = text;
		input.onEndEdit.Invoke(input.text);
	}
}
