/*
 * Runs the game: it builds a random colored grid of spots on one board and an empty drop board
 * beside it, times the round and keeps score. A quick re-click on a spot, detected in Spot,
 * flood-fills its same-colored connected region, replaces those cells with fresh random spots and
 * turns the region into a draggable Shape. Dropping a shape onto free drop-board cells adds its
 * score; filling the drop board, running out of time or giving up ends the game. Most state is
 * static and shared with Spot through the `me` instance set in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShapeSlide : MonoBehaviour {

	public static ShapeSlide me;

    /// <summary>
    /// Width and height of both square boards; layouts center them by subtracting dimensionSize / 2
    /// with integer division.
    /// </summary>
    public int dimensionSize = 10;
	public GameObject spotPrefab;
	public static Transform[,] grid;
	public static Transform boardContainer;
	public int boardX = -5, secondBoardX = 5;
	public ColorSwatch[] colorSchemes;
	/// <summary>
	/// Screen-pixel drift across the current slide axis that makes Spot switch axes.
	/// </summary>
	public float dragAxisSwitchRadius = 50f;
	public float dragAxisSwitchMinRadiux = 25f;

	public float gameDuration;

	/// <summary>
	/// World x where collected shapes sit in their column.
	/// </summary>
	public int groupColX;

	static int score, highScore;
	static bool newHighScore;
	static float gameStartTime;
	static Transform heldShape;
	static Transform secondBoardContainer, secondBoardShapesContainer, groupsContainer;
	/// <summary>
	/// True where a placed shape covers a drop-board cell, indexed [x, y].
	/// </summary>
	static bool[,] secondBoardGrid;
	static int selectedColorScheme;
	static GameState gameState = GameState.JustStarted;
	/// <summary>
	/// One flag per final second, so each countdown sound plays once per game.
	/// </summary>
	static bool[] playedCountdown = new bool[5];

	static GUILayoutOption[] buttonSize = new GUILayoutOption[] {GUILayout.Width(80f), GUILayout.Height(30f)};

	/// <summary>
	/// Every spot made by CreateSpot, recolored whenever the scheme changes.
	/// </summary>
	static List<Spot> allSpots = new List<Spot>();

	public static ColorSwatch CurrentColorScheme {get {return me.colorSchemes[selectedColorScheme];}}
	/// <summary>
	/// Truncated to whole seconds; Update ends the game when it reaches 0.
	/// </summary>
	static int TimeLeft {get {return (int)(me.gameDuration - (Time.time - gameStartTime));}}

	void Start () {
		me = this;
		// The grid is allocated once here; later games overwrite its cells.
		grid = new Transform[dimensionSize, dimensionSize];

		if (PlayerPrefs.HasKey(PlayerPrefsKeys.highScore))
		{
			// Without a saved key the high score stays at 0.
			highScore = PlayerPrefs.GetInt(PlayerPrefsKeys.highScore);
		}

		NewGame();
	}

	void NewGame()
	{
		gameState = GameState.InGame;
		// Resetting comes first because it destroys the previous game's drop board and shapes;
		// positions can only be set once CreateBoards has filled every grid cell.
		ResetEverything();
		CreateBoards();
		UpdatePositions();
	}

	void ResetEverything()
	{
		gameStartTime = Time.time;
		newHighScore = false;
		score = 0;
		playedCountdown = new bool[5];
		secondBoardGrid = new bool[dimensionSize, dimensionSize];
		allSpots = new List<Spot>();
		if (secondBoardContainer) Destroy (secondBoardContainer.gameObject);
		if (groupsContainer) Destroy (groupsContainer.gameObject);
		if (secondBoardShapesContainer) Destroy (secondBoardShapesContainer.gameObject);
		// Shapes from the previous game were children of the destroyed containers, so fresh empty
		// ones are created.
		groupsContainer = new GameObject("Groups Container").transform;
		secondBoardShapesContainer = new GameObject("Second Board Shapes Container").transform;
	}

	void CreateBoards()
	{
		boardContainer = new GameObject("Board Container").transform;
		for (int x = 0; x < dimensionSize; x++)
		{
			for (int y = 0; y < dimensionSize; y++)
			{
				// CreateSpot parents to boardContainer, so the container is made just before this
				// loop.
				grid[x, y] = CreateSpot();
			}
		}
		boardContainer.position = new Vector3(boardX, 0, 0);

		secondBoardContainer = new GameObject("Second Board Container").transform;
		for (int x = 0; x < dimensionSize; x++)
		{
			for (int y = 0; y < dimensionSize; y++)
			{
				// With size 10 and secondBoardX 5, cell x 0 lands at world x 0 and x 9 at 9; y
				// runs from -5 to 4.
				Transform t = (Instantiate (spotPrefab, new Vector3 (x - dimensionSize / 2 + secondBoardX, y - dimensionSize / 2, 0), Quaternion.identity) as GameObject).transform;
				t.name = string.Format("DropSpot at {0}, {1}", x, y);
				t.parent = secondBoardContainer;
				t.GetComponent<Spot>().isDropSpot = true;
			}
		}
	}

	void GameOver(Conclusion conclusion)
	{
		gameState = GameState.PostGame;
		// Only the sliding board is removed; the drop board and placed shapes stay visible until
		// the next game.
		Destroy (boardContainer.gameObject);
		// The comparison is strict, so tying the high score does not count as a new one.
		if (score > highScore)
		{
			highScore = score;
			newHighScore = true;
			PlayerPrefs.SetInt(PlayerPrefsKeys.highScore, highScore);
			PlayerPrefs.Save();
			AudioController.me.gameOverNewHighScore.Play();
		}
		else
		{
			AudioController.me.gameOverNoNewHighScore.Play();
		}
		
	}

	Transform CreateSpot()
	{
		Transform t = (Instantiate (spotPrefab) as GameObject).transform;
		// The integer overload excludes the upper bound, so the index runs from 0 to colors.Length
		// - 1.
		int rand = Random.Range (0, CurrentColorScheme.colors.Length);
		t.renderer.material.color = CurrentColorScheme.colors[rand];
		t.name = string.Format ("Spot colored {0}", t.renderer.material.color);
		Spot spotScript = t.gameObject.GetComponent<Spot>();
		// The index, not the material color, is what flood fill matches and what scheme changes
		// reapply.
		spotScript.colorIdx = rand;
		t.parent = boardContainer;
		allSpots.Add(spotScript);
		return t;
	}

	static void UpdatePositions()
	{
		for (int x = 0; x < me.dimensionSize; x++)
		{
			for (int y = 0; y < me.dimensionSize; y++)
			{
				// With size 10 and boardX -5, column 0 sits at world x -10 and column 9 at -1;
				// rows go from y -5 to 4.
				grid[x, y].position = new Vector3 (x - me.dimensionSize / 2 + me.boardX, y - me.dimensionSize / 2 );
			}
		}
	}

	public static void CollectShape(Transform t)
	{
		IntVector2 clickedGridCoor = GetGridCoordinatesFromSpot (t);
		// A transform that is not in the grid yields NullVector2, (-1, -1).
		if (clickedGridCoor == Util.NullVector2) {Debug.LogError("NULL?"); return;}

		//find shapes available in grid
		List<IntVector2> shapeSpots = new List<IntVector2>();
		SpreadShape_R (clickedGridCoor.x, clickedGridCoor.y, grid[clickedGridCoor.x, clickedGridCoor.y].GetComponent<Spot>().colorIdx, shapeSpots);

		// A lone spot with no same-colored neighbor is not collected.
		if (shapeSpots.Count != 1)
		{
			//Instantiate new shape
			List<Transform> toGroup = new List<Transform>();
			foreach (IntVector2 coors in shapeSpots)
			{
				toGroup.Add(grid[coors.x, coors.y]);

				// The replacement spot is placed on screen by the UpdatePositions call below.
				grid[coors.x, coors.y] = me.CreateSpot();
			}

			// Moving the container shifts every earlier shape down 2 units, while the new shape is
			// then set at world (groupColX, 0), so the newest shape sits on top.
			groupsContainer.position += Vector3.down * 2;

			Transform rootNode = Util.CreateGroup(toGroup);
			Shape shapeScript = rootNode.gameObject.AddComponent<Shape>();
			// Score is the square of the size: 3 spots give 9 and 4 give 16.
			shapeScript.score = GetScoreForShape(toGroup.Count);
			rootNode.parent = groupsContainer;
			rootNode.position = Vector3.right * me.groupColX;
			// The flag routes later clicks on these spots to PickUpShape instead of sliding.
			foreach (Transform child in rootNode) child.GetComponent<Spot>().isShape = true;

			//Update positions to fill spots left empty by shape
			ShapeSlide.UpdatePositions ();
		}
	}

	/// <summary>
	/// Depth-first flood fill over the four neighbors that share colorIdx; visited is both the
	/// guard against revisits and the result.
	/// </summary>
	static void SpreadShape_R(int x, int y, int colorIdx, List<IntVector2> visited)
	{
		//Add this to the list of visited spots
		visited.Add (new IntVector2 (x, y));

		//Call the code on neighbors
		for (int sign = -1; sign <= 1; sign += 2)
		{
			// Neighbors outside the board are skipped before the grid is indexed.
			if (x + sign < 0 || x + sign >= me.dimensionSize)
				continue;
			if (!visited.Contains(new IntVector2( x + sign, y)))
				if (grid[x + sign, y].GetComponent<Spot>().colorIdx == colorIdx)
					SpreadShape_R (x + sign, y, colorIdx, visited);
		}

		for (int sign = -1; sign <= 1; sign += 2)
		{
			if (y + sign < 0 || y + sign >= me.dimensionSize)
				continue;
			if (!visited.Contains(new IntVector2( x, y + sign)))
				if (grid[x, y + sign].GetComponent<Spot>().colorIdx == colorIdx)
					SpreadShape_R (x, y + sign, colorIdx, visited);
		}
	}

	public static void PickUpShape(Transform root)
	{
		heldShape = root;
		Shape s = heldShape.GetComponent<Shape>();
		if (!s) {Debug.LogError("How does this shape not have a Shape on it?"); return;}
		// A placed shape frees its cells and gives its score back, so dropping it again does not
		// count it twice.
		if (s.hasBeenPlaced)
		{
			foreach (IntVector2 iv in s.gridSpots)
			{
				secondBoardGrid[iv.x, iv.y] = false;
			}
			s.gridSpots.Clear();
			score -= s.score;
			s.hasBeenPlaced = false;
		}
	}

    void DropShape()
    {
		bool offGrid = false;
		// Any child that falls off the board or onto an occupied cell rejects the whole drop.
		foreach (Transform child in heldShape)
		{
			IntVector2 coors = GetRoundedSecondBoardCoordinates(child.position.x, child.position.y);
			int x = coors.x;
			int y = coors.y;
			if (x < 0 || x > dimensionSize - 1 || y < 0 || y > dimensionSize - 1)
			{
				offGrid = true;
			}
			else
			{
				if (secondBoardGrid[x, y])
				{
					offGrid = true;
				}
			}
		}

		if (!offGrid)
		{
			Shape shapeScript = heldShape.GetComponent<Shape>();
			score += shapeScript.score;
			if (shapeScript.hasBeenPlaced)
			{
				shapeScript.gridSpots.Clear();
			}
			shapeScript.hasBeenPlaced = true;
			for (int i = heldShape.childCount - 1; i >= 0; i--) //This will cycle backwards through the list of children, so when the children are removed by changing parent, the for loop continues working intuitively
			{
				Transform child = heldShape.GetChild(i);

				Vector3 childPos = child.position;
				IntVector2 coors = GetRoundedSecondBoardCoordinates(child.position.x, child.position.y);
				// Children snap to whole world units at z -1, in front of the drop spots at z 0.
				child.position = new Vector3(Mathf.RoundToInt (childPos.x), Mathf.RoundToInt(childPos.y), - 1);

				// The cell comes from the same rounding as the snap, so grid flag and position
				// agree.
				secondBoardGrid[coors.x, coors.y] = true;
                shapeScript.gridSpots.Add(coors);
			}
			heldShape.parent = secondBoardShapesContainer;
			
			//Check if second board is full
			bool foundOne = false;
			for (int x = 0; x < dimensionSize; x++)
			{
				for (int y = 0; y < dimensionSize; y++)
				{
					// The game ends only when this scan finds no free cell.
					if (!secondBoardGrid[x, y]) foundOne = true;
				}
			}
			if (!foundOne)
			{
				// Filling the board early adds the remaining whole seconds: 12 seconds left gives
				// +12.
				score += TimeLeft;
				GameOver (Conclusion.FilledSecondBoard);
			}
		}
		else
		{
			// A rejected shape returns to world (groupColX, 0) in the column; the position is set
			// before parenting, so it is kept.
			heldShape.position = Vector3.right * me.groupColX;
			heldShape.parent = groupsContainer;
		}
	
		heldShape = null;
    }

	static int GetScoreForShape(int nSpotsInShape)
	{
		// Example: 5 spots give 25.
		return (int)Mathf.Pow (nSpotsInShape, 2);
	}

	public static IntVector2 GetGridCoordinatesFromSpot(Transform spotTrans)
	{
		// Linear search by reference over every cell.
		for (int x = 0; x < me.dimensionSize; x++)
		{
			for (int y = 0; y < me.dimensionSize; y++)
			{
				if (grid[x, y] == spotTrans)
				{
					return new IntVector2(x, y);
				}
			}
		}
		return Util.NullVector2;
	}

	IntVector2 GetRoundedSecondBoardCoordinates(float x, float y)
	{
		// Inverse of the drop-spot layout: world (0, -5) with size 10 and secondBoardX 5 gives
		// cell (0, 0).
		return new IntVector2 (Mathf.RoundToInt(x) + dimensionSize / 2 - secondBoardX, Mathf.RoundToInt(y) + dimensionSize / 2);
	}

	public static List<Transform> GetGridLine(IntVector2 coors, Axis axis)
	{
		List<Transform> vals = new List<Transform>();
		for (int i = 0; i < me.dimensionSize; i++)
		{
			// Axis.X returns row coors.y across every x; Y and Unspecified both return column
			// coors.x.
			vals.Add (grid[(axis != Axis.X) ? coors.x : i, (axis != Axis.X) ? i : coors.y]);
		}
		return vals;
	}

	void IncrementColorScheme()
	{
		selectedColorScheme++;
		// Cycles back to the first scheme after the last.
		if (selectedColorScheme >= colorSchemes.Length) selectedColorScheme = 0;
		foreach (Spot s in allSpots)
		{
			s.UpdateToColorScheme();
		}
	}

	void OnGUI()
	{
		switch (gameState)
		{
			case GameState.JustStarted:
				if (GUILayout.Button ("Start!", buttonSize)) NewGame();
				break;
			case GameState.InGame:
				GUI.color = Color.black;
				GUILayout.BeginHorizontal (GUILayout.Width(Screen.width));
				// Shows seconds elapsed, not seconds remaining.
				GUILayout.Label ("Time: " + (int)(Time.time - gameStartTime), GUILayout.Width(100));
				GUILayout.Label ("Score: " + score);
				GUILayout.FlexibleSpace();
				GUI.color = Color.white;
				if (GUILayout.Button ("Color scheme: " + CurrentColorScheme.name)) IncrementColorScheme();
				GUILayout.FlexibleSpace();
				if (GUILayout.Button ("Give Up", buttonSize)) GameOver(Conclusion.GaveUp);
				GUILayout.EndHorizontal();
				break;
			case GameState.PostGame:
				GUILayout.BeginVertical (GUILayout.Height(Screen.height));
				GUI.color = Color.black;
				GUILayout.Label ("Score: " + score);
				if (newHighScore) {GUILayout.Label ("NEW HIGH SCORE!");}
				else {GUILayout.Label ("High score: " + highScore);}
				GUI.color = Color.white;
				if (GUILayout.Button ("Again!", buttonSize)) NewGame();
				GUILayout.FlexibleSpace();
				// Clears both the saved key and the value held in memory.
				if (GUILayout.Button ("Reset high score")) {PlayerPrefs.DeleteKey(PlayerPrefsKeys.highScore); highScore = 0;}
				GUILayout.EndVertical();
				break;
		}
	}

	void Update () {
		if (gameState == GameState.InGame)
		{
			//Check for timer logic
			if (TimeLeft <= 5)
			{
				// When k seconds remain, with k from 1 to 5, countdown[k - 1] plays once; 3
				// seconds left plays index 2.
				for (int playsound_idx = 0; playsound_idx < 5; playsound_idx++)
				{
					if (TimeLeft == playsound_idx + 1)
					{
						if (!playedCountdown[playsound_idx]) 
						{
							AudioController.me.countdown[playsound_idx].Play();
							playedCountdown[playsound_idx] = true;
						}
					}
				}
			}
			// GameOver leaves the InGame state, so this branch stops running from the next frame.
			if (TimeLeft <= 0) {AudioController.me.gameOverTimeUp.Play(); GameOver(Conclusion.TimeUp);}

			//Check for dropping shapes
			if (Input.GetMouseButtonUp(0) && heldShape)
			{
				DropShape();
			}
			else if (Input.GetMouseButton(0) && heldShape)
			{
				// Adding Vector3.forward gives z 1, so the shape follows the cursor one unit in
				// front of the camera.
				heldShape.position = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward );
			}
		}
		else
		{
			// A shape still held when the game ends is dropped through the normal validity check.
			if (heldShape) DropShape(); //for giving up
		}
	}
}

public enum GameState
{
	JustStarted,
	InGame,
	PostGame
}

public enum Conclusion
{
	FilledSecondBoard,
	TimeUp,
	GaveUp
}
