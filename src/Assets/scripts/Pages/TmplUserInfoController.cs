/*
 * Fills a user card prefab on the match page: createUserInfoInsidePanel instantiates the prefab
 * loaded once into a static field, puts it under a panel and resets its scale and position.
 * fillUserInfo, called through SendMessage, then writes avatar, name, score, level, region and
 * gender.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TmplUserInfoController : MonoBehaviour
{
	public RawImage header;
	public GameObject oTextInfoPanel;
	public Text txtUserName, txtUserLevel, txtUserRank, txtUserLocation;
	public Image imgGender;
	public Sprite sprMale, sprFemale;
	public Texture2D txtureUnknown; 

    public MatchSceneFromChallengeController controller;
    private static GameObject tmpl_UserInfo = (GameObject)Resources.Load("Prefabs/tmpl_UserInfo");
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public bool initWithUnknownUser()
	{
		header.texture = txtureUnknown;
		header.transform.parent.GetComponentInParent<RectTransform>().localScale = new Vector3 (1f, 1f, 1f);
		oTextInfoPanel.SetActive (false);
		return true;
	}

	/// <summary>
	/// For other users the avatar download also gets the enclosing match controller and the text
	/// panel, and the panel is hidden first. Names over 10 characters become the first 10 plus an
	/// ellipsis, so a 12-character name shows as 11.
	/// </summary>
	public bool fillUserInfo(UserBean user) {
		if (user.userId == Variables.UserInfo.userId) {
			StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage_InUser(user.headerURL, header));
		} else {
			StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage_InUser(user.headerURL, header, this.GetComponentInParent<MatchSceneFromChallengeController>(), oTextInfoPanel));
			oTextInfoPanel.SetActive (false);
		}
		string showName = user.name.Length > 10 ? user.name.Substring (0, 10) + "…" : user.name;
		txtUserName.text = showName;
		txtUserRank.text = "综合分 <color='#FFEF01'>" + user.rankscore + "</color>";
		txtUserLevel.text = user.levelDescription;
		// Shows the short province name when the region is mapped, otherwise the raw value.
		txtUserLocation.text = PublicDataType.getProvinceshort.ContainsKey (user.region)? PublicDataType.getProvinceshort[user.region] : user.region;

		// Any gender other than the male value shows the female sprite.
		imgGender.overrideSprite = user.gender == (int)ALKnowledgeSexType.ALKnowledgeSexTypeMale ? sprMale : sprFemale;
		return true;
	}
	
	public static TmplUserInfoController createUserInfoInsidePanel(Transform parent) {
		GameObject gameObject = UnityEngine.Object.Instantiate (tmpl_UserInfo) as GameObject;
		gameObject.transform.SetParent(parent);
		RectTransform trans = gameObject.GetComponent<RectTransform> ();
		trans.localScale = new Vector3 (1f, 1f, 1f);
		trans.localPosition = new Vector3 (0, 0, 0);
		return gameObject.GetComponent<TmplUserInfoController> ();
	}
}
