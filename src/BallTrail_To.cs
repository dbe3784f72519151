/*
 * Extends BallTrail with a subset of BallTrail_From's fields, lacking its hit-back and lose-trail
 * frame numbers.
 */
using UnityEngine;

public class BallTrail_To : BallTrail {
	public int TouchTableFrame;
	public string LoseBallSequence;
	public float MiddleFrameInterval;
	public float ManSideFrameInterval;
	public Vector3 TouchEffectPos;
}
