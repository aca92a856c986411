// Plays the game through play/, as the program itself joins it, and reads what it shows and the
// scripts' own state. The game keeps static state, so the tests never run in parallel.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test captures the sound and show lines in
	/// its own empty writer.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		Console.SetOut(output);
	}

	static ShapeSlide Start(int seed = 1)
	{
		// One frame runs the scripts' Start, which is needed before the grid is read.
		ShapeSlide game = Play.Load(seed);
		Host.Frame();
		return game;
	}

	static void Do(params string[] commands)
	{
		foreach (string command in commands) Play.Run(command);
	}

	static string Labels { get { return string.Join(" | ", GUILayout.drawn); } }

	static Transform[] Line(Func<int, Transform> at)
	{
		// Ten tiles make up one row or column of the 10 by 10 grid.
		return Enumerable.Range(0, 10).Select(at).ToArray();
	}

	/// <summary>
	/// Drags, and asserts that the line of tiles has gone round by the tiles given (right or up).
	/// </summary>
	static void AssertDragTurnsRound(Func<int, Transform> at, int by, params string[] drag)
	{
		Transform[] before = Line(at);
		Do(drag);
		// For by = 1, (10 - 1) % 10 = 9 gives [b9, b0 … b8], so each tile moves one step on and
		// the last wraps to the front. For by = -3, 13 % 10 = 3 gives [b3 … b9, b0, b1, b2].
		Assert.Equal(before.Skip((10 - by) % 10).Concat(before.Take((10 - by) % 10)), Line(at));
	}

	/// <summary>
	/// Every tile in ShapeSlide.grid stands where the picture shows it: x - 10, y - 5.
	/// </summary>
	static void AssertBoardInPlace()
	{
		for (int x = 0; x < 10; x++)
			for (int y = 0; y < 10; y++)
				Assert.Equal(new Vector3(x - 10, y - 5), ShapeSlide.grid[x, y].position);
	}

	static void AssertColoursOfCurrentScheme()
	{
		foreach (Transform t in ShapeSlide.grid)
			Assert.Equal(ShapeSlide.CurrentColorScheme.colors[t.GetComponent<Spot>().colorIdx], t.renderer.material.color);
	}

	static void DoubleTap(int x, int y)
	{
		// The two taps fall in back-to-back frames, and grid cell (x, y) is pressed at world (x -
		// 10, y - 5).
		Do($"press {x - 10} {y - 5}", "release", $"press {x - 10} {y - 5}", "release");
	}

	/// <summary>
	/// Colours the board as a chequerboard of 0 and 1 with the cells given in 2.
	/// </summary>
	static void Paint(params (int x, int y)[] cells)
	{
		for (int x = 0; x < 10; x++)
			for (int y = 0; y < 10; y++)
				ShapeSlide.grid[x, y].GetComponent<Spot>().colorIdx = cells.Contains((x, y)) ? 2 : (x + y) % 2;
	}

	static Shape Collect(params (int x, int y)[] cells)
	{
		Paint(cells);
		Transform tile = ShapeSlide.grid[cells[0].x, cells[0].y];
		DoubleTap(cells[0].x, cells[0].y);
		// The collected tiles become children of the Shape, so the parent is read after the tap.
		return tile.parent.GetComponent<Shape>();
	}

	/// <summary>
	/// Presses one of the shape's tiles and lets go with its root at (x, y).
	/// </summary>
	static void Drag(Shape shape, float x, float y)
	{
		Vector3 tile = shape.transform.GetChild(0).position;
		// Invariant formatting keeps the decimal point as Number expects.
		Do(FormattableString.Invariant($"press {tile.x} {tile.y}"), FormattableString.Invariant($"move {x} {y}"), "release");
	}

	[Fact]
	public void StartShowsAFullBoardAndAnEmptyOneAndTheSavedHighScoreAfterTheGame()
	{
		PlayerPrefs.SetInt(PlayerPrefsKeys.highScore, 77);
		Start();
		AssertBoardInPlace();
		AssertColoursOfCurrentScheme();
		Do("show");
		string[] shown = output.ToString().Split('\n');
		Assert.StartsWith("Time: 0 | Score: 0 | [Color scheme: Bright] | [Give Up]", shown[0]);
		// The first two lines are the labels and the "From … to …" heading.
		string picture = string.Concat(shown.Skip(2));
		// The empty board's grey spots are outside the scheme and show as '.', while the 100
		// coloured tiles show as digits.
		Assert.Equal(100, picture.Count(c => c == '.'));
		Assert.Equal(100, picture.Count(char.IsDigit));
		// The extra frame lets the game-over labels be drawn.
		Do("click Give Up", "wait 0.01");
		Assert.Contains("High score: 77", Labels);
	}

	[Fact]
	public void DraggingSlidesARowOrAColumnRoundAndATurnGoesOnWithTheColumn()
	{
		Start();
		// Pressing world (-8, 0) takes grid cell (2, 5), and moving one unit right turns row 5 by
		// one.
		AssertDragTurnsRound(x => ShapeSlide.grid[x, 5], 1, "press -8 0", "move -7 0", "move -7 0", "release");
		AssertDragTurnsRound(y => ShapeSlide.grid[5, y], 1, "press -5 -3", "move -5 -2", "move -5 -2", "release");

		Transform[] row = Line(x => ShapeSlide.grid[x, 2]);
		Do("press -3 -3", "move -2 -3", "move -2 -3", "move -2 -1", "move -2 0", "release");
		// Row 2 went one step right, so row[9] wrapped to x 0; the tile that came to x 8 then went
		// up column 8.
		Assert.Same(row[9], ShapeSlide.grid[0, 2]);
		Assert.Same(row[7], ShapeSlide.grid[8, 3]);
		AssertBoardInPlace();
	}

	[Fact]
	public void SlidesWrapAtTheLeftAndBottomEdgesToo()
	{
		Start();
		AssertDragTurnsRound(x => ShapeSlide.grid[x, 5], -3, "press -8 0", "move -9 0", "move -11 0", "release");
		AssertDragTurnsRound(y => ShapeSlide.grid[5, y], -3, "press -5 2", "move -5 1", "move -5 -1", "release");
		AssertBoardInPlace();
	}

	[Fact]
	public void DoubleTapCollectsASameColourGroupOfNAsAShapeWorthNSquared()
	{
		Start();
		Paint((3, 3), (4, 3), (4, 4));
		Transform tile = ShapeSlide.grid[3, 3];
		// Taps 0.2 s apart do not count as a double tap, so the tile stays in the grid.
		Do("press -7 -2", "release", "wait 0.2", "press -7 -2", "release", "wait 0.2");
		Assert.Same(tile, ShapeSlide.grid[3, 3]);

		Shape shape = Collect((3, 3), (4, 3), (4, 4));
		Assert.Equal(3, shape.transform.childCount);
		// Three tiles are worth 3 * 3 = 9.
		Assert.Equal(9, shape.score);
		// (16, 0) is the side column set by groupColX in Load.
		Assert.Equal(new Vector3(16, 0), shape.transform.position);
		AssertBoardInPlace();

		Transform lone = ShapeSlide.grid[6, 6];
		DoubleTap(6, 6);
		Assert.Same(lone, ShapeSlide.grid[6, 6]);
	}

	[Fact]
	public void ShapesArePlacedOnlyOnFreeCellsAndLiftedWithTheirScore()
	{
		Start();
		Shape a = Collect((0, 0), (1, 0));
		// Two tiles placed on the second board score 2 * 2 = 4.
		Drag(a, .5f, -5);
		Assert.Contains("Score: 4", Labels);
		Shape b = Collect((5, 5), (6, 5));
		// Both drops are refused: root -0.5 lies outside the free cells and 1.5 overlaps a, so b
		// goes back to (16, 0) and scores nothing.
		Drag(b, -.5f, -5);
		Assert.Equal(new Vector3(16, 0), b.transform.position);
		Drag(b, 1.5f, -5);
		Assert.Equal(new Vector3(16, 0), b.transform.position);
		Assert.Contains("Score: 4", Labels);

		Drag(a, 5.5f, 0);
		Assert.Contains("Score: 4", Labels);
		Drag(b, .5f, -5);
		Assert.Contains("Score: 8", Labels);
		// Now that b fills those cells, a goes back to the side column and its 4 points are taken
		// off.
		Drag(a, .5f, -5);
		Assert.Equal(new Vector3(16, 0), a.transform.position);
		Assert.Contains("Score: 4", Labels);
	}

	[Fact]
	public void FillingTheSecondBoardEndsTheGameWithTheSecondsLeftAsABonus()
	{
		PlayerPrefs.DeleteKey(PlayerPrefsKeys.highScore);
		ShapeSlide game = Play.Load(1);
		// A one-colour scheme set before the first frame makes the whole board one group of 100.
		game.colorSchemes = new ColorSwatch[] {new ColorSwatch {name = "One", colors = new Color[] {Color.white}}};
		Host.Frame();
		Transform tile = ShapeSlide.grid[0, 0];
		DoubleTap(0, 0);
		Shape shape = tile.parent.GetComponent<Shape>();
		Assert.Equal(100, shape.transform.childCount);
		Drag(shape, 4.5f, -.5f);
		// 100 * 100 = 10000 for the shape, plus 59 as the seconds-left bonus.
		Assert.Equal("Score: 10059 | NEW HIGH SCORE! | [Again!] | [Reset high score]", Labels);
		Assert.Equal(10059, PlayerPrefs.GetInt(PlayerPrefsKeys.highScore));
		Assert.Contains("Sound: Game over, new high score", output.ToString());
	}

	[Fact]
	public void GiveUpAgainAndResetHighScore()
	{
		PlayerPrefs.SetInt(PlayerPrefsKeys.highScore, 50);
		Start();
		Drag(Collect((0, 0), (1, 0)), .5f, -5);
		Do("click Give Up", "wait 0.01");
		Assert.Equal("Score: 4 | High score: 50 | [Again!] | [Reset high score]", Labels);
		Do("click Again!", "wait 0.01");
		Assert.StartsWith("Time: 0 | Score: 0", Labels);
		// Tiles convert to false once destroyed, so this checks that every cell holds a live tile
		// after Again.
		Assert.All(ShapeSlide.grid.Cast<Transform>(), t => Assert.True(t));
		AssertBoardInPlace();
		// Reset high score is clicked in the frame after Give Up, when its button is drawn.
		Do("click Give Up", "click Reset high score", "wait 0.01");
		Assert.Contains("High score: 0", Labels);
		Assert.False(PlayerPrefs.HasKey(PlayerPrefsKeys.highScore));
	}

	[Fact]
	public void ColourSchemeButtonRecoloursEveryTileAndWraps()
	{
		Start();
		Do("click Color scheme");
		Assert.Equal("Pastel", ShapeSlide.CurrentColorScheme.name);
		AssertColoursOfCurrentScheme();
		Do("click Color scheme");
		Assert.Equal("Bright", ShapeSlide.CurrentColorScheme.name);
		AssertColoursOfCurrentScheme();
	}

	[Fact]
	public void AGameLeftAloneCountsDownAndEndsWhenTheTimeIsUp()
	{
		PlayerPrefs.SetInt(PlayerPrefsKeys.highScore, 1);
		Start();
		// 61 seconds runs past the 60-second gameDuration set in Load.
		Do("wait 61");
		string[] sounds = {"Countdown 5", "Countdown 4", "Countdown 3", "Countdown 2", "Countdown 1", "Time up", "Game over"};
		// Nothing but these sounds was printed, and they came in this order.
		Assert.Equal(sounds.Select(s => "Sound: " + s), output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()));
		Assert.Equal("Score: 0 | High score: 1 | [Again!] | [Reset high score]", Labels);
	}
}
