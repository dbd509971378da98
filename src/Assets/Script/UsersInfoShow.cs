/*
 * Fills the head-to-head header once in Start from Variables.UserInfo and
 * ArenaRecord.OpponentInfo: sex icon, avatar, name and region for each side. Avatars load in
 * coroutines, so they can appear after Start returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class UsersInfoShow : MonoBehaviour {
	public RawImage myHeadImage;
    public Image mySex;

    public Text myNameText;
	public Text myLocationText;

    public Sprite manSprite;
    public Sprite womanSprite;
	//对手
	public Text opponentNameText;
	public RawImage opponentHeadImage;
	public Image opponentSex;
	public Text opponentLocationText;
	
	void Start () {
        

        // Any gender other than PublicDataType.Man shows the woman sprite.
        if (Variables.UserInfo.gender == PublicDataType.Man)
        {
            mySex.sprite = manSprite;
        }
        else {
            mySex.sprite = womanSprite;
        }
		if(ArenaRecord.OpponentInfo.gender == PublicDataType.Man)
        {
            opponentSex.sprite = manSprite;
        }
        else {
            opponentSex.sprite = womanSprite;
        }


        StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(Variables.UserInfo.headerURL, myHeadImage));
		StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(ArenaRecord.OpponentInfo.headerURL,opponentHeadImage));

		// Names longer than 8 characters show their first 8 and an ellipsis; a 10-character name
		// keeps 8.
		myNameText.text = (Variables.UserInfo.name.Length > 8)? 
				(Variables.UserInfo.name.Substring(0,8) + "…"):Variables.UserInfo.name;
		// Regions found in getProvinceshort show the mapped short form; others show as stored.
		myLocationText.text = PublicDataType.getProvinceshort.ContainsKey(Variables.UserInfo.region)
														? PublicDataType.getProvinceshort[Variables.UserInfo.region]:Variables.UserInfo.region;
		
		opponentLocationText.text = PublicDataType.getProvinceshort.ContainsKey(ArenaRecord.OpponentInfo.region)
														? PublicDataType.getProvinceshort[ArenaRecord.OpponentInfo.region]:ArenaRecord.OpponentInfo.region;
		opponentNameText.text = (ArenaRecord.OpponentInfo.name.Length > 8) ? 
			(ArenaRecord.OpponentInfo.name.Substring(0,8) + "…"):ArenaRecord.OpponentInfo.name;

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
