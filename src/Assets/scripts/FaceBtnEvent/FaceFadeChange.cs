/*
 * Coroutine helper that keeps an Image fully opaque white until fadeBeginTime, then lowers its
 * alpha by 1.5 per second until fadeEndTime, one step per frame. For example, a begin of 1 s and
 * an end of 1.4 s lower the alpha by about 0.6, to roughly 0.4. It must be run with
 * StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FaceFadeChange : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public static IEnumerator DoFadeIn(Image image, float fadeBeginTime, float fadeEndTime) {
        Color endCol = new Color(1f, 1f, 1f, 1);
        float fTimer = 0.0f;
        float endAlpha = 1;
        
        //CoolDown
        while (fTimer < fadeBeginTime) {
            fTimer += Time.deltaTime;
            image.color = endCol;
            yield return null;
        }
        
        //Show
        while (fTimer< fadeEndTime) {
            fTimer += Time.deltaTime;
            endAlpha -= Time.deltaTime * 1.5f;
            endCol.a = endAlpha;
            image.color = endCol;
            yield return null;
        }
    }
}
