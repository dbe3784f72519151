/*
 * Unity component pairing a UI Image with a sprite array; its two methods show or hide the image
 * by setting its enabled flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallTrail : MonoBehaviour {
	public Image TrailImage;
	public Sprite[] SpriteSequence;

	public BallTrail () {}

	public void TurnOnTrailImage() {
		TrailImage.enabled = true;
	}

	public void TurnOffTrailImage() {
		TrailImage.enabled = false;
	}
}
