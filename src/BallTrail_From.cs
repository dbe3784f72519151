/*
 * Extends BallTrail with public frame numbers, two float intervals, a string and a position, and
 * holds data only.
 */
using UnityEngine;

public class BallTrail_From : BallTrail {
	public int HitBackStartFrame;
	public int HitBackEndFrame;
	public int TouchTableFrame;
	public int ChangeToLoseTrailFrame;
	public string LoseBallSequence;
	public float MiddleFrameInterval;
	public float ManSideFrameInterval;
	public Vector3 TouchEffectPos;
}
