/*
 * A short-lived notice: each Create loads a new copy of the prefab under the app's container
 * behaviour and fits it to that parent, and Show schedules its removal two seconds later through a
 * coroutine on the same behaviour. Removal hides, detaches and destroys the object, then asks
 * Unity to unload unused assets.
 */
using UnityEngine;
using System.Collections;

public class NetWorkAttention{
	
	private GameObject NAObject;

	private RectTransform AttentionTransform;

	private NetWorkAttention(){
		NAObject = AssetsManager.LoadControlPrefab ("NetWorkAttention");
		AttentionTransform = NAObject.GetComponent<RectTransform> ();
		NAObject.transform.SetParent (MemedaContainerController.mAppMonoBehaviour.transform);
		SetPosition ();
	}

	private void SetPosition(){
		AttentionTransform.transform.localPosition = new Vector3 (0,0,-30);
		AttentionTransform.localScale = new Vector3 (1,1,1);
		AttentionTransform.offsetMax = Vector3.zero;
		AttentionTransform.offsetMin= Vector3.zero;
	}

	public static NetWorkAttention Create(){
		return new NetWorkAttention ();
	}

	public void Show(){
		if (NAObject != null) {
			MemedaContainerController.mAppMonoBehaviour.StartCoroutine(Dismiss());
		}
	}

	IEnumerator Dismiss(){
		yield return new WaitForSeconds (2);
		if (NAObject != null) {
			NAObject.SetActive (false);
			AttentionTransform.SetParent(null);
			GameObject.Destroy(NAObject);
			// With the field null, a later Show or removal on this instance does nothing.
			NAObject = null;
			Resources.UnloadUnusedAssets();
		}
	}
}
