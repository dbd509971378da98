using UnityEngine;
using com.fentevan;

public class longtest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void onClick(){
		Debug.Log ("robin onClick");
	}

	public void onLongPress(bool isLongPress){
		// Logs one of two messages depending on the flag and has no other effect.
		if (isLongPress) {
			Debug.Log ("robin long press true");
		} else {
			Debug.Log ("robin long press false");
		}
	}
}
