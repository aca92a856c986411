// The start: does Unity's part for the game. It builds the scene that Unity would load, then runs
// frames on commands read from standard input, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Play
{
	/// <summary>
	/// Set by Load and read by Run, which turns the world points of mouse commands into screen
	/// points with it.
	/// </summary>
	static Camera camera;

	static void Main(string[] args)
	{
		// The seed is the first argument, else the tick count; Load passes it to Random.InitState,
		// so the same seed deals the same board.
		Load(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
		// The first frame runs every script's Start before any command is read.
		Host.Frame();
		for (string line; (line = Console.ReadLine()) != null;) Run(line);
	}

	/// <summary>
	/// A fresh scene with the game in it, before its first frame.
	/// </summary>
	public static ShapeSlide Load(int seed)
	{
		// Clearing the scene first lets Load be called again for a new game, as the tests do for
		// each case.
		Host.NewScene();
		UnityEngine.Random.InitState(seed);
		camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.orthographic = true;
		// With the 540-pixel screen height, a half-height of 9 gives 2 * 9 / 540 = 1/30 world unit
		// per pixel.
		camera.orthographicSize = 9;
		camera.transform.position = new Vector3(5, 0, -10);

		GameObject spot = new GameObject("Spot");
		spot.AddComponent<Renderer>().material.color = new Color(.5f, .5f, .5f);
		spot.AddComponent<Collider>();
		spot.AddComponent<Spot>();
		// The spot is only a template: while it is inactive, Host.Frame neither runs its scripts
		// nor hits it with the mouse, and Show skips it.
		spot.SetActive(false);

		GameObject game = new GameObject("Game");
		AudioController audio = game.AddComponent<AudioController>();
		audio.gameOverNoNewHighScore = Sound("Game over");
		audio.gameOverNewHighScore = Sound("Game over, new high score");
		audio.gameOverTimeUp = Sound("Time up");
		// Entry i gets the name "Countdown " + (i + 1), so entry 0 is "Countdown 1".
		for (int i = 0; i < audio.countdown.Length; i++) audio.countdown[i] = Sound("Countdown " + (i + 1));

		ShapeSlide slide = game.AddComponent<ShapeSlide>();
		slide.spotPrefab = spot;
		slide.gameDuration = 60;
		slide.groupColX = 16;
		slide.colorSchemes = new ColorSwatch[] {
			new ColorSwatch {name = "Bright", colors = new Color[] {new Color(1, 0, 0), new Color(0, .8f, 0), new Color(0, 0, 1), new Color(1, .9f, 0), new Color(1, 0, 1), new Color(0, 1, 1)}},
			new ColorSwatch {name = "Pastel", colors = new Color[] {new Color(1, .7f, .7f), new Color(.7f, 1, .7f), new Color(.7f, .7f, 1), new Color(1, 1, .7f), new Color(1, .7f, 1), new Color(.7f, 1, 1)}}
		};
		return slide;
	}

	static AudioSource Sound(string name)
	{
		return new GameObject(name).AddComponent<AudioSource>();
	}

	public static void Run(string line)
	{
		// Runs of spaces are ignored. An empty line gives no words, so FirstOrDefault yields null
		// and the line is reported as unknown.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
			case "press":
			case "move":
				// Press and move are the same step: the mouse is placed and held. A press after a
				// release becomes a button-down in that frame. Points are given in world units and
				// converted to screen units so that the camera's reverse conversion lands on the
				// same point.
				Input.mousePosition = camera.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2])));
				Input.mouseHeld = true;
				Host.Frame();
				break;
			case "release":
				Input.mouseHeld = false;
				Host.Frame();
				break;
			case "click":
				// The rest of the line is matched as a prefix of a button's text, so "click Color
				// scheme" presses "Color scheme: Bright".
				GUILayout.click = string.Join(" ", words.Skip(1));
				Host.Frame();
				break;
			case "wait":
				// Each frame moves the clock by 1/60 s, so "wait 0.01" runs exactly one frame.
				for (float end = Time.time + Number(words[1]); Time.time < end;) Host.Frame();
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("Unknown command: " + line);
				break;
		}
	}

	static float Number(string word)
	{
		// The invariant culture makes "0.5" parse the same under any locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The last frame's labels and [buttons], then a character for each whole world point from the
	/// front-most renderer there: its colour's index in the current scheme, '.' for another colour.
	/// </summary>
	static void Show()
	{
		// These are the labels drawn by the previous frame's OnGUI; GUILayout.drawn is cleared at
		// the start of the next one.
		Console.WriteLine(string.Join(" | ", GUILayout.drawn));
		Dictionary<(int x, int y), Transform> front = new Dictionary<(int x, int y), Transform>();
		foreach (GameObject g in Host.scene.Where(g => g.activeSelf && g.GetComponent<Renderer>()))
		{
			Vector3 p = g.transform.position;
			(int x, int y) at = ((int)Math.Floor(p.x + .5f), (int)Math.Floor(p.y + .5f));
			// The camera looks along +z from z -10, so the smaller z is nearer and wins the point.
			if (!front.TryGetValue(at, out Transform other) || p.z < other.position.z) front[at] = g.transform;
		}
		// The picture is cropped to the points that have a renderer.
		int left = front.Keys.Min(k => k.x), right = front.Keys.Max(k => k.x), top = front.Keys.Max(k => k.y), bottom = front.Keys.Min(k => k.y);
		Console.WriteLine("From ({0}, {1}) at the top left to ({2}, {3}) at the bottom right:", left, top, right, bottom);
		for (int y = top; y >= bottom; y--)
		{
			StringBuilder row = new StringBuilder();
			for (int x = left; x <= right; x++)
			{
				// -2 marks a point with no renderer and prints a space. -1 marks a colour outside
				// the scheme and prints '.'. Colours must match exactly, so in Bright, (0, .8, 0)
				// prints '1'.
				int index = front.TryGetValue((x, y), out Transform t) ? Array.IndexOf(ShapeSlide.CurrentColorScheme.colors, t.renderer.material.color) : -2;
				row.Append(index == -2 ? ' ' : index == -1 ? '.' : (char)('0' + index));
			}
			// Trailing blanks are trimmed, so rows can differ in length.
			Console.WriteLine(row.ToString().TrimEnd());
		}
	}
}
