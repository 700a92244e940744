/*
 * Toggles all game audio through AudioListener.pause when clicked, and shows the matching on or
 * off sprite.
 */
using UnityEngine;

public class CodeMusic : MonoBehaviour {
	
	public Sprite imgOn, imgOff;
	
	private SpriteRenderer mspr;
	
	void Start () {
		mspr = GetComponent<SpriteRenderer>();
		mspr.sprite = imgOn;
	}
	
	void OnMouseDown() {
		// The current sprite is the only state; a sprite other than the two assigned ones makes
		// clicks do nothing.
		if(mspr.sprite == imgOn) {
			mspr.sprite = imgOff;
			AudioListener.pause = true;
		} else if(mspr.sprite == imgOff) {
			mspr.sprite = imgOn;
			AudioListener.pause = false;
		}
	}
}
