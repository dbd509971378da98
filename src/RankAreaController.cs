/*
 * Drives the region ranking list inside a page run by RankMainController. On Start it attaches an
 * AreaRankListAdapter to the ListView on the same object, subscribes to the header's week switch
 * and requests this week's list. Responses are parsed into AreaItemData rows and cached per week,
 * and a cached week is shown without a new request. Progress, error notice and sounds go through
 * MainController, which also opens a region's detail ranking when a row is tapped. While enabled,
 * the network is checked once per second until the first loss, which shows a notice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using System;


public class RankAreaController : MonoBehaviour {

	public GameObject ItemPrefab;

	public RankMainController MainController;

	private ListView RegionListview;
	private AreaRankListAdapter RegionAdapter;

	public ScrollRect rankContent;

	private ArrayList ThisWeekRankData;
	private ArrayList LastWeekRankData;
	private int CurrentTimeCode;
    public Image mScrollBackground;

    private bool EnableNetWorkStatus = true;

	/// <summary>
	/// The 1-based place of the user's region in this week's list; 0 when that region is not found.
	/// </summary>
	private int mRank;

	private TimeNoticeController HeadNoticeController;

    private void OnEnable()
    {
        EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable();
        
        if (!EnableNetWorkStatus)
        {
            NetWorkAttention.Create().Show();
        }
        else if (!IsInvoking("GetNetWorkStatusByTimeSpan"))
        {
            InvokeRepeating("GetNetWorkStatusByTimeSpan", 1, 1);
        }
        // Registers this list's ScrollRect with the main controller on every enable.
        MainController.currentScrollRect = rankContent;

    }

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
        HeadNoticeController.WeekTimeChange -= OnTimeChanged;
        StopAllCoroutines();

        if (IsInvoking ("GetNetWorkStatusByTimeSpan"))
        {
            CancelInvoke ("GetNetWorkStatusByTimeSpan");
        }
    }
    private void OnDisable()
    {
        StopAllCoroutines();
        if (IsInvoking ("GetNetWorkStatusByTimeSpan"))
        {
            CancelInvoke ("GetNetWorkStatusByTimeSpan");
        }
    }

    void Awake()
    {
        // Awake runs before Start, so the first request made in Start asks for this week.
        CurrentTimeCode = PublicDataType.THIS_WEEK;
    }


	// Use this for initialization
	void Start () {

		RegionListview = GetComponent<ListView> ();

		RegionAdapter = new AreaRankListAdapter (ItemPrefab);

		// Exposes the adapter to the main controller as its current adapter.
		MainController.currentAdapt = RegionAdapter;

		RegionListview.setAdapter (RegionAdapter);

		HeadNoticeController = RegionListview.GetListViewHeadObject ().GetComponent<TimeNoticeController> ();
		HeadNoticeController.WeekTimeChange += OnTimeChanged;

		RegionAdapter.ItemClickAction = EntryRegionRank;

		RequestRankData ();
	}

	public void SetData(ArrayList dataList)
	{
		// The adapter is only created in Start, so a call made earlier is ignored.
		if(RegionAdapter!=null)
		{
			RegionAdapter.setData(dataList);
		}
	}

	public void OnTimeChanged(object send, TimeNoticeController.TimeEventArgs args)
	{
		MainController.AudioClickSound ();
		int type = args.Time;
		ShowRankList (type);
		if (type == PublicDataType.LAST_WEEK) 
		{
			Umeng.Analytics.Event("lastweekInAreaList");
		}
	}

	/// <summary>
	/// The null checks are needed because a cache stays null until its first response and is set to
	/// null by an empty one. Either case triggers a new request. A cache hit also clears any error
	/// notice left by an earlier failure.
	/// </summary>
	public void ShowRankList(int timeCode)
	{
		CurrentTimeCode = timeCode;
		if (CurrentTimeCode == PublicDataType.THIS_WEEK) 
		{
			if(ThisWeekRankData!=null && ThisWeekRankData.Count > 0)
			{
				MainController.DismissErrorNotice();
				SetData(ThisWeekRankData);
			}
			else
			{
				RequestRankData();
			}
		}
		else if(CurrentTimeCode == PublicDataType.LAST_WEEK)
		{
			if(LastWeekRankData!=null && LastWeekRankData.Count > 0)
			{
				MainController.DismissErrorNotice();
				SetData(LastWeekRankData);
			}
			else
			{
				RequestRankData();
			}
		}


	}

	private void RequestRankData()
	{
		MainController.ShowProgressBar ();
        // Requests the list for CurrentTimeCode; the reply arrives in onResponse when the
        // coroutine finishes.
        StartCoroutine(ServiceProvider.GetRankList(CurrentTimeCode, PublicDataType.AREA, onResponse));
	}

	public void onResponse(JsonData jsonData)
	{

		MainController.DismissProgressBar ();

		int errorCode = int.Parse (jsonData ["errorCode"].ToString ());
		string errorMsg = jsonData ["errorMsg"].ToString ();

		if (errorCode == 0) 
		{
			// The week comes from the response, so a late reply is stored in the cache it belongs
			// to.
			int timeType = int.Parse(jsonData [ "timeType"].ToString());
			JsonData rankList = jsonData["result"];
			ParseRankDatas (timeType, rankList);
			MainController.DismissErrorNotice();
		} 
		else 
		{
			// Any nonzero errorCode empties the list and shows the main controller's error notice;
			// neither cache changes.
			RegionAdapter.setData(new ArrayList());
			MainController.ShowErrorNotice();
		}
	}

	/// <summary>
	/// Regions are matched by AreaName against the user's region. The loop does not stop at a
	/// match, so the last match wins, and mRank is reset to 0 first so 0 means not found. Rows are
	/// shown only when the reply's week is still the selected one. For example, if a this-week
	/// request is sent and the user switches to last week before the reply arrives, the reply is
	/// cached but not shown.
	/// </summary>
	private void ParseRankDatas(int timeCode,JsonData rankList)
	{
		ArrayList tmpData = ParseItemList (rankList);

		if (timeCode == PublicDataType.LAST_WEEK) 
		{
			LastWeekRankData = tmpData;
		}
		else if (timeCode == PublicDataType.THIS_WEEK) 
		{
			ThisWeekRankData = tmpData;
			mRank = 0;
			if(tmpData!=null)
			{
				for(int i=0;i<tmpData.Count;i++)
				{
					AreaItemData itemData = (AreaItemData)tmpData[i];
					
					if(itemData.AreaName.Equals(Variables.UserInfo.region))
					{
						mRank = i+1;
					}
				}
			}
		}

		if (CurrentTimeCode == timeCode) 
		{
			SetData (tmpData);
		}
	}

	/// <summary>
	/// Reads the value computed by the latest this-week parse; it is 0 before that parse and when
	/// the region is not found.
	/// </summary>
	public int GetRank()
	{
		return mRank;
	}

	/// <summary>
	/// Returns null for an empty JSON array; ShowRankList treats a null cache as one that needs a
	/// request.
	/// </summary>
	private ArrayList ParseItemList(JsonData data)
	{
		if(data.Count<=0)
		{
			return null;
		}
		ArrayList tmpList = new ArrayList ();
		
		for (int i = 0;i<data.Count;i++) 
		{
			AreaItemData itemData = new AreaItemData(data[i]);
			tmpList.Add(itemData);
		}
		return tmpList;
	}
	
	/// <summary>
	/// Requests the selected week again, whether or not its cache already holds rows.
	/// </summary>
	public void Reload()
	{
		RequestRankData ();
	}

	private void EntryRegionRank(string regionId,string regionName)
	{
		MainController.AudioClickSound (); 
		MainController.AudioPageChange ();
		// Plays both sounds, then asks the main controller to open the detail ranking for the
		// tapped region's id and name.
		MainController.ShowRegionRank (regionId, regionName);
	}
    /// <summary>
    /// Sets the dark colour at the top (y &gt;= 1) and the lighter blue at the bottom (y &lt;= 0);
    /// positions in between keep the last colour.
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
