// Plays the game through play/, as the program itself joins it, and reads what it shows.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		Console.SetOut(output);
	}

	static ShapeSlide Start(int seed = 1)
	{
		ShapeSlide game = Play.Load(seed);
		Host.Frame();
		return game;
	}

	[Fact]
	public void StartShowsAFullBoardOfTheCurrentScheme()
	{
		Start();
		Assert.Equal(100, ShapeSlide.grid.Length);
		foreach (Transform t in ShapeSlide.grid)
			Assert.Equal(ShapeSlide.CurrentColorScheme.colors[t.GetComponent<Spot>().colorIdx], t.renderer.material.color);
	}
}
