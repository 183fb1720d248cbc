// The start: does the engine's part. It registers the scenes (Scenes.cs), runs frames of 1/30 s and
// plays the game from typed commands: tap NAME, drag NAME TARGET, key KEY, wait SECONDS, look.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
	public const float FrameTime = 1f / 30f;

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "menu", false);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			string output = Command(line);
			if (output.Length > 0) Console.Write(output);
		}
		Engine.Shutdown();
	}

	/// <summary>Loads a scene; fresh clears every object and the stored preferences first (tests).</summary>
	public static void Start(string scene, bool fresh = true)
	{
		if (fresh) Engine.Reset();
		Engine.scenes = Scenes.Names;
		Engine.sceneBuilder = Scenes.Build;
		Engine.LoadNow(scene);
		Frames(2);
	}

	public static string Command(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		switch (w[0])
		{
			case "tap": return w.Length == 2 ? Tap(w[1]) : "usage: tap NAME\n";
			case "drag": return w.Length == 3 ? Drag(w[1], w[2]) : "usage: drag NAME TARGET\n";
			case "key": return w.Length == 2 ? Key(w[1]) : "usage: key KEY\n";
			case "wait": Wait(w.Length == 2 ? float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture) : 1); return "";
			case "look": return Look();
			default: return "commands: tap NAME, drag NAME TARGET, key KEY, wait SECONDS, look\n";
		}
	}

	public static void Frames(int n) { for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame(FrameTime); }
	public static void Wait(float seconds) { Frames((int)Math.Ceiling(seconds / FrameTime)); }

	public static string Tap(string name)
	{
		Vector3? p = PointOn(name);
		if (p == null) return name + " can't be tapped\n";
		Press(p.Value, true);
		Press(p.Value, false);
		return "";
	}

	/// <summary>The held cards follow the finger for a third of a second before it lifts over TARGET.</summary>
	public static string Drag(string name, string target)
	{
		Vector3? from = PointOn(name);
		if (from == null) return name + " can't be tapped\n";
		Press(from.Value, true);
		Vector3? to = null;
		for (int i = 0; i < 10; i++)
		{
			to = PointOn(target);
			if (to == null) { Press(from.Value, false); return target + " can't be reached\n"; }
			Press(to.Value, true);
		}
		Press(to.Value, false);
		return "";
	}

	public static string Key(string key)
	{
		if (!Enum.TryParse(key, true, out KeyCode code)) return "unknown key " + key + "\n";
		Engine.keys.Add(code);
		Frames(1);
		Engine.keys.Remove(code);
		return "";
	}

	static void Press(Vector3 p, bool down)
	{
		Engine.pointer = p;
		Engine.pointerDown = down;
		Frames(1);
	}

	static GameObject Find(string name)
	{
		return Engine.SceneObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
	}

	/// <summary>A screen point where NAME is the nearest thing under the finger (held cards aside). A pile
	/// stands for its top card while it has one. Where it is covered, the finger goes on its place all the same.</summary>
	static Vector3? PointOn(string name)
	{
		GameObject go = Find(name);
		Camera cam = Camera.main;
		if (go == null || cam == null) return null;
		Stack pile = go.GetComponent<Stack>();
		if (pile != null && pile.GetSize() > 0) go = pile.GetLastDR().gameObject;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null || !box.enabled) return cam.WorldToScreenPoint(go.transform.position);
		Vector3 c = go.transform.position + box.center;
		for (int i = 0; i <= 8; i++)
			for (int j = 0; j <= 4; j++)
			{
				float fz = i % 2 == 0 ? -i / 2 : (i + 1) / 2, fx = j % 2 == 0 ? -j / 2 : (j + 1) / 2;
				Vector3 p = cam.WorldToScreenPoint(new Vector3(c.x + fx * box.size.x / 6, c.y, c.z + fz * box.size.z / 10));
				var hit = Physics.RaycastAll(cam.ScreenPointToRay(p)).FirstOrDefault(h => { Card k = h.transform.GetComponent<Card>(); return k == null || !k.inhand; });
				if (hit.transform != null && hit.transform.gameObject == go) return p;
			}
		return cam.WorldToScreenPoint(c);
	}

	/// <summary>A pile's cards bottom to top, face-down ones as ##.</summary>
	public static string Pile(Stack s) { return string.Join(" ", s.cardlist.Select(k => k.flip ? "##" : k.name)); }

	/// <summary>The renderer's stand-in: the scene, the piles, every visible text and the buttons that can be tapped.</summary>
	public static string Look()
	{
		var sb = new StringBuilder("scene: " + Application.loadedLevelName + "\n");
		var objects = Engine.SceneObjects.Where(go => go.activeInHierarchy).ToList();
		AudioSource music = Camera.main != null ? Camera.main.audio : null;
		if (music != null && music.isPlaying) sb.Append("music: " + music.clip.name + "\n");
		foreach (var go in objects)
		{
			Stack s = go.GetComponent<Stack>();
			if (s != null && s.cardlist != null && (s.type != Stack.STACK_HAND || s.GetSize() > 0))
				sb.Append((go.name + ": " + Pile(s)).TrimEnd() + "\n");
		}
		if (Board.instance != null && Board.instance.awards != null)
		{
			string[] names = { "king C", "king K", "king P", "king T", "ace", "speed", "flip combo", "deck combo" };
			var won = names.Where((n, i) => Board.instance.awards.activated[i] > 0).ToArray();
			if (won.Length > 0) sb.Append("awards: " + string.Join(", ", won) + "\n");
		}
		var texts = objects.Where(go =>
		{
			TextMesh t = go.GetComponent<TextMesh>();
			Renderer r = go.GetComponent<Renderer>();
			return t != null && t.text.Length > 0 && (r == null || r.enabled) && !go.name.EndsWith("_shadow");
		}).ToList();
		foreach (var go in texts)
		{
			bool twin = objects.Count(other => other.name == go.name) > 1 && go.transform.parent != null;
			sb.Append("  " + (twin ? go.transform.parent.name + "/" : "") + go.name + ": " + go.GetComponent<TextMesh>().text.Replace("\n", " / ") + "\n");
		}
		var buttons = objects.Where(go =>
		{
			MenuButton b = go.GetComponent<MenuButton>();
			BoxCollider box = go.GetComponent<BoxCollider>();
			return b != null && !b.disabled && !b.switchoff && box != null && box.enabled && (b.targetObject != null || b.ArrowTogglemode != MenuButton.ToggleMode.NoToggle);
		}).Select(go => go.name);
		sb.Append("buttons: " + string.Join(" ", buttons) + "\n");
		return sb.ToString();
	}
}
