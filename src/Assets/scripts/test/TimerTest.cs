/*
 * Starts an AlertTimer with per-tick and time-over callbacks. Alongside it, a plain background
 * thread prints a counter once per second, twenty times.
 */
using UnityEngine;
using System.Threading;

public class TimerTest : MonoBehaviour {

	private AlertTimer time;
	// Use this for initialization
	void Start () {
		time = new AlertTimer (this , "abc");
		time.SetRepeatCallback(delegate (object tag, int restSecond) { 
			print ("current time "+restSecond);
		});
		time.SetTimeOverCallback(delegate(object tag) { 
			print("timeover");
		});
		time.Start(20);
		// The thread runs independently of this component and of the timer, so it keeps printing
		// even if this object is destroyed.
		new Thread (new ThreadStart (startTime)).Start();
	}

	void startTime(){
		for (int i =0; i < 20; i++) {
			Thread.Sleep (1000);
			print ("hahahahah" + i);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
