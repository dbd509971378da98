using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Page showing a player's profile and score record: your own, another user's, or a robot's. The
/// account comes from the start intent; with no id it shows your own.
/// </summary>
public class PlayerCenterController : BaseLevelBehaviour
{
    public GameObject BasicInfoObject;
    public GameObject ScoreRecordObject;
    public GameObject EditIcon;

    public Sprite ThisWeekTab;
    public Sprite LastWeekTab;
    public Sprite TotalWeekTab;
    public RawImage headUrl;
    public string friendName;
    public GameObject shareBtn;
    public GameObject goldPositon;
    public Text TopCopywriter;
    public Image FriendIconImage;

    public GameObject TabToggle;
    private Image tabToggleImage;

    private TabType CurrentTab;
    private PlayerCenterInfo PlayerInfo;
    private long ShowUserId = -1;
    private bool isSelfInfo;

    private bool EnableNetWorkStatus = true;
    private string RegionName;

    private bool isRobotMod;

    public Image mScrollBackground;

    private float positionAddDuringSetTop = 0.0f; 
    public bool isDoubleClicked = false;
    private DateTime exitTime;
    private float currentPosition = 1.0f;
    private int mRestTime = -1; //记录两次的间隔时间

    public ScrollRect mContentScrollRect;

    private enum TabType
    {
        ThisWeek,
        LastWeek,
        Total,
    }

    /// <summary>
    /// Double-tap to scroll to the top. The first tap records the time and a second tap within 500
    /// ms starts the scroll. A slower second tap becomes the new first tap, so a third quick tap
    /// still counts.
    /// </summary>
    public void setRectToTop()
    {
        if (!isDoubleClicked)
        {
            isDoubleClicked = true;
            exitTime = DateTime.Now;
        }
        else if (isDoubleClicked)
        {
            mRestTime = (int)(DateTime.Now - exitTime).TotalMilliseconds;
            if (mRestTime < 500)
            {
                if (mContentScrollRect != null)
                {
                    currentPosition = mContentScrollRect.verticalNormalizedPosition;
                    // The step is the remaining distance divided by 25, so the top is reached in
                    // about 25 ticks. From 0.5 the step is 0.02 per tick.
                    positionAddDuringSetTop = (1.0f-mContentScrollRect.verticalNormalizedPosition) / 25.0f;
                    InvokeRepeating("setScrollRefresh", 0.0f, 0.01f);
                }
                isDoubleClicked = false;
            }
            else
            {
                exitTime = DateTime.Now;
            }
        }
    }

    private void setScrollRefresh()
    {
        // The check runs before the add. On the tick that reaches 1.0 the step is zeroed first, so
        // the final add moves nothing.
        if (mContentScrollRect.verticalNormalizedPosition >= 1.0f)
        {
            CancelInvoke("setScrollRefresh");
            currentPosition = 1.0f;
            positionAddDuringSetTop = 0.0f;
        }
        mContentScrollRect.verticalNormalizedPosition += positionAddDuringSetTop;
    }

    // Use this for initialization
    new void Start()
    {
        base.Start();
        // Must run before anything below reads ShowUserId or isRobotMod.
        GetParams();

        tabToggleImage = TabToggle.GetComponent<Image>();
        CurrentTab = TabType.ThisWeek;
        
        StaticInfo.isChangedWithCenterEdit = false;

        //如果当前无网络则使用之前存储在手机本地的信息（只有自己的信息）
        if ((Variables.UserInfo != null) && (ShowUserId <= 0 || ShowUserId == Variables.UserInfo.userId))
        {
            // Shows the locally stored profile at once, so the page is filled even if the request
            // below never answers. Only your own page has such data.
            SetBasicInfoWithoutNetWork();
        }

        if (!isRobotMod)
        {
            if (ShowUserId <= 0)
            {
                isSelfInfo = true;
                // A missing id (<= 0) means your own page. The real id is stored so this request
                // and the OnEnable refresh ask for the right user.
                ShowUserId = Variables.UserInfo.userId;
                EditIcon.SetActive(true);
            }
            else if (ShowUserId == Variables.UserInfo.userId)
            {
                isSelfInfo = true;
                EditIcon.SetActive(true);
            }
            else
            {
                isSelfInfo = false;
                EditIcon.SetActive(false);
            }
            StartCoroutine(ServiceProvider.GetPersonalCenterInfo(ShowUserId, onResponse));
            
        }
        else
        {
            isSelfInfo = false;
            EditIcon.SetActive(false);
            StartCoroutine(ServiceProvider.GetRobotInfo(ShowUserId, onRobotResponse));
        }

        // Runs only once, from Start. Other users' pages lose the share button and gold area, and
        // the score area's parent is 120 units shorter to fill the gap.
        if (!isSelfInfo)
        {
            shareBtn.SetActive(false);
            RectTransform rec = ScoreRecordObject.transform.parent.GetComponent<RectTransform>();
            Vector2 size = rec.sizeDelta;
            rec.sizeDelta = new Vector2(size.x, size.y - 120);
            goldPositon.SetActive(false);
            TopCopywriter.text = "TA的主页";
        }
    }

    void OnEnable()
    {
        GlobalMessageBridge.isInQuiz = false;
        if (isSelfInfo)
        {
			EditIcon.SetActive(true);
            // The edit page sets this flag after saving, so returning here fetches the updated
            // profile.
            if (StaticInfo.isChangedWithCenterEdit)
            {
                StartCoroutine(ServiceProvider.GetPersonalCenterInfo(ShowUserId, onResponse));
                StaticInfo.isChangedWithCenterEdit = true;
            }
        }
        else
        {
            EditIcon.SetActive(false);
        }
    }

    private void GetParams()
    {
        if (mStartIntent != null)
        {
            // Unboxing casts: each key must be present with exactly this type, or the cast throws.
            ShowUserId = (long)mStartIntent.GetParams("user_id_show");
            isRobotMod = (bool)(mStartIntent.GetParams("is_Robot_Mod"));
            friendName = (string)mStartIntent.GetParams("user_Name_show");
        }
    }

    //用户数据获取呢
    public void onResponse(JsonData jsonData)
    {
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        string errorMsg = jsonData["errorMsg"].ToString();

        // A non-zero code is ignored, and the page keeps whatever was shown before.
        if (errorCode == 0)
        {
            JsonData data = jsonData["result"];
            PlayerInfo = new PlayerCenterInfo(data);
            RegionName = PlayerInfo.PlayerArea;
            //如果是自己的网络响应则存储在静态文件中
            if (isSelfInfo)
            {
                // Updates the stored profile before the view, so later offline starts show the
                // same data.
                setStaticUser(PlayerInfo);
                FriendIconImage.gameObject.SetActive(false);
            }
            SetBasicInfo();

            // Delivered by method name through SendMessage. Renaming the receiver's method
            // silently breaks this call.
            ScoreRecordObject.SendMessage("setScoreList", PlayerInfo);
            
        }
    }

    public void onRobotResponse(JsonData jsonData)
    {
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        string errorMsg = jsonData["errorMsg"].ToString();

        if (errorCode == 0)
        {
            JsonData data = jsonData["result"];
            PlayerInfo = new PlayerCenterInfo(data, 1);
            RegionName = PlayerInfo.PlayerArea;
            SetBasicInfo();
            ScoreRecordObject.SendMessage("setScoreList", PlayerInfo);
        }
    }

    public void onBackClicked()
    {
        AudioClickSound();
        
        onBackKeyDown();
    }

    public void onEditClicked()
    {
        AudioClickSound();
        AudioPageChange();
        //在返回服务器获取玩家信息前，发空链接
        StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));

        LevelIntent intent = new LevelIntent();
        intent.NewPageName = "PersonalCenterEditPage";
        StartPage(intent);

        Umeng.Analytics.Event("userEditButtonTapped");
    }

    public void onThisWeekTabChoose(bool isChoose)
    {
        //在返回服务器获取玩家信息前，发空链接
        StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));

        if (isChoose)
        {
            AudioClickSound();
            // Ignores re-selecting the current tab. The index passed on (0, 1, 2) follows the
            // TabType order.
            if (CurrentTab != TabType.ThisWeek)
            {
                tabToggleImage.sprite = ThisWeekTab;

                CurrentTab = TabType.ThisWeek;
                setScoreRecord(0);
            }
        }
    }

    public void onLastWeekTabChoose(bool isChoose)
    {
        //在返回服务器获取玩家信息前，发空链接
        StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));

        if (isChoose)
        {
            AudioClickSound();
            if (CurrentTab != TabType.LastWeek)
            {
                tabToggleImage.sprite = LastWeekTab;

                CurrentTab = TabType.LastWeek;
                setScoreRecord(1);
            }
        }
        if (isChoose && isSelfInfo)
        {
            Umeng.Analytics.Event("LastWeekTabChooseOnPersonPage");
        }
        else if (isChoose)
        {
            Umeng.Analytics.Event("LastWeekTabChooseOnOtherPage");
        }
    }

    public void onTotalTabChoose(bool isChoose)
    {
        //在返回服务器获取玩家信息前，发空链接
        StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));

        if (isChoose)
        {
            AudioClickSound();
            if (CurrentTab != TabType.Total)
            {
                tabToggleImage.sprite = TotalWeekTab;
                CurrentTab = TabType.Total;
                setScoreRecord(2);
            }
        }
        if (isChoose && isSelfInfo)
        {
            Umeng.Analytics.Event("TotalTabChooseOnPersonPage");
        }
        else if (isChoose)
        {
            Umeng.Analytics.Event("TotalTabChooseOnOtherPage");
        }
    }

    private void setScoreRecord(int index)
    {
        ScoreRecordObject.SendMessage("ShowScoreContent", index);
    }

    private void SetBasicInfo()
    {
        BasicInfoObject.SendMessage("SetPlayerBasicInfo", PlayerInfo);
    }

    private void SetBasicInfoWithoutNetWork()
    {
        BasicInfoObject.SendMessage("SetPlayerBasicInfoWithoutNetWork", Variables.UserInfo);
    }

    private void setStaticUser(PlayerCenterInfo playerData)
    {
        Variables.UserInfo.userId = playerData.PlayerId;
        Variables.UserInfo.name = playerData.PlayerName;
        Variables.UserInfo.gender = playerData.PlayerSex;
        Variables.UserInfo.region = playerData.PlayerArea;
        Variables.UserInfo.headerURL = playerData.PlayerHeadUrl;
    }
    public void onBtnShareClicked()
    {
        AudioClickSound();
        AudioShowDialog();
        //在返回服务器获取玩家信息前，发空链接
        StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));

        ShareDialog.show(this.gameObject, "我正在玩《么么答2》，如你也是答题达人，那就一起来玩吧！http://quizgame.example", this);

        Umeng.Analytics.Event("ShareAchievementButtonTapped");
    }

	public void onFriendPageClicked(){
        AudioClickSound();
        // On another user's page this sends a ladder challenge and starts the match only if the
        // server returns errorCode 0. On your own page it opens the friend list.
        if(!isSelfInfo && ShowUserId > 0){
            StartCoroutine(ServiceProvider.LadderChallengeFriend(Variables.UserInfo.name, ShowUserId, (respond) =>
            {
                if (int.Parse(respond ["errorCode"].ToString()) == 0)
                {
                    MatchSceneFromChallengeController.Controller.create(this).challenge(friendName,ShowUserId);
                
                }
				
            }));
            Umeng.Analytics.Event("friendChallengeInOtherPage");
        }else{
			AudioPageChange();
			
			LevelIntent intent = new LevelIntent();
			intent.NewPageName = "FriendMainPage";
			StartPage(intent);

            Umeng.Analytics.Event("friendPageInPersonalPage");
		}
	}

    public void onAreaRankClicked()
    {
        AudioClickSound();
        // RegionName comes from the last profile response, so the button does nothing until one
        // arrives or if the region is empty.
        if (RegionName != null && !RegionName.Equals(string.Empty))
        {
            AudioPageChange();

            LevelIntent intent = new LevelIntent();
            intent.NewPageName = "RegionRankPage";

            // The indexer is used without ContainsKey, so RegionName must be a key of
            // getProvinceId.
            intent.AddParams("region_id", PublicDataType.getProvinceId[RegionName].ToString());
            intent.AddParams("region_name", RegionName);
            StartPage(intent);

            Umeng.Analytics.Event("AreaButtonTrapped");
        }
    }


    public void onScroll(Vector2 position)
    {
        // The colour changes only at either end of the scroll; in between it keeps the last one
        // set.
        if (position.y >= 1.0f)
        {
            mScrollBackground.color = new Color(35 / 255.0f, 42 / 255.0f, 60 / 255.0f, 1f);
        }
        else if (position.y <= 0.0f)
        {
            mScrollBackground.color = new Color(94 / 255.0f, 141 / 255.0f, 209 / 255.0f, 1f);
        }
    }
    

}
