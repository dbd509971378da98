/*
 * Starts the loser result animation by setting the Animator's isStart bool to true.
 */
using UnityEngine;

public class LoserResultAnimation : MonoBehaviour {

    public Animator ani_LoserResult;

    public void startDispaly()
    {
        ani_LoserResult.SetBool("isStart", true);
    }

    void Start () {
	
	}
}
