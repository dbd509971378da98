/*
 * Shrinks or grows the opponent part of the score bar to 1 minus the given self ratio over half a
 * second, skipping repeated values; starts at 0.5.
 */
using UnityEngine;
public class ScoreRatioBarChange : MonoBehaviour {

	private float mLastRatio;

	public GameObject mOpponentObject;


	// Use this for initialization
	void Start () {
		mLastRatio = 0.5f;
	}

	public void updateRatioBar(float scoreRatio) {
		if (scoreRatio == mLastRatio) {
			return;
		}

		mLastRatio = scoreRatio;
		Vector3 scaleTempOpponent = new Vector3 (1.0f - scoreRatio, 1.0f, 1.0f);

		iTween.ScaleTo(mOpponentObject,scaleTempOpponent,0.5f);

	}
}
