using UnityEngine;

public class ShareDialogController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Hides the dialog if it is shown; otherwise does nothing.
    /// </summary>
    public void dismissDialog()
    {
        Debug.Log("rank panel clicked");
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
