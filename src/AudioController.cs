/*
 * Holds the game's sound sources in a static instance so gameplay code can play them directly.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	public static AudioController me;

	public AudioSource gameOverNoNewHighScore, gameOverNewHighScore, gameOverTimeUp;
	public AudioSource[] countdown = new AudioSource[5];

    private void Start()
    {
        me = this;
    }
}
