/*
 * One shared loading bar object, loaded on first Show and reparented to whichever behaviour calls
 * Show next; Dismiss only deactivates it, so it is reused rather than destroyed.
 */
using UnityEngine;
using System.Collections;

public class ProgressBar {
	
	private static ProgressBar BarInstance;
	
	private static GameObject ProgressBarObject;
	
	private MonoBehaviour mBehaviour;
	
	private ProgressBar(){
	}
	
	private void SetPosition(MonoBehaviour behaviour){
		mBehaviour = behaviour;
		// Because the bar is parented to the caller, destroying that caller destroys the bar too;
		// Unity then reports the field as null and it is loaded again here.
		if (ProgressBarObject == null){
			ProgressBarObject = AssetsManager.LoadControlPrefab("ProgressBar");
		}
		ProgressBarObject.transform.SetParent(behaviour.gameObject.transform);
		RectTransform BarRectTransform = ProgressBarObject.GetComponent<RectTransform>();
		
		BarRectTransform.transform.localPosition = new Vector3(0,0,-30);
		BarRectTransform.localScale = new Vector3(1, 1,1);
		BarRectTransform.offsetMax = Vector3.zero;
		BarRectTransform.offsetMin = Vector3.zero;
	}
	
	public static void Show(MonoBehaviour behaviour){
		if (BarInstance == null) {
			BarInstance = new ProgressBar ();
		}
		
		BarInstance.SetPosition (behaviour);
		BarInstance.Show ();
	}
	
	public static void Dismiss(){
		// Dismiss before any Show does nothing.
		if (BarInstance == null) {
			return;
		}
		BarInstance.InnerDismiss ();
		
	}
	
	private void Show(){
		ProgressBarObject.SetActive (true);
	}
	
	private void InnerDismiss(){
		if (ProgressBarObject != null && ProgressBarObject.activeSelf) {
			ProgressBarObject.SetActive(false);
		}
	}
	
	IEnumerator DismissWaitSecond(){
		yield return new WaitForSeconds (3);
		BarInstance.InnerDismiss ();
	}
}
