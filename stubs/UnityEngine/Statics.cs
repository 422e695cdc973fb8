// Stand-in for Unity's static services: Time, Screen, Input, Application, LayerMask, Resources, Debug and
// the script attributes. The host sets the input each frame; Engine advances the clock.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, realtimeSinceStartup, unscaledDeltaTime;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = Engine.FrameTime;
		public static int frameCount;
		internal static float levelLoadTime;

		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		/// <summary>
		/// deltaTime is always the fixed Engine.FrameTime step times timeScale, and
		/// realtimeSinceStartup grows by that same fixed step, whereas Unity measures both from the
		/// real clock.
		/// </summary>
		internal static void BeginFrame()
		{
			frameCount++;
			unscaledDeltaTime = Engine.FrameTime;
			deltaTime = Engine.FrameTime * timeScale;
			time += deltaTime;
			realtimeSinceStartup += unscaledDeltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = unscaledDeltaTime = levelLoadTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = Engine.FrameTime;
			frameCount = 0;
		}
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static int width = 800, height = 480;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public enum KeyCode { None = 0, Escape = 27, Space = 32, A = 97, I = 105, O = 111 }

	// The host fills the fields below before each frame; the getters are what the scripts read.
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;
		public static bool mouseButton;
		static bool mouseWasDown;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Length; } }

		/// <summary>
		/// Only button 0 can ever read as pressed in this stub; Unity also reports the other mouse
		/// buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseButton; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButton && !mouseWasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseButton && mouseWasDown; }

		public static bool GetKey(KeyCode key) { return keysDown.Contains(key) || keysPressed.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysPressed.Contains(key); }

		// A key pressed in the coming frame (down for that one frame).
		public static void PressKey(KeyCode key) { keysPressed.Add(key); }
		// A key held down, or let go, from the coming frame on.
		public static void HoldKey(KeyCode key, bool down) { if (down) keysDown.Add(key); else keysDown.Remove(key); }

		internal static void BeginFrame() { }

		internal static void EndFrame()
		{
			mouseWasDown = mouseButton;
			keysPressed.Clear();
		}

		internal static void Reset()
		{
			touches = new Touch[0];
			mousePosition = acceleration = Vector3.zero;
			mouseButton = mouseWasDown = false;
			keysDown.Clear();
			keysPressed.Clear();
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 20 }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isPlaying = true;
		public static int loadedLevel = -1;
		public static string loadedLevelName = "";
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;

		public static bool isLoadingLevel { get { return Engine.IsLoadingLevel; } }

		public static void LoadLevel(int index) { Engine.RequestLevel(index, false); }
		public static void LoadLevel(string name) { Engine.RequestLevel(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLevel(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLevel(name, true); }

		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Console.WriteLine("[engine] OpenURL " + url);
		}

		public static void Quit() { QuitRequested = true; }

		internal static void Reset()
		{
			loadedLevel = -1;
			loadedLevelName = "";
			OpenedUrls.Clear();
			QuitRequested = false;
		}
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		// Built-in layers keep Unity's numbers; a project layer gets the next free number when first named.
		public static int NameToLayer(string layerName)
		{
			// Unity returns -1 for a name that no layer has, where this stub hands out a new
			// number instead.
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Returns an operation that is already done and unloads nothing, unlike Unity, which frees
		/// assets no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Debug
	{
		public static readonly List<string> Lines = new List<string>();

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("warning: ", message); }
		public static void LogError(object message) { Engine.Errors.Add(Convert.ToString(message)); Write("error: ", message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		static void Write(string kind, object message)
		{
			string line = kind + message;
			Lines.Add(line);
			Console.WriteLine("[debug] " + line);
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// The type passed in is ignored in this stub; Unity adds the required component when the
	/// script is added.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
