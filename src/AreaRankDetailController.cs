/*
 * Shows one region's player ranking. It reads the region id and name from the start intent,
 * requests the list with the area-detail type, and feeds the parsed RankItemData rows into a
 * RegionDetailRankAdapter on a ListView. The list header's TimeNoticeController raises week
 * changes, which either show a cached this-week or last-week list or request the missing one. This
 * week's parse also records the current user's position. While enabled, it checks the network once
 * per second and shows a notice the first time the connection is lost.
 */
using UnityEngine;  
using System.Collections;  
using LitJson;
using UnityEngine.UI;


public class AreaRankDetailController : BaseLevelBehaviour {

	public GameObject ProgressBar;
	public Text RegionNameText;

	private string RegionName;

	private ArrayList ThisWeekRankDatas;
	private ArrayList LastWeekRankDatas;

	private int TimeType;

	private string RegionId;

	public GameObject ItemPrefab;
	public ListView AreaListView;

	private RegionDetailRankAdapter RegionAdapter;

	private TimeNoticeController HeadNoticeController;

	/// <summary>
	/// The current user's 1-based place in this week's list, set only when their id is found there.
	/// </summary>
	private int mRank;

	public GameObject reloadObject;

	public Sprite manSprite;
	public Sprite womanSprite;

    public ScrollRect scrollRect;
    public bool isDoubleClicked = false;
    public Image mScrollBackground;
    private bool EnableNetWorkStatus = true;
    private System.DateTime exitTime;
    /// <summary>
    /// Milliseconds between the two taps of a double tap; -1 until a second tap has been measured.
    /// </summary>
    private int mRestTime = -1;

	/// <summary>
	/// With no start intent, RegionId and RegionName stay null, and the request goes out with a
	/// null region id.
	/// </summary>
	private void GetParams()
	{
		if(mStartIntent!=null)
		{
			RegionId = mStartIntent.GetParams("region_id") as string;
			RegionName = mStartIntent.GetParams("region_name") as string;
		}
	}

    /// <summary>
    /// A double tap scrolls to the top. The first tap stores its time. A second tap within 500 ms
    /// sets the normalized position to 1 (the top), refreshes the rows and resets the state. For
    /// example, taps at 0 and 300 ms scroll to the top, while taps at 0 and 800 ms make the second
    /// tap the new first tap.
    /// </summary>
    public void setRectToTop()
    {
        if (!isDoubleClicked)
        {
            isDoubleClicked = true;
            exitTime = System.DateTime.Now;
        }
        else if(isDoubleClicked)
        {
            mRestTime = (int)(System.DateTime.Now - exitTime).TotalMilliseconds;
            if (mRestTime < 500)
            {
                if (scrollRect != null)
                {
                    scrollRect.verticalNormalizedPosition = 1;
                    RegionAdapter.notifyDataSetChanged();
                }
                isDoubleClicked = false;
            }
            else {
                exitTime = System.DateTime.Now;
            }
        }
    }

    private void OnEnable()
    {
        // If the device is offline at enable time, only the notice is shown and no polling starts.
        EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable();
        if (!EnableNetWorkStatus)
        {
            NetWorkAttention.Create().Show();
        }
        else if(!IsInvoking("GetNetWorkStatusByTimeSpan"))
        {
            InvokeRepeating("GetNetWorkStatusByTimeSpan", 1, 1);
        }
    }

    /// <summary>
    /// Polling stops at the first detected loss, so a later loss is only reported after OnEnable
    /// runs again.
    /// </summary>
    private void GetNetWorkStatusByTimeSpan()
    {
        if (!DeviceUtils.IsNetworkAvailable())
        {
            if (EnableNetWorkStatus)
            {
                EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable();
                NetWorkAttention.Create().Show();
                CancelInvoke("GetNetWorkStatusByTimeSpan");
            }
        }
    }

    private void OnDestroy()
    {
        // Detaches from the header's event so the header no longer calls into this destroyed
        // controller.
        HeadNoticeController.WeekTimeChange -= OnTimeChanged;
        StopAllCoroutines();
        if (IsInvoking ("GetNetWorkStatusByTimeSpan"))
        {
            CancelInvoke ("GetNetWorkStatusByTimeSpan");
        }
    }

    private void OnDisable()
    {
        // Stopping coroutines drops any in-flight rank request, so its onResponse never runs.
        StopAllCoroutines();
        if (IsInvoking ("GetNetWorkStatusByTimeSpan"))
        {
            CancelInvoke ("GetNetWorkStatusByTimeSpan");
        }
    }

	/// <summary>
	/// The order matters. The adapter must be set before the header object is fetched from the
	/// list. The week lists must exist before ChangeTime reads their Count. GetParams must run
	/// before the request, because the request sends RegionId.
	/// </summary>
	void Start () {

		base.Start ();

		RegionAdapter = new RegionDetailRankAdapter (this,ItemPrefab);
		AreaListView.setAdapter (RegionAdapter);

		HeadNoticeController = AreaListView.GetListViewHeadObject ().GetComponent<TimeNoticeController> ();
		HeadNoticeController.WeekTimeChange += OnTimeChanged;

		RegionAdapter.PlayerCenterClickAction = OnFriendCenterClicked;


		ThisWeekRankDatas = new ArrayList ();
		LastWeekRankDatas = new ArrayList ();

		TimeType = PublicDataType.THIS_WEEK;

		GetParams ();

		RegionNameText.text = RegionName;

		RequestAreaDetailRank();

	}

	/// <summary>
	/// Hides the retry control shown by a failed response and requests the currently selected week
	/// again.
	/// </summary>
	public void Reload()
	{
		reloadObject.SetActive (false);
		RequestAreaDetailRank ();
	}
	
	private void OnFriendCenterClicked(long userId, string userName)
	{
		AudioClickSound ();
		AudioPageChange ();
		// Ids below 10000 are passed to the page as the robot flag.
		ShowPlayerCenter (userId,userId < 10000,userName);
	}

	public void onResponse(JsonData jsonData)
	{
		
		ProgressBar.SetActive (false);
		
		// A missing key or a non-numeric errorCode throws here, before either branch runs.
		int errorCode = int.Parse (jsonData ["errorCode"].ToString ());
		string errorMsg = jsonData ["errorMsg"].ToString ();
		
		if (errorCode == 0) 
		{
			// The week is taken from the response rather than from TimeType, so the rows land in
			// the cache for the week that was actually returned.
			int timeType = int.Parse(jsonData [ "timeType"].ToString());
			JsonData rankList = jsonData["result"];
			ParseRegionDataList (timeType, rankList);
		} 
		else 
		{
			// On any nonzero errorCode the list is emptied and the retry control is shown, and
			// neither cache changes.
			RegionAdapter.setData(new ArrayList());
			reloadObject.SetActive(true);
		}
	}

	/// <summary>
	/// An empty result shows an empty list and leaves both caches untouched, so their Count stays 0
	/// and the next switch to that week requests again. The parsed rows are shown whatever week is
	/// selected at the time the response arrives.
	/// </summary>
	private void ParseRegionDataList(int timeType,JsonData data)
	{
		ArrayList tmpDatas = ParseItemDatas (data);
		
		if (tmpDatas == null) 
		{
			RegionAdapter.setData (new ArrayList ());
			return;
		}
		
		if (timeType == PublicDataType.THIS_WEEK) 
		{
			ThisWeekRankDatas = tmpDatas;
			for (int i = 0;i<tmpDatas.Count;i++) 
			{
				RankItemData itemData = (RankItemData)tmpDatas[i];
				// The position is the index plus one: a user at index 2 gets mRank 3. If the user
				// is not in the list, mRank keeps its previous value.
				if (itemData.PlayerId == Variables.UserInfo.userId) 
				{
					mRank = i+1;
					break;
				}
			}
		}
		else if(timeType == PublicDataType.LAST_WEEK)
		{
			LastWeekRankDatas = tmpDatas;
		}
		
		RegionAdapter.setData (tmpDatas);
	}
	
	
	/// <summary>
	/// Returns null instead of an empty list when the JSON array has no elements, and callers
	/// branch on that.
	/// </summary>
	private ArrayList ParseItemDatas(JsonData data)
	{
		
		if(data.Count<=0)
		{
			return null;
		}
		
		ArrayList tmpList = new ArrayList ();
		for (int i = 0;i<data.Count;i++) 
		{
			RankItemData itemData = new RankItemData(data[i]);
			tmpList.Add(itemData);
		}
		
		return tmpList;
	}


    private void RequestAreaDetailRank()
    {
        ProgressBar.SetActive(true);
        // Sends the selected week and the region id; onResponse runs when the coroutine finishes.
        StartCoroutine(ServiceProvider.GetRankList(TimeType, PublicDataType.AREA_DETAIL, RegionId, onResponse));
    }

	/// <summary>
	/// Uses the cache when it holds rows, and requests otherwise. For example, the first switch to
	/// last week sends a request, while switching back to this week reuses the rows cached from
	/// Start.
	/// </summary>
	public void ChangeTime(int timeType)
	{
		TimeType = timeType;
		if (timeType == PublicDataType.THIS_WEEK) 
		{
			if(ThisWeekRankDatas.Count > 0)
			{
				RegionAdapter.setData(ThisWeekRankDatas);
			}
			else 
			{
				RequestAreaDetailRank();
			}
			
		}
		else if(timeType == PublicDataType.LAST_WEEK)
		{
			if(LastWeekRankDatas.Count > 0)
			{
				RegionAdapter.setData(LastWeekRankDatas);
			}
			else 
			{
				RequestAreaDetailRank();
			}
		}
	}


	/// <summary>
	/// The new modifier hides the base onBack; this version plays the click sound and then calls
	/// the base back-key handling.
	/// </summary>
	public new void onBack()
	{
		AudioClickSound ();
		base.onBackKeyDown ();
	}

	public void OnBtnShareClicked()
	{
		AudioClickSound ();
		AudioShowDialog();
        // Sends an empty short request alongside the share; its result is handled by
        // PublicDataType.emptyDealFunc.
        StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));
		// The share text is built from the user's region and regionNum in Variables.UserInfo, not
		// from this page's region or mRank.
		string shareContent = "我在" + Variables.UserInfo.region + "排行榜中排名" + Variables.UserInfo.regionNum + "，快来看看你有没有给你的城市拖后腿！ http://quizgame.example";
        ShareDialog.show(this.gameObject, shareContent, this);
		Umeng.Analytics.Event ("shareBtnInAreaDetail");
	}

	/// <summary>
	/// Opens the personal center page with the user's id, robot flag and name as intent parameters,
	/// then records an analytics event.
	/// </summary>
	public void ShowPlayerCenter(long userId, bool isRobot, string userName)
	{
		LevelIntent intent = new LevelIntent ();
		intent.NewPageName = "PersonalCenterPage";
		intent.AddParams ("user_id_show", userId);
		intent.AddParams ("is_Robot_Mod", isRobot);
		intent.AddParams ("user_Name_show", userName);
		StartPage (intent);
		Umeng.Analytics.Event ("userInfoInAreaDetail");
	}

	/// <summary>
	/// Stores the chosen week and shows or fetches its list; only a switch to last week records an
	/// analytics event.
	/// </summary>
	public void OnTimeChanged(object send, TimeNoticeController.TimeEventArgs args)
	{
		TimeType = args.Time;
		ChangeTime (TimeType);
		if (TimeType == PublicDataType.LAST_WEEK) 
		{
			Umeng.Analytics.Event("lastweekInAreaDetail");
		}
	}
    /// <summary>
    /// The colour changes only at the two ends: y &gt;= 1 (top) sets the dark colour and y &lt;= 0
    /// (bottom) sets the lighter blue. Positions in between keep whichever colour was set last.
    /// </summary>
    public void onScroll(Vector2 position)
    {
        if (position.y >= 1)
        {
            mScrollBackground.color = new Color(35 / 255f, 42 / 255f, 60 / 255f, 255 / 255f);
        }
        else if (position.y <= 0)
        {
            mScrollBackground.color = new Color(94 / 255f, 141 / 255f, 209 / 255f, 255 / 255f);
        }
    }
}
