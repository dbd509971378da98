/*
 * Animates a group of heart objects toward a target and drives a text Animator. move places the
 * object at start, sets isShow and tweens x and y over 0.3 s. iTween then calls animationEnd,
 * which sets isStart, and animationTotalEnd clears both flags. Start gives each heart a random
 * uniform scale between 0.9 and 1.1.
 */
using UnityEngine;
using System.Collections;

public class SelectThemeHeartController : MonoBehaviour {
	public GameObject[] heartObjectList;

	private Vector3 mStart;
	private Vector3 mEnd;
	private bool isStartMove = false;

	public Animator text;
	
	void Start () {	
		setRandomScale ();
	}

	public void move(Vector3 start,Vector3 end)
	{
		this.gameObject.transform.position = start;
		text.SetBool("isShow",true);
		Hashtable ht = new Hashtable();
		ht.Add("easeType", iTween.EaseType.easeOutQuint);
		ht.Add("time", 0.3f);
		ht.Add("loopType", "none");
		// iTween finds the completion method by this name string, so renaming animationEnd breaks
		// the chain.
		ht.Add("oncomplete", "animationEnd");
		// Only x and y are tweened, so z keeps the start value.
		ht.Add("x", end.x);
		ht.Add("y", end.y);
		iTween.MoveTo(this.gameObject, ht);
	}

	public void animationEnd()
	{
		Debug.Log ("aniamtion end");
		text.SetBool ("isStart", true);
	}

	public void animationTotalEnd()
	{
		text.SetBool("isStart",false);
		text.SetBool("isShow",false);
	}
	public void setRandomScale()
	{
		foreach (GameObject go in heartObjectList) {
			float diff = Random.Range(0.9f,1.1f);
			go.transform.localScale = new Vector3(diff,diff,1);
		}

	}
}
