// Does the Unity player's part for one game: starts scene 0, then turns input lines into frames,
// touches, keys and button messages, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
	public class Player
	{
		public TextWriter Out = Console.Out;

		public Player(string prefsFile, int? hour)
		{
			Engine.Reset();
			PlayerPrefs.FilePath = prefsFile;
			Scenes.Register(hour);
			Application.LoadLevel(0);
			// Scene 0 is loaded at the end of the first frame; its loader picks the game scene in the next,
			// whose first frame runs in the third.
			Engine.Step();
			Engine.Step();
			Engine.Step();
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		// Runs one input command; returns false on quit.
		public bool Execute(string line)
		{
			string[] a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#")) return true;
			switch (a[0])
			{
				case "wait": Engine.Run(F(a[1])); break;
				case "swipe": Swipe(a[1]); break;
				case "tap": Tap(a.Length > 2 ? new Vector2(F(a[1]), F(a[2])) : Center, 0f); break;
				case "hold": Tap(Center, F(a[1])); break;
				case "tilt": Input.acceleration = new Vector3(F(a[1]), 0f, 0f); Engine.Step(); break;
				case "key": Input.PressKey(Enum.Parse<KeyCode>(a[1], true)); Engine.Step(); break;
				case "type": GUI.TypedText = a.Length > 1 ? line.Trim().Substring(5) : ""; Engine.Step(); break;
				case "press": Press(a[1], a[2]); break;
				case "touch": TouchObject(a[1]); break;
				case "show": Show(); break;
				case "quit": Application.Quit(); break;
				default: Out.WriteLine("unknown command: " + line); break;
			}
			// The player ends on quit, and when the game quits through Application.Quit.
			if (Application.QuitRequested) Engine.Quit();
			return !Application.QuitRequested;
		}

		static Vector2 Center { get { return new Vector2(Screen.width / 2f, Screen.height / 2f); } }

		// One finger for a frame in the given phase.
		static void Frame(TouchPhase phase, Vector2 position, Vector2 delta)
		{
			Input.touches = new[] { new Touch { fingerId = 0, phase = phase, position = position, deltaPosition = delta, deltaTime = Engine.FrameTime, tapCount = 1 } };
			Engine.Step();
			Input.touches = new Touch[0];
		}

		// A finger put down, moved a third of the screen over four frames, and lifted.
		public static void Swipe(string direction)
		{
			Vector2 dir = direction == "left" ? new Vector2(-1, 0) : direction == "right" ? new Vector2(1, 0) : direction == "up" ? new Vector2(0, 1) : new Vector2(0, -1);
			Vector2 step = dir * (Screen.height / 3f / 4f), p = Center;
			Frame(TouchPhase.Began, p, new Vector2(0, 0));
			for (int i = 0; i < 4; i++) Frame(TouchPhase.Moved, p = p + step, step);
			Frame(TouchPhase.Ended, p, new Vector2(0, 0));
			Engine.Step();
		}

		// A finger put down at position, held for seconds, and lifted.
		public static void Tap(Vector2 position, float seconds)
		{
			Frame(TouchPhase.Began, position, new Vector2(0, 0));
			for (int i = Mathf.RoundToInt(seconds / Engine.FrameTime); i > 0; i--) Frame(TouchPhase.Stationary, position, new Vector2(0, 0));
			Frame(TouchPhase.Ended, position, new Vector2(0, 0));
			Engine.Step();
		}

		// The active object of that name; NAME#k: the k-th of that name (from 1) in the scene's order.
		static GameObject Find(string name)
		{
			string[] n = name.Split('#');
			return n.Length == 1 ? GameObject.Find(name) : Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == n[0]).ElementAtOrDefault(int.Parse(n[1]) - 1);
		}

		// What an NGUI button does: a finger put down on it (at the screen's corner, off the 3D buttons), and
		// as it is lifted, SendMessage(method) on the active object of that name.
		public void Press(string objectName, string method)
		{
			GameObject go = Find(objectName);
			if (go == null) { Out.WriteLine("no active object " + objectName); return; }
			Frame(TouchPhase.Began, new Vector2(0, 0), new Vector2(0, 0));
			go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			Frame(TouchPhase.Ended, new Vector2(0, 0), new Vector2(0, 0));
		}

		// A tap where the main camera shows the active object of that name.
		public void TouchObject(string objectName)
		{
			GameObject go = Find(objectName);
			if (go == null) { Out.WriteLine("no active object " + objectName); return; }
			Vector3 p = Camera.main.WorldToScreenPoint(go.collider != null ? go.collider.bounds.center : go.transform.position);
			Tap(new Vector2(p.x, p.y), 0f);
		}

		// Prints the loaded level, the active panels and every active label's and text mesh's text.
		public void Show()
		{
			Out.WriteLine("level " + Application.loadedLevel + " (" + Application.loadedLevelName + ")");
			var lines = new List<string>();
			foreach (GameObject go in Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
				if (go.name.EndsWith("Panel")) lines.Add("panel " + go.name);
			// Labels of the same name (e.g. a list's rows) are told apart by their parent's name.
			UILabel[] labels = Object.FindObjectsOfType<UILabel>().Where(l => l.enabled).ToArray();
			foreach (UILabel l in labels) lines.Add("label " + (labels.Count(o => o.name == l.name) > 1 ? l.transform.parent.name + "/" : "") + l.name + ": " + l.text);
			foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>()) lines.Add("text " + t.name + ": " + t.text);
			foreach (string l in lines) Out.WriteLine("  " + l);
		}

		public void Run(TextReader input)
		{
			string line;
			while ((line = input.ReadLine()) != null)
				if (!Execute(line)) return;
			Engine.Quit();
		}
	}
}
