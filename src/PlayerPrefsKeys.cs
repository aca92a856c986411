/*
 * Holds the PlayerPrefs key under which the high score is saved.
 */
using UnityEngine;

public class PlayerPrefsKeys : MonoBehaviour {

	public static string highScore = "highScore";
}
