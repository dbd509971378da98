/*
 * Test component that logs a RawImage's rect size. On each button press it resizes the next
 * texture to 100x100, shows it and logs its new size.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawImageTest : MonoBehaviour {


	public RawImage rawImage;
	public Texture2D[] imageTexture;

	private int i;

	// Use this for initialization
	void Start () {
		Debug.Log (rawImage.rectTransform.rect.width);
		Debug.Log (rawImage.rectTransform.rect.height);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnButtonPushed(){
		imageTexture[i].Resize (100,100);
		imageTexture[i].Apply ();
		rawImage.texture = imageTexture [i];
		Debug.Log (rawImage.texture.width);
		Debug.Log (rawImage.texture.height);
		// The index cycles 0, 1, 2, 0 whatever the array length, so the array needs at least three
		// textures.
		i = (i + 1) % 3;
	}
}
