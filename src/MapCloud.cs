/*
 * Fades and drifts two cloud sprites along shared curves. One clock, made from StartTime plus
 * unscaled time and multiplied by Speed, sets each sprite's alpha and local position. The second
 * sprite reads the curves one unit ahead.
 */
using UnityEngine;

public class MapCloud : MonoBehaviour {

	public float Speed = 1;
	public SpriteRenderer Cloud0;
	public SpriteRenderer Cloud1;
	public AnimationCurve PositionXCurve;
	public AnimationCurve PositionYCurve;
	public AnimationCurve VisibilityCurve;

	public float StartTime;
	public float MoveX;
	public float MoveY;

	void Update () {

		// Unscaled time keeps clouds moving while timeScale is zero. For example, StartTime 0.5,
		// unscaledTime 2 and Speed 2 give 5, so Cloud1 samples the curves at 6.
		float Time = (StartTime+UnityEngine.Time.unscaledTime)*Speed;

		EvaluateRenderer(Cloud0, Time);
		EvaluateRenderer(Cloud1, Time+1);

	}

	private void EvaluateRenderer(SpriteRenderer rend, float time) {

		Color col = rend.color;
		col.a = VisibilityCurve.Evaluate(time);
		rend.color = col;

		Vector3 pos = rend.transform.localPosition;
		// A zero factor leaves that axis at its current local position rather than forcing it to
		// zero.
		if (MoveX != 0) {
			pos.x = PositionXCurve.Evaluate(time)*MoveX;
		}

		if (MoveY != 0) {
			pos.y = PositionYCurve.Evaluate(time)*MoveY;
		}
		rend.transform.localPosition = pos;
			
	}

}
