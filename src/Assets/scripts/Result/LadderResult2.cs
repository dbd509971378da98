using UnityEngine;
using UnityEngine.UI;

public class LadderResult2 : MonoBehaviour {
    public LadderResult2()
    {
        
    }
	// Use this for initialization
	void Awake () {
        // Counts every time this result screen wakes and clears the shown flag for the new result.
        Variables.LadderCount++;
        Variables.isLadderAdShowed = false;
    }
	
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
