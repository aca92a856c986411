// Stands in for Unity's clock, input, screen, platform, log, PlayerPrefs and immediate-mode GUI:
// only what the game's scripts and play/ call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Moved on by Host.Frame.
		/// </summary>
		public static float time { get; internal set; }
	}

	public struct Touch
	{
		public Vector2 position;
	}

	/// <summary>
	/// The host sets mousePosition and mouseHeld (button 0) before a frame; there are no touches.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		static bool wasHeld;

		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }

		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && wasHeld; }

		internal static void EndFrame()
		{
			wasHeld = mouseHeld;
		}
	}

	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 540; } }
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	/// <summary>
	/// Kept as key=value lines in PlayerPrefs.txt in the working directory, written on each change.
	/// </summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> values = File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return values.TryGetValue(key, out int value) ? value : 0; }

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
			Save();
		}

		public static void Save()
		{
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class GUI
	{
		public static Color color;
	}

	public class GUILayoutOption
	{
	}

	/// <summary>
	/// Records the frame's labels and buttons (in brackets) in drawn; a button is pressed in the frame
	/// in which the host sets click to the start of its text.
	/// </summary>
	public static class GUILayout
	{
		public static List<string> drawn = new List<string>();
		public static string click;

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { drawn.Add(text); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			drawn.Add("[" + text + "]");
			if (click == null || !text.StartsWith(click)) return false;
			click = null;
			return true;
		}
	}
}
