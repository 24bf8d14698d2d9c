/*
 * Exposes one public GameController field for the Inspector and has no behavior.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {
	public GameController GameC;
}
