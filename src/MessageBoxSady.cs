/*
 * Reveals a message in a UI text box one character at a time, playing the box's AudioSource for
 * each character if it has one; UpdateMessage swaps the text, and optionally the delay, then
 * restarts through InteractEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxSady : MonoBehaviour {

	public GameObject messageBox;
	public Text messageBoxText;
	public string message;
	public float characterDelay = 0.1f;

	public void InteractEvent(){
		messageBox.SetActive (true);
		// Stops any typing already running so two coroutines don't append into the same text.
		StopAllCoroutines ();
		StartCoroutine (TypeMessage());
	}

	IEnumerator TypeMessage(){
		messageBoxText.text = string.Empty;
		foreach (char c in message) {
			// The wait comes before each character, so at 0.1 a five-character message finishes
			// after 0.5 seconds.
			yield return new WaitForSeconds (characterDelay);
			messageBoxText.text += c;
			if (messageBox.GetComponent<AudioSource> () != null) {
				messageBox.GetComponent<AudioSource> ().Play ();
			}
		}
	}
		
	public void UpdateMessage(string msg){
		message = msg;
		StopAllCoroutines ();
		messageBox.SetActive (false);
		InteractEvent ();
	}

	public void UpdateMessage(string msg, float speed){
		message = msg;
		characterDelay = speed;
		StopAllCoroutines ();
		messageBox.SetActive (false);
		InteractEvent ();
	}
}
