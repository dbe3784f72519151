/*
 * Extends BallTrail with one public float, FrameInterval, and adds no behaviour.
 */
using UnityEngine;

public class BallTrail_Lose : BallTrail {
	public float FrameInterval;
}
