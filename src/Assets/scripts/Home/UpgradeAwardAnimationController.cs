/*
 * Shows an upgrade award panel: the constructor loads a prefab, parents it under the container
 * stored by the static setRoot, and sends it the level and sprites to fill its texts and images.
 * Animator events then chain triggers: fade-in starts magnify, and magnify starts clockwise
 * rotation. Award completion runs the stored callback, and fade-out destroys the object, whose
 * OnDestroy asks the root's StartSceneController to reactivate its animator. setRoot must run
 * before construction, because the constructor reads the static root and sprites.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UpgradeAwardAnimationController : MonoBehaviour {
	
	public enum ANIMATE_STATUS
	{
		INIT = 0,
		FADEIN_DONE,
		MAGNIFY_DONE,
		AWARDANIM_DONE,
		FADEOUT_DONE,
		RATATING,
	}

	public delegate void AnimationCallback();

	private GameObject prefabObject;

	private static Transform rootTransform;
	private static AnimationCallback animationCallback;

	public Animator mainAnimator;
	public Text GradeDescription;
	public Text AwardDescription;
	public Image UpgradeImage;
	public Image LevelIcon;

	public int UpgradeToLevel;
	// 外部传入
	public static Sprite[] Sprites;


	/// <summary>
	/// The prefab is placed before it is filled and is shown only when isActive is true; otherwise
	/// setObjectActive can reveal it later.
	/// </summary>
	public UpgradeAwardAnimationController(int upgradeToLevel, bool isActive) {
		prefabObject = AssetsManager.LoadControlPrefab ("UpgradeAwardAnimation");
		setPanelPosition ();
		UpgradeToLevel = upgradeToLevel;

		Hashtable param = new Hashtable ();
		param.Add ("level", UpgradeToLevel);
		param.Add ("sprites", Sprites);
		// SendMessage calls setUpgradeDescript on the prefab's components, passing level and
		// sprites in one Hashtable.
		prefabObject.SendMessage ("setUpgradeDescript", param);

		prefabObject.SetActive (isActive);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDestroy() {
		rootTransform.gameObject.GetComponent<StartSceneController> ().setAnimatorActive();
	}

	public void setObjectActive() {
		if (prefabObject != null) {
			prefabObject.SetActive(true);
		}
	}

	/// <summary>
	/// On a null container or null sprites it logs an error and returns, leaving the earlier
	/// statics unchanged.
	/// </summary>
	public static void setRoot(GameObject container, Sprite[] sprites, AnimationCallback callback) {
		if (null == container) {
			Debug.LogError("usage of \"UpgradeAwardAnimationController.showWithSprites\" error");
			return;
		}
		if (sprites == null) {
			Debug.LogError("usage of \"UpgradeAwardAnimationController.showWithSprites\" error");
			return;
		}

		rootTransform = container.transform;
		Sprites = sprites;
		animationCallback = callback;
	}

	public void showWithSprites(int upgradeToLevel) {
	}

	private void setPanelPosition() {
		prefabObject.transform.SetParent (rootTransform);
		// Zero offsets stretch the RectTransform to fill its parent.
		prefabObject.transform.position = new Vector3 (0f, 0f, 1f);
		var rectTransForm = (RectTransform)prefabObject.transform;
		rectTransForm.offsetMax = Vector2.zero;
		rectTransForm.offsetMin = Vector2.zero;
		prefabObject.transform.localScale = new Vector3 (1f, 1f, 1f);
	}

	private void setUpgradeDescript(Hashtable param) {
		int level = (int)param ["level"];
		Sprite[] sprites = (Sprite[])param ["sprites"];

		GradeDescription.text = PublicDataType.getLevelById [level];
		AwardDescription.text = "奖励金币：" + Methods.getAwardForUpgrade(level);
		// The level must be at least 1 and below the sprite count; for level 3, the image uses
		// sprites[3] and the icon uses sprites[2].
		UpgradeImage.sprite = sprites [level];
		LevelIcon.sprite = sprites [level - 1];
	}

	public void onBtnTakeAwardClick() {
		mainAnimator.SetTrigger("triAwardAnimation");
	}

	public void onAnimationEvent (ANIMATE_STATUS status) {

		Debug.Log ("onAnimationEvent:" + status);

		switch (status) {
		case ANIMATE_STATUS.INIT:
			break;
		case ANIMATE_STATUS.FADEIN_DONE:
			mainAnimator.SetTrigger("triMagnifyShow");
			break;
		case ANIMATE_STATUS.FADEOUT_DONE:
			// Destroying the object triggers OnDestroy, which reactivates the root's animator.
			Destroy(gameObject);
			break;
		case ANIMATE_STATUS.MAGNIFY_DONE:
			mainAnimator.SetTrigger("triRotateClockwise");
			break;
		case ANIMATE_STATUS.AWARDANIM_DONE:
			animationCallback();
			Debug.Log("award animation done, auto triger fade out");
			break;
		case ANIMATE_STATUS.RATATING:
			break;
		}
	}

}
