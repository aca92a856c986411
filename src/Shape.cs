/*
 * Per-group data: its score, the drop-board cells it fills, and whether it is placed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shape : MonoBehaviour {

	public int score;
	public List<IntVector2> gridSpots = new List<IntVector2>();
	public bool hasBeenPlaced;
}
