// Stand-in for the Unity player (the host program): starts the game and plays it from typed taps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityStandIn;

static class Player
{
	const float Settle = 0.1f;   // game time run after a tap, send, type or key, so that its effect shows
	const string Usage = "usage: wait SECONDS | tap OBJECT | send OBJECT METHOD [ARGOBJECT] | type OBJECT TEXT | key KEYCODE | show | quit"
		+ "  (a name with spaces goes in double quotes; # starts a comment)";

	// The success paths of the game's purchases (TTIAPManager.AttemptPurchase, ResourceManager.ConfirmPurchase and
	// OnPurchaseFinished): no button sends them; the store's answer does.
	static readonly HashSet<string> Paid = new HashSet<string>
	{
		"ResourceManager.OnPurchaseSuccess", "HUDScript.OnEnergyRefillSuccess", "MapScreenScript.OnEnergyRefillSuccess",
		"WheelSpinPopupScript.OnPurchaseFinished", "WheelSpinPopupScript.StartWheelSpin", "WheelSpinPopupScript.OnWheelSpinDone",
	};

	static int Main()
	{
		// As Unity loads the first scene: its root object holds the game's Bootstrap script.
		Type bootstrap = typeof(LocalizationKey).Assembly.GetType("Bootstrap");
		if (bootstrap == null)
		{
			Console.Error.WriteLine("Player: the game assembly (Assembly-CSharp) has no class Bootstrap; there is nothing to start.");
			return 1;
		}
		// The Unity player loads the first scene itself; this one makes the Bootstrap object by
		// hand and runs one second of game time before reading commands.
		new GameObject("Bootstrap").AddComponent(bootstrap);
		Engine.Run(1f);

		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			try { Execute(line); }
			catch (Exception e) { Console.WriteLine("Player: " + e); }
		}
		if (Engine.QuitRequested) Console.WriteLine("Application.Quit: the player stops.");
		return 0;
	}

	static void Execute(string line)
	{
		string command = Words(line, 2)[0];
		List<string> w;
		switch (command)
		{
			case "wait":
				w = Words(line, 2);
				if (w.Count == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0)
				{
					Engine.Run(seconds);
					return;
				}
				break;
			case "tap":
				w = Words(line, 2);
				if (w.Count == 2)
				{
					With(w[1], go => go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver));
					return;
				}
				break;
			case "send":
				w = Words(line, 4);
				if (w.Count >= 3)
				{
					GameObject argument = null;
					if (w.Count == 4 && (argument = Find(w[3])) == null) { Console.WriteLine("no active object named " + w[3]); return; }
					With(w[1], go =>
					{
						// Unity's SendMessage calls any method of that name; this player refuses
						// the purchase success methods listed in Paid.
						MonoBehaviour paid = go.GetComponents<MonoBehaviour>().FirstOrDefault(c => Paid.Contains(c.GetType().Name + "." + w[2]));
						if (paid != null) Console.WriteLine("send refuses " + paid.GetType().Name + "." + w[2] + ": it hands out what a payment buys, and only a paid purchase reaches it");
						else go.SendMessage(w[2], argument);
					});
					return;
				}
				break;
			case "type":
				w = Words(line, 3);
				if (w.Count >= 2)
				{
					string text = w.Count == 3 ? w[2] : "";
					With(w[1], go =>
					{
						UILabel label = go.GetComponentsInChildren<UILabel>().FirstOrDefault();
						if (label != null) label.text = text;
						else Console.WriteLine(go.name + " has no label to type into");
					});
					return;
				}
				break;
			case "key":
				w = Words(line, 2);
				if (w.Count == 2 && Enum.TryParse(w[1], true, out KeyCode key) && Enum.IsDefined(typeof(KeyCode), key))
				{
					Engine.PressKey(key);
					Engine.Run(Settle);
					return;
				}
				break;
			case "show":
				Show();
				return;
		}
		Console.WriteLine(Usage);
	}

	// Runs the action on the named active object, then a few frames; or says that there is no such object.
	static void With(string name, Action<GameObject> action)
	{
		GameObject go = Find(name);
		if (go == null) { Console.WriteLine("no active object named " + name); return; }
		action(go);
		Engine.Run(Settle);
	}

	// Splits a line into at most max words; a word in double quotes may hold spaces; the last word is the rest of the line.
	static List<string> Words(string line, int max)
	{
		var words = new List<string>();
		int i = 0;
		while (i < line.Length)
		{
			if (char.IsWhiteSpace(line[i])) { i++; continue; }
			if (words.Count == max - 1) { words.Add(Unquote(line.Substring(i).Trim())); break; }
			bool quoted = line[i] == '"';
			int start = quoted ? i + 1 : i;
			int end = quoted ? line.IndexOf('"', start) : line.IndexOfAny(new[] { ' ', '\t' }, start);
			if (end < 0) end = line.Length;
			words.Add(line.Substring(start, end - start));
			i = quoted ? end + 1 : end;
		}
		return words;
	}

	static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

	// The UI root that ScreenManager makes, else null.
	static GameObject UIRoot() => Engine.RootObjects.FirstOrDefault(go => go.name == "UI Root" && go.activeInHierarchy);

	// The first active object of that name, depth first: under the UI root, then under every root; "a/b" as GameObject.Find.
	static GameObject Find(string name)
	{
		if (name.Contains("/")) return GameObject.Find(name);
		GameObject uiRoot = UIRoot();
		foreach (GameObject root in (uiRoot != null ? new[] { uiRoot } : new GameObject[0]).Concat(Engine.RootObjects))
		{
			GameObject found = Find(root.transform, name);
			if (found != null) return found;
		}
		return null;
	}

	static GameObject Find(Transform t, string name)
	{
		if (!t.gameObject.activeInHierarchy) return null;
		if (t.gameObject.name == name) return t.gameObject;
		foreach (Transform child in t)
		{
			GameObject found = Find(child, name);
			if (found != null) return found;
		}
		return null;
	}

	// What a player would see: the active objects under the UI root, with label texts and sprite names.
	static void Show()
	{
		GameObject uiRoot = UIRoot();
		foreach (GameObject root in uiRoot != null ? new[] { uiRoot } : Engine.RootObjects)
			Show(root.transform, 0);
	}

	static void Show(Transform t, int depth)
	{
		GameObject go = t.gameObject;
		if (!go.activeInHierarchy) return;
		var line = new StringBuilder(new string(' ', 2 * depth)).Append(go.name);
		// GetComponents, not GetComponent: looking must not add components to placeholder objects.
		foreach (UILabel label in go.GetComponents<UILabel>()) line.Append(" \"").Append(label.text).Append('"');
		foreach (UISprite sprite in go.GetComponents<UISprite>()) line.Append(" [").Append(sprite.spriteName).Append(']');
		Console.WriteLine(line);
		foreach (Transform child in t) Show(child, depth + 1);
	}
}
