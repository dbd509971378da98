using UnityEngine;
using UnityEngine.UI;
using com.fentevan;

public class PushTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Has no body, so wiring it to a UI event does nothing.
	/// </summary>
	public void PushInit(){
	}
}
