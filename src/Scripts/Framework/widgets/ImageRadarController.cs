using UnityEngine;
using UnityEngine.UI;
using System;

public class ImageRadarController : MonoBehaviour {

    //the radar chart animator
    private Animator radarAnimator;

    //the first radar chart area
    private RawImage radarImageFirst;

    //the second radar chart area for duple compare case
    private RawImage radarImageSecond;

    private byte[] imageDataFirst;

    private byte[] imageDataSecond;

    // temple for slot, statement the radar panel prefab's appearance
    private static GameObject tmpl_RadarPanel = (GameObject)Resources.Load("Prefabs/tmpl_RadarPanelImage");

    /**
     * @param parent: parent GameObject
     * description: instantiate a new radar chart widget as child of parent(which can be an panel)
     */
    public static ImageRadarController createRadarChartInsidePanel(GameObject parent) {
        // SetParent keeps the world position by default, which changes local scale; scale and zero
        // offsets are reset so the chart fills the parent's anchors.
        GameObject clone = Instantiate(tmpl_RadarPanel) as GameObject;
        clone.transform.SetParent(parent.transform);
        RectTransform thisRectTransform = clone.GetComponent<RectTransform>();
        thisRectTransform.offsetMin = new Vector3(0.0f, 0.0f, 0.0f);
            
        thisRectTransform.offsetMax = new Vector3(0.0f, 0.0f, 0.0f);
        thisRectTransform.localScale = new Vector3(1,1,1);
        return clone.GetComponent<ImageRadarController>();
    }


	/// <summary>
	/// Cached in Awake, which runs during Instantiate, so draw calls made right after
	/// createRadarChartInsidePanel find the animator.
	/// </summary>
	void Awake () {
        radarAnimator = GetComponent<Animator>();
    }
    
	// Use this for initialization
	void Start () {
        Camera mainCamera = GameObject.Find("Main Camera").camera;
        if (null == mainCamera) {
            Debug.LogError("the main camera access wrong");
            return;
        }
	}

    /**
     * @param imageDataStr: the string bytes get from network using base 64 encode
     * description: draw the first chart area for single radar chart case
     */
    public void drawRaderChart(string imageDataStr) {
        // FromBase64String throws on null or on text that is not valid base64.
        byte[] tmpImageBytes = Convert.FromBase64String(imageDataStr);
        if (imageDataFirst != null && tmpImageBytes.Equals(imageDataFirst)) return;
        transform.localPosition = new Vector3(0,0,0);
        radarImageFirst = transform.Find("RadarAreaFirst").GetComponent<RawImage>();
        radarImageFirst.color = new Color(255, 255, 255, 255);
        imageDataFirst = tmpImageBytes;
        // Clearing this field only drops the reference to the second area; the RawImage itself is
        // not hidden here.
        radarImageSecond = null;
        drawRadarPolyRegion(radarImageFirst, imageDataFirst);

        radarAnimator.SetTrigger("triShowFirstRadar");
    }

    /*
	 * description: draw the double radar chart case
	 * (in each chart, use the first chart area)
     */
    public void drawDoubleRaderCharts(string dataStr1, string dataStr2) {
        byte[] tmpByte = Convert.FromBase64String(dataStr1);
        byte[] tmpByte2 = Convert.FromBase64String(dataStr2);

        radarImageFirst = (imageDataFirst = tmpByte) != null ? transform.Find("RadarAreaFirst").GetComponent<RawImage>() : null;
        radarImageSecond = (imageDataSecond = tmpByte2) != null ? transform.Find("RadarAreaSecond").GetComponent<RawImage>() : null;
        if (null == radarImageSecond) { 
            Debug.LogWarning("Please use drawRaderChart for one radar area chart");
        }
        drawRadarPolyRegion(radarImageFirst, imageDataFirst);
        drawRadarPolyRegion(radarImageSecond, imageDataSecond);

        radarAnimator.SetTrigger("triShowFirstRadar");
        // Both triggers are set in the same frame; the animator controller decides how they play.
        radarAnimator.SetTrigger("triShowSecondRadar");
    }

    
	/*
	 * description: draw the second chart area(duple radar chart case)
     */
    public void drawSecondRaderChart(string imageStr) {
        byte[] tmpImageBytes = Convert.FromBase64String(imageStr);
        radarImageSecond = transform.Find("RadarAreaSecond").GetComponent<RawImage>();
        radarImageSecond.color = new Color(0, 0, 0, 255);
        imageDataSecond = tmpImageBytes;
        drawRadarPolyRegion(radarImageSecond, imageDataSecond);
        radarAnimator.SetTrigger("triShowSecondRadar");
    }

    void Update() {
        
    }

    /*
	 * @param radarArea: the RawImage widget for draw
     * @param imageData: the base 64 coded data
     * description: setup the rawimage with the base 64 data
     */
    private void drawRadarPolyRegion(RawImage radarArea, byte[] imageData) {
        if (null == radarArea || imageData == null) return;
        // 600x600 is only the starting size; LoadImage resizes the texture to match the decoded
        // image.
        Texture2D mTexture = new Texture2D(600, 600, TextureFormat.ARGB32, false);
        mTexture.LoadImage(imageData);
        // The previous texture is destroyed before being replaced, so repeated draws do not pile
        // up textures.
        Destroy(radarArea.texture);
        radarArea.texture = mTexture;
        // Keeps the existing tint and forces full opacity.
        Color color1 = radarArea.color;
        color1.a = 1.0f;
        radarArea.color = color1;
    }
}
