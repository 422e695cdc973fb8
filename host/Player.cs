// Does the Unity player's part for one game: starts scene 0, then turns input lines into frames,
// touches, keys and button messages, and prints the screen.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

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
			// Scene 0 is loaded at the end of the first frame; its loader picks the game scene in the next.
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
				case "key": Input.PressKey(Enum.Parse<KeyCode>(a[1], true)); Engine.Step(); break;
				case "show": Show(); break;
				case "quit": Engine.Quit(); return false;
				default: Out.WriteLine("unknown command: " + line); break;
			}
			return !Application.QuitRequested;
		}

		public void Show()
		{
			Out.WriteLine("level " + Application.loadedLevel + " (" + Application.loadedLevelName + ")");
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
