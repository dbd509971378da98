using UnityEngine;
using UnityEngine.UI;

public class AudioTest : MonoBehaviour {

	public AudioController controller;
	public int index;
	private bool isFirstPlaying = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Change(){
	}

	public void onEditEnd(string str){
		// int.Parse throws on empty or non-numeric text, or on a value outside the int range.
		index = int.Parse (str);
	}
}
