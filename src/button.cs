/*
 * A click on the object's collider passes its id to the ButtonHandler on handler, then plays the
 * click sound at volume 0.2.
 */
using UnityEngine;

public class button : MonoBehaviour {

    public GameObject handler;
    public string id;
	public AudioSource audioSource;
	public AudioClip clickSound;
	
	public void OnMouseDown () {
		ButtonHandler bh = (ButtonHandler)handler.GetComponent(typeof(ButtonHandler));
		bh.handle(id);
		audioSource.PlayOneShot(clickSound, .2f);
	}
}
