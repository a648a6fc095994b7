/*
 * Receives the string id of a clicked button, as MainMenu does.
 */
using UnityEngine;

public interface ButtonHandler {
	
	void handle(string buttonId);
}
