/*
 * Draws an immediate-mode menu each frame with a greeting and name field, a title, and buttons.
 * The name field writes straight into Properties.PlayerName, capped at 20 characters, and the
 * level buttons load lvl_0 or lvl_1 without the unlock check that MainMenu applies.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    public GUISkin skin;
    public GUISkin welcome_skin;

    void OnGUI()
    {
		GUI.contentColor = Color.black;
		GUI.skin = welcome_skin;
		GUI.Label(new Rect(20f, 200f, 100f, 50f), "Bienvenue ");
		Properties.PlayerName = GUI.TextField(new Rect(90f, 201f, 150f, 20f), Properties.PlayerName, 20 );
		GUI.Label(new Rect(250f, 200f, 100f, 50f), "!");

		GUI.skin = skin;
        GUI.contentColor = Color.red;
        GUI.Label(new Rect(20f, 50f, 200f, 50f), "Voiture.");
        GUI.contentColor = Color.black;
		if (GUI.Button(new Rect(20f, 250f, 80f, 20f), "Niveau 1"))
           	Application.LoadLevel("lvl_0");
		if (GUI.Button(new Rect(20f, 280f, 80f, 20f), "Niveau 2"))
			Application.LoadLevel("lvl_1");
			
       if (GUI.Button(new Rect(20f, Screen.height-100f, 80f, 20f), "Quitter"))
			Application.Quit();

	}

    void Start()
    {
        Screen.showCursor = true;
    }

    void Update()
    {
       
    }
}
