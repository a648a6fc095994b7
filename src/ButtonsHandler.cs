/*
 * Writes the given button identifier to the Unity console, nothing more.
 */
using UnityEngine;

public class ButtonsHandler {
    public static void Handle(string buttonId) {
        Debug.Log(buttonId);
    }
}
