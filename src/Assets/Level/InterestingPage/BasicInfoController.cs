using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class BasicInfoController : MonoBehaviour {
    public GameObject PlayerHeadImage;
    public Image PlayerSexIcon;
    public Image PlayerFriendIcon;
    public Text PlayerArea;
    public Text PlayerName;
    public Text PlayerId;
    public Text PlayerLevelTitle;
    public Text PlayerGoldenCount;

    public Sprite FemaleIcon;
    public Sprite MaleIcon;

    public Sprite ChallengeIcon;

    public RawImage HeadRawImage;
    public Image FriendIconImage;
    public Sprite FriendAddIcon;
    public Sprite FriendDeleteIcon;
    public Animator FriendActionAnimator;

    private PlayerCenterInfo mInfo;

    public Texture default_Image;
    public Sprite deletesuccess;
    public Sprite addsuccess;
    public Image friendHint;
    public bool isHintDismiss = false;

    IEnumerator Dismiss()
    {
        yield return new WaitForSeconds(1);
        if (friendHint.gameObject != null)
        {
            friendHint.gameObject.SetActive(false);
        }
    }

	// Use this for initialization
	void Start () 
    {
        HeadRawImage = PlayerHeadImage.GetComponent<RawImage>();
        FriendActionAnimator.enabled = false;
	}

    void Update()
    {
        if (isHintDismiss)
        {
            isHintDismiss = false;
            StartCoroutine(Dismiss());
        }
    }
    public void SetPlayerBasicInfo(PlayerCenterInfo info)
    {
        mInfo = info;

        if (info.PlayerHeadUrl != null & Methods.isLegalHeadUrl( info.PlayerHeadUrl))
        {
            StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(info.PlayerHeadUrl, HeadRawImage));
            //需求变更会把头像改小
            HeadRawImage.transform.parent.GetComponentInParent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
        }
        else
        {
            HeadRawImage.texture = default_Image;
            HeadRawImage.transform.parent.GetComponentInParent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
        }

        if (info.PlayerSex == PublicDataType.Woman)
        {
            PlayerSexIcon.sprite = FemaleIcon;
        }
        else
        {
            PlayerSexIcon.sprite = MaleIcon;
        }

        if (info.PlayerId != Variables.UserInfo.userId)
        {
            PlayerFriendIcon.sprite = ChallengeIcon;
        }

        PlayerArea.text = PublicDataType.getProvinceshort.ContainsKey(info.PlayerArea) ? PublicDataType.getProvinceshort[info.PlayerArea] : info.PlayerArea;
        PlayerName.text = info.PlayerName;
        PlayerId.text = "ID: " + info.PlayerId.ToString();
        PlayerLevelTitle.text = info.PlayerLevel.ToString();
        PlayerGoldenCount.text = info.PlayerGoldenCount.ToString();

        if (info.isFriend)
        {
            FriendIconImage.sprite = FriendDeleteIcon;
        }
        else
        {
            FriendIconImage.sprite = FriendAddIcon;
        }
    }

    public void onFriendClicked()
    {
        if (mInfo.isFriend)
        {
            StartCoroutine(ServiceProvider.DeleteFriend(mInfo.PlayerId, result =>
            {
                int errorCode = int.Parse(result["errorCode"].ToString());
                if (errorCode == 0)
                {
                    friendHint.sprite = deletesuccess;
                    friendHint.gameObject.SetActive(true);
                    isHintDismiss = true;
                    FriendIconImage.sprite = FriendAddIcon;
                    mInfo.isFriend = false;
                }
                else
                {
                    Toast.Show("好友删除失败");
                }
            }));
        }
        else
        {
            ArrayList idList = new ArrayList();
            idList.Add(mInfo.PlayerId);
            StartCoroutine(ServiceProvider.AddFriend(1, idList, result =>
            {
                int errorCode = int.Parse(result["errorCode"].ToString());
                if (errorCode == 0)
                {
                    friendHint.sprite = addsuccess;
                    friendHint.gameObject.SetActive(true);
                    isHintDismiss = true;
                    mInfo.isFriend = true;

                    FriendIconImage.sprite = FriendDeleteIcon;
                }
                else
                {
                    Toast.Show("好友添加失败");
                }
            }));
        }


    }

    public void SetPlayerBasicInfoWithoutNetWork(UserBean user)
    {
        if (user.gender == PublicDataType.Woman)
        {
            PlayerSexIcon.sprite = FemaleIcon;
        }
        else
        {
            PlayerSexIcon.sprite = MaleIcon;
        }
        if (user.region != null)
        {
            PlayerArea.text = PublicDataType.getProvinceshort.ContainsKey(user.region) ? PublicDataType.getProvinceshort[user.region] : user.region;
        }
        else
        {
            PlayerArea.text = "京";
        }
        PlayerName.text = user.name;
        PlayerId.text = "ID: " + user.userId.ToString();
        PlayerLevelTitle.text = user.level.ToString();
        PlayerGoldenCount.text = user.money.ToString();

    }
}

public class PlayerCenterInfo
{
    public string PlayerHeadUrl;
    public string PlayerArea;
    public string PlayerName;
    public long PlayerId;
    public string PlayerLevel;
    public long PlayerGoldenCount;
    public int PlayerSex;
    public bool isFriend;

    public PlayerScoreData ThisWeekScoreData;
    public PlayerScoreData LastWeekScoreData;
    public PlayerScoreData TotalScoreData;

    public PlayerCenterInfo(JsonData data)
    {
        PlayerId = long.Parse(data["user_id"].ToString());
        if (data.Keys.Contains("headUrl")&& data["headUrl"] != null)
        {
            PlayerHeadUrl = data["headUrl"].ToString();
        }
        else
        {
            PlayerHeadUrl = string.Empty;
        }
        PlayerName = data["name"].ToString();
        PlayerGoldenCount = long.Parse(data["money"].ToString());
        PlayerLevel = data["level"].ToString();
        PlayerArea = data["province"].ToString();
        PlayerSex = int.Parse(data["gender"].ToString());
        ThisWeekScoreData = new PlayerScoreData(data["thisweek"]);
        LastWeekScoreData = new PlayerScoreData(data["lastWeek"]);
        TotalScoreData = new PlayerScoreData(data["total"]);
        if (data.Keys.Contains("isFriend_flag") && data["isFriend_flag"] != null)
        {
            isFriend = int.Parse(data["isFriend_flag"].ToString()) == 1 ? true : false;
        }
        else
        {
            isFriend = false;
        }
    }
    public PlayerCenterInfo(JsonData data, int Robot)
    {
        PlayerId = long.Parse(data["aiuser_id"].ToString());
        PlayerHeadUrl = data["url"].ToString();
        PlayerName = data["name"].ToString();
        PlayerGoldenCount = UnityEngine.Random.Range(0, 10000);
        PlayerLevel = data["level"].ToString();
        PlayerArea = data["region"].ToString();
        PlayerSex = int.Parse(data["sex"].ToString());
        TotalScoreData = new PlayerScoreData(data["scores"], data["win_mod_lose"], data["rank_grade"]);
        LastWeekScoreData = new PlayerScoreData(TotalScoreData);
        ThisWeekScoreData = new PlayerScoreData(LastWeekScoreData, TotalScoreData);
        if (data.Keys.Contains("isFriend_flag") && data["isFriend_flag"] != null)
        {
            isFriend = int.Parse(data["isFriend_flag"].ToString()) == 1 ? true : false;
        }
        else
        {
            isFriend = false;
        }
    }
}
