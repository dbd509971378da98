using UnityEngine;

public class SelectThemeTest : MonoBehaviour {

	public SelectThemeHeartController mHeartController;
	public GameObject[] endObject;
	public GameObject[] startObject;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void onThemeClick(int index){
		// The move always starts at startObject[0]. index must be a valid position in endObject.
		mHeartController.move (startObject [0].transform.position, endObject [index].transform.position);
	}
}
