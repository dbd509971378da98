using UnityEngine;

/// <summary>
/// Show, Hide and test have empty bodies, so calling them changes nothing.
/// </summary>
public class ControlTester : MonoBehaviour {
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    public void Show()
    { 
    }
    public void Hide()
    {

    }

    public void test()
    {
	}
}
