/*
 * Drives the ranking screen, which has a friends list, a nationwide list split into segments, and
 * a main controller that switches between these tabs and an area tab. Each list page asks
 * ServiceProvider for rankings in a coroutine and gets JSON back in onResponse. It parses the rows
 * into RankItemData lists, caches them by week (and by segment for the nationwide page), and hands
 * the list to a RankListAdapter that fills reused row objects. RankMainController owns the
 * progress bar, the reload panel, a per-tab error record, the double-tap scroll-to-top and the
 * share text, and routes Reload to the active tab. Ranks are shared through the static
 * mCountryRank and mFriendRank, which both the pages and the adapter write, and through
 * CurrentDataType.CurrentType, which the adapter reads to choose the score label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using LitJson;
using System;


/// <summary>
/// 全国排行
/// </summary>
public class RankCountryController : BaseLevelBehaviour
{
  
    public GameObject ItemPrefab;
    public GameObject NoDataAttention;
    public RankMainController MainController;
    private ListView CountryListview;
    private RankListAdapter CountryAdapter;
    public ScrollRect rankContent;
    /// <summary>
    /// Cached last-week lists keyed by segment code, each holding RankItemData rows. The adapter
    /// gets these same list objects, not copies.
    /// </summary>
    private Dictionary<int, ArrayList> LastWeekRankDatas;
    /// <summary>
    /// Cached this-week lists keyed by segment code. A missing key means that segment and week has
    /// not been loaded yet.
    /// </summary>
    private Dictionary<int, ArrayList> ThisWeekRankDatas;
    /// <summary>
    /// Records which week each segment last showed. Switching back to a segment restores that week
    /// instead of resetting it.
    /// </summary>
    private Dictionary<int, int> SegmentTimeRecord;
    private TimeSegmentController HeadNoticeController;
    private RankMainController mParentController;
    /// <summary>
    /// Replaced in Start with the player's own segment, so this initial value only lasts until the
    /// first frame.
    /// </summary>
    private int CurrentSegmentCode = PublicDataType.RANK_S;
    private int mRank;
    /// <summary>
    /// Static, so the adapter can also write it when it binds the player's own row. onResponse sets
    /// it from the server's rank field.
    /// </summary>
    public static int mCountryRank;
    /// <summary>
    /// The player's own segment. Only this-week data for this segment feeds mRank.
    /// </summary>
    private int mDefaultSegmentCode;
    public Sprite manSprite;
    public Sprite womanSprite;

    public Image mScrollBackground;

    /// <summary>
    /// Removes the handlers added in Start so the header holds no references to a destroyed page.
    /// </summary>
    void OnDestroy()
    {
        this.HeadNoticeController.WeekTimeChange -= OnWeekTimeChanged;
        this.HeadNoticeController.RankSegmentChange -= OnSegmentChanged;
    }

    // Use this for initialization
    void Awake()
    {
        this.LastWeekRankDatas = new Dictionary<int, ArrayList>();
        this.ThisWeekRankDatas = new Dictionary<int, ArrayList>();
        SegmentTimeRecord = new Dictionary<int, int>();
        // Every segment starts on this week. ShowRankListBySegment indexes this dictionary
        // directly, so a segment code not added here would throw KeyNotFoundException.
        SegmentTimeRecord.Add(PublicDataType.RANK_S, PublicDataType.THIS_WEEK);
        SegmentTimeRecord.Add(PublicDataType.RANK_A, PublicDataType.THIS_WEEK);
        SegmentTimeRecord.Add(PublicDataType.RANK_B, PublicDataType.THIS_WEEK);
        SegmentTimeRecord.Add(PublicDataType.RANK_C, PublicDataType.THIS_WEEK);
        SegmentTimeRecord.Add(PublicDataType.RANK_D, PublicDataType.THIS_WEEK);        
    }

    void OnEnable()
    {
        // Registers this page's scroll rect each time it becomes visible. This lets
        // RankMainController's double-tap scroll-to-top act on the list the user is looking at.
        MainController.currentScrollRect = rankContent;
    }

    // Use this for initialization
    void Start()
    {
        mParentController = GetComponentInParent<RankMainController>();
        this.CountryListview = this.GetComponent<ListView>();
        // The adapter is also registered as currentAdapt, so the scroll-to-top can refresh the
        // rows.
        this.CountryAdapter = new RankListAdapter(this,this.ItemPrefab);
        this.MainController.currentAdapt = this.CountryAdapter;
        this.CountryListview.setAdapter(this.CountryAdapter);
        this.HeadNoticeController = CountryListview.GetListViewHeadObject().GetComponent<TimeSegmentController>();
        this.HeadNoticeController.WeekTimeChange += OnWeekTimeChanged;
        this.HeadNoticeController.RankSegmentChange += OnSegmentChanged;

        // Maps the player's rank id to a segment. An id not in the table falls back to RANK_D.
        CurrentSegmentCode = PublicDataType.getSegementCodeById.ContainsKey(Variables.UserInfo.rank) ? PublicDataType.getSegementCodeById[Variables.UserInfo.rank] : PublicDataType.RANK_D;
        this.mDefaultSegmentCode = this.CurrentSegmentCode;
        // Passes the starting segment to the header before any data arrives.
        this.HeadNoticeController.SetDefaultSegment(CurrentSegmentCode);

        // First load is this week's list for the player's segment. Later loads come from header
        // events or Reload.
        this.RequestCountryRankData(PublicDataType.THIS_WEEK);

        this.CountryAdapter.PlayerCenterClickAction = OnFriendCenterClicked;

    }

 

    /// <summary>
    /// An empty list turns on the no-data notice. The list is still passed to the adapter so that
    /// earlier rows are cleared.
    /// </summary>
    public void SetData(ArrayList dataList)
    {
        if (dataList.Count == 0)
        {
            this.NoDataAttention.SetActive(true);
        }
        else
        {
            this.NoDataAttention.SetActive(false);
        }
        this.CountryAdapter.setData(dataList);
    }

    void OnFriendCenterClicked(long userId,string userName)
    {
        // Plays the click and page-change sounds, then opens the personal center. ShowFriendCenter
        // works out the robot flag from the id itself.
        mParentController.AudioClickSound();
        mParentController.AudioPageChange();
        mParentController.ShowFriendCenter(userId, false, userName);
        Umeng.Analytics.Event("userInfoInCountryList");
    }


    public void OnSegmentChanged(object sender, TimeSegmentController.SegmentTiggerEventArgs args)
    {
        // Hides any reload panel left over from a failed request before showing another segment.
        this.MainController.DismissErrorNotice();
        this.mParentController.AudioClickSound();
        this.ShowRankListBySegment(args.SegmentCode);
    }


    /// <summary>
    /// Re-selecting the current segment returns at once, so no reload happens. Otherwise the week
    /// remembered for the new segment decides which cache is read; a miss sends a request. For
    /// example, if segment A was switched to last week and the user moves to S and back to A, A's
    /// record is LAST_WEEK, so LastWeekRankDatas[A] is shown without a request.
    /// </summary>
    public void ShowRankListBySegment(int segmentCode)
    {
        if (this.CurrentSegmentCode == segmentCode) return;
        this.CurrentSegmentCode = segmentCode;
        if (SegmentTimeRecord[CurrentSegmentCode] == PublicDataType.THIS_WEEK)
        {
            if (this.ThisWeekRankDatas.ContainsKey(CurrentSegmentCode))
            {
                this.SetData(ThisWeekRankDatas[CurrentSegmentCode]);
            }
            else
            {
                this.RequestCountryRankData(SegmentTimeRecord[CurrentSegmentCode]);
            }
        }
        else if (SegmentTimeRecord[CurrentSegmentCode] == PublicDataType.LAST_WEEK)
        {
            if (this.LastWeekRankDatas.ContainsKey(CurrentSegmentCode))
            {
                this.SetData(LastWeekRankDatas[CurrentSegmentCode]);
            }
            else
            {
                this.RequestCountryRankData(SegmentTimeRecord[CurrentSegmentCode]);
            }
        }
    }

    public void OnWeekTimeChanged(object sender, TimeNoticeController.TimeEventArgs args)
    {
        // Clears a stale error panel before the view changes, then shows the chosen week.
        this.MainController.DismissErrorNotice();
        this.mParentController.AudioClickSound();
        int arg = args.Time;
        this.ShowRankListByTime(arg);

        if (arg == PublicDataType.LAST_WEEK)
        {
            Umeng.Analytics.Event("lastweekInCountyList");
        }

    }

    /// <summary>
    /// The week is stored for the current segment before the lookup. The response filter in
    /// ParseRankData and later segment switches both read this record.
    /// </summary>
    public void ShowRankListByTime(int timeCode)
    {
        this.SegmentTimeRecord[CurrentSegmentCode] = timeCode;
        if (timeCode == PublicDataType.THIS_WEEK)
        {
            if (this.ThisWeekRankDatas.ContainsKey(CurrentSegmentCode))
            {
                MainController.DismissErrorNotice();
                this.SetData(ThisWeekRankDatas[CurrentSegmentCode]);
            }
            else
            {
                this.RequestCountryRankData(timeCode);
            }
        }
        else if (timeCode == PublicDataType.LAST_WEEK)
        {
            if (this.LastWeekRankDatas.ContainsKey(CurrentSegmentCode))
            {
                MainController.DismissErrorNotice();
                SetData(LastWeekRankDatas[CurrentSegmentCode]);
            }
            else
            {
                this.RequestCountryRankData(timeCode);
            }
        }
    }

    /// <summary>
    /// Sends CurrentSegmentCode as it is at call time. The reply carries its own timeType and
    /// rankid, so a late reply is still cached under the right key.
    /// </summary>
    void RequestCountryRankData(int timeCode)
    {
        MainController.ShowProgressBar();
        StartCoroutine(ServiceProvider.GetRankList(timeCode, PublicDataType.COUNTRY, CurrentSegmentCode, this.onResponse));
    }

    public void onResponse(JsonData jsonData)
    {
        // The progress bar is hidden before parsing, so it also goes away when the request fails.
        MainController.DismissProgressBar();
        
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        string errorMsg = jsonData["errorMsg"].ToString();
        if (errorCode == 0)
        {
            int timeCode = int.Parse(jsonData["timeType"].ToString());
            int segmentCode = int.Parse(jsonData["rankid"].ToString());
            JsonData data = jsonData["result"];
           
            // Scans from the end and stops at the first match. The player's rank is therefore
            // taken from their last entry in list order.
            for (int i = data.Count-1; i >= 0; i--)
            {
                if (long.Parse(data[i]["userid"].ToString()) == Variables.UserInfo.userId)
                {
                    mCountryRank = int.Parse(data[i]["rank"].ToString());
                    break;
                }
            }
            // Parsing and caching use the time and segment echoed in the reply, not the page's
            // current selection.
            ParseRankData(timeCode, segmentCode, data);

            MainController.DismissErrorNotice();

        }
        else
        {
            // On failure the shown list is emptied and the reload panel appears. Cached lists are
            // left alone, so switching to a cached segment still shows data.
            ArrayList newData = new ArrayList();
            this.CountryAdapter.setData(newData);
            MainController.ShowErrorNotice();
        }
    }



    /// <summary>
    /// Builds the row list, toggles the no-data notice, stores the list under the reply's week and
    /// segment, and displays it only if it matches the current view.
    /// </summary>
    void ParseRankData(int timeCode, int segmentCode, JsonData data)
    {
        ArrayList RankList = ParseItemList(data);    
        
        if(RankList.Count == 0)
        {
            NoDataAttention.SetActive(true);
        }
        else
        {
            NoDataAttention.SetActive(false);
        }

        if (timeCode == PublicDataType.LAST_WEEK)
        {
            LastWeekRankDatas[segmentCode] = RankList;
        }
        else if (timeCode == PublicDataType.THIS_WEEK)
        {
            ThisWeekRankDatas[segmentCode] = RankList;
            // mRank, which the share text uses, is only updated from this week's list for the
            // player's own segment.
            if (segmentCode == mDefaultSegmentCode)
            {
                 for (int i = 0; i < RankList.Count; i++)
                 {
                     RankItemData item = (RankItemData)RankList[i];
                     if (item.PlayerId == Variables.UserInfo.userId && i != RankList.Count - 1)
                     {
                         mRank = i + 1;
                     }
                     else if (i == RankList.Count - 1)
                     {
                         mRank = mCountryRank;

                     }

                 }
            }
        }

        // Shows the list only when the reply still matches the segment and its remembered week.
        // For example, if the user moves from S to A before S's reply arrives, S's list is cached
        // but not shown.
        if (segmentCode == CurrentSegmentCode && timeCode == this.SegmentTimeRecord[CurrentSegmentCode])
        {
            SetData(RankList);
        }


    }
    /// <summary>
    /// Read by RankMainController when it builds the share text for the nationwide tab.
    /// </summary>
    public int GetRank()
    {
        return mRank;
    }

    /// <summary>
    /// Builds one RankItemData per JSON row, in server order, and remembers the index of the last
    /// row that belongs to the player.
    /// </summary>
    ArrayList ParseItemList(JsonData data)
    {
        ArrayList list = new ArrayList();
        if (data.Count <= 0)
        {
            return list;
        }
        int targetIndex = -1;
        for (int i = 0; i < data.Count; i++)
        {
            RankItemData item = new RankItemData(data[i]);
            if (item.PlayerId == Variables.UserInfo.userId)
            {
                targetIndex = i;
            }
            list.Add(item);
        }


           
        // Moves the player's row to their stored position when the row at that position has the
        // same score as the player's stored score. For example, with the player at index 7,
        // rankNum 4 and a tie on score, the player moves to index 4 with rank 5, and the old row 4
        // moves to index 7 with rank 8. The rankNum < data.Count check keeps the index inside the
        // list.
        if (targetIndex != -1 && Variables.UserInfo.rankNum < data.Count && ((RankItemData)list[(Variables.UserInfo.rankNum)]).PlayerScore == (int)Variables.UserInfo.rankscore)
        {
            RankItemData temp = (RankItemData)list[targetIndex];
            temp.PlayerRank = Variables.UserInfo.rankNum + 1;
            list[targetIndex] = list[Variables.UserInfo.rankNum];
            list[Variables.UserInfo.rankNum] = temp;
           
            ((RankItemData)list[targetIndex]).PlayerRank = targetIndex + 1;
            
        
        }
     

        return list;
    }

    /// <summary>
    /// Re-requests the week remembered for the current segment. RankMainController.Reload calls
    /// this after a failure.
    /// </summary>
    public void Reload()
    {
        this.RequestCountryRankData(SegmentTimeRecord[CurrentSegmentCode]);
    }

  /// <summary>
  /// Sets one background color when the list is at its top edge (y &gt;= 1) and another at the
  /// bottom (y &lt;= 0). Positions in between leave the color as it was.
  /// </summary>
  public void onScroll(Vector2 position)
    {
        if (position.y >= 1)
        {
            mScrollBackground.color = new Color(35f / 255, 42f / 255, 60f / 255, 1);
        }
        else if (position.y <= 0)
        {
            mScrollBackground.color = new Color(94f / 255, 141f / 255, 209f / 255, 1);
        }
    }



}

/// <summary>
/// Footer of the friends list. It forwards the add-friends button to whatever callback the friends
/// page installs.
/// </summary>
public class RankFooterController : MonoBehaviour {

    public System.Action AddFriendsAction;

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void OnAddFriendsClicked()
    {     
        // AddFriendsAction is assigned in RankFriendController.Start. If it is null when the
        // button is clicked, a NullReferenceException is thrown and the analytics event is not
        // sent.
        AddFriendsAction();
        Umeng.Analytics.Event("friendAddonRankList");
    }
}

/// <summary>
/// 好友榜控制类
/// </summary>
public class RankFriendController : BaseLevelBehaviour
{
    public GameObject ItemPrefab;
    public RankMainController MainController;
    private ListView FriendListView;
    private RankListAdapter FriendAdapter;

    /// <summary>
    /// Null until the first this-week reply arrives. ShowRankList treats null and empty the same
    /// way, as not loaded.
    /// </summary>
    private ArrayList ThisWeekRankDatas;
    private ArrayList LastWeekRankDatas;


    /// <summary>
    /// The week the friends page currently shows. Replies for the other week are cached but not
    /// displayed.
    /// </summary>
    private int CurrentTimeCode;
    private TimeNoticeController HeadObjectController;

    private RankFooterController AddFriendController;

    private RankMainController mParentController;
    public ScrollRect rankContent;
    public Sprite manSprite;
    public Sprite womanSprite;
    public int mRank;

    /// <summary>
    /// Static, so the adapter can update it when it binds the player's row. It is also the fallback
    /// for mRank in getRankInFriend.
    /// </summary>
    public static int mFriendRank;

    public Image mScrollBackground;

    void OnDestroy()
    {
        this.HeadObjectController.WeekTimeChange -= OnWeekTimeChanged;
    }


    // Use this for initialization
    void Awake()
    {
        // Set in Awake so the ShowRankList call in Start already has a valid week.
        this.CurrentTimeCode = PublicDataType.THIS_WEEK;
    }


    // Use this for initialization
    void Start()
    {
        mParentController = GetComponentInParent<RankMainController>();
        this.FriendListView = this.GetComponent<ListView>();
        this.FriendAdapter = new RankListAdapter(this,this.ItemPrefab);
        this.MainController.currentAdapt = this.FriendAdapter;
       
        this.FriendListView.setAdapter(this.FriendAdapter);

        // Get the header object of the listview
        this.HeadObjectController = FriendListView.GetListViewHeadObject().GetComponent<TimeNoticeController>();
        this.HeadObjectController.WeekTimeChange += OnWeekTimeChanged;

        // The footer's callback is wired here, and the footer is shown or hidden together with the
        // list data.
        this.AddFriendController = FriendListView.GetFooterObject().GetComponent<RankFooterController>();
        this.AddFriendController.AddFriendsAction = this.OnAddFriendsClicked;

        FriendAdapter.PlayerCenterClickAction = OnFriendCenterClicked;
        // The cache is still empty at this point, so this call sends a request for this week.
        this.ShowRankList(CurrentTimeCode);

       
    }
    /// <summary>
    /// Runs every time the tab is activated, so the friends list for the current week is fetched
    /// again whenever the user returns to it.
    /// </summary>
    void OnEnable()
    {
        RequestFriendRankData(); 
        MainController.currentScrollRect = rankContent;  
    }

    void OnAddFriendsClicked()
    {
        MainController.AddFriends();
    }

    void OnFriendCenterClicked(long userId, string userName)
    {
        mParentController.AudioClickSound();
        mParentController.AudioPageChange();

        mParentController.ShowFriendCenter(userId, false, userName);
        Umeng.Analytics.Event("userInfoInFriedList");
    }
    public void OnWeekTimeChanged(object sender, TimeNoticeController.TimeEventArgs args)
    {
        mParentController.AudioClickSound();
        int arg = args.Time;
        this.ShowRankList(arg);
        if (arg == PublicDataType.LAST_WEEK)
        {
            Umeng.Analytics.Event("lastweekInfoInfriendPage");
        }

    }
    /// <summary>
    /// Uses a cached list only if it is non-null and non-empty, and shows the footer alongside it.
    /// Otherwise it requests the week it just stored.
    /// </summary>
    void ShowRankList(int timeCode)
    {
        this.CurrentTimeCode = timeCode;
        if (this.CurrentTimeCode == PublicDataType.THIS_WEEK)
        {
            if (this.ThisWeekRankDatas != null && this.ThisWeekRankDatas.Count > 0)
            {
                this.MainController.DismissErrorNotice();
                this.AddFriendController.gameObject.SetActive(true);
                this.FriendAdapter.setData(ThisWeekRankDatas);
            }
            else
            {
                this.RequestFriendRankData();
            }
        }
        else if (CurrentTimeCode == PublicDataType.LAST_WEEK)
        {
            if (this.LastWeekRankDatas != null && this.LastWeekRankDatas.Count > 0)
            {
                this.MainController.DismissErrorNotice();
                this.AddFriendController.gameObject.SetActive(true);
                this.FriendAdapter.setData(this.LastWeekRankDatas);
            }
            else
            {
                this.RequestFriendRankData();
            }
        }

    }

    void RequestFriendRankData()
    {
        this.ShowProgressBar();
        // Friend rankings take no segment, only the week and the FRIEND list type.
        StartCoroutine(ServiceProvider.GetRankList(CurrentTimeCode,PublicDataType.FRIEND, this.onResponse));
    }


    public void onResponse(JsonData jsonData)
    {
        
        this.DismissProgressBar();
       
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        string errorMsg = jsonData["errorMsg"].ToString();
        if (errorCode == 0)
        {
            int timeCode = int.Parse(jsonData["timeType"].ToString());
            JsonData data = jsonData["result"];


            // Same backward scan as the nationwide page: the player's last entry supplies
            // mFriendRank.
            for (int i = data.Count - 1; i >= 0; i--)
            {
                if (long.Parse(data[i]["userid"].ToString()) == Variables.UserInfo.userId)
                {
                    mFriendRank = int.Parse(data[i]["rank"].ToString());
                    break;
                }
            }
            // The remaining-days value is used only when the field is present and non-null and the
            // page is not on last week. It is passed to the header through SendMessage and stored
            // in CurrentDataType.DayCountFromService.
            if (jsonData.Keys.Contains("weekDay") && jsonData["weekDay"] != null && CurrentTimeCode!=PublicDataType.LAST_WEEK)
            {
                int weekDay = int.Parse(jsonData["weekDay"].ToString());
                HeadObjectController.SendMessage("setRestTimeText", weekDay);
                CurrentDataType.DayCountFromService = weekDay;
            }
            ParseFriendRankData(timeCode, data);
            this.MainController.DismissErrorNotice();
        }
        else
        {
            // On failure the list is emptied, the add-friends footer is hidden and the reload
            // panel is shown. Cached lists stay as they were.
            ArrayList newData = new ArrayList();
            this.FriendAdapter.setData(newData);
            this.AddFriendController.gameObject.SetActive(false);
            this.MainController.ShowErrorNotice();
        }
    }


    /// <summary>
    /// Caches the parsed list under the reply's week. Only this week recomputes mRank. The list is
    /// displayed only if the reply's week is still the selected one.
    /// </summary>
    void ParseFriendRankData(int timeCode, JsonData data)
    {
        ArrayList RankList = ParseItemList(data);

         if (timeCode == PublicDataType.THIS_WEEK)
         {
             this.ThisWeekRankDatas = RankList;
             getRankInFriend(this.ThisWeekRankDatas);
         }
         else if (timeCode == PublicDataType.LAST_WEEK)
         {
             this.LastWeekRankDatas = RankList;
         }

         if (timeCode == this.CurrentTimeCode)
         {
             this.FriendAdapter.setData(RankList);
         }
    }


    /// <summary>
    /// Starts mRank at 1, then stops at the player's index unless that index is the last one. If
    /// the loop reaches the last row, mRank becomes mFriendRank. For example, with the player at
    /// index 2 of 5, mRank is 3; with the player last or absent, mRank is mFriendRank.
    /// </summary>
    void getRankInFriend(ArrayList rankList)
    {
        mRank = 1;
        for (int i = 0; i < rankList.Count; i++)
        {
            RankItemData item = (RankItemData)rankList[i];
            if (item.PlayerId == Variables.UserInfo.userId && i != rankList.Count - 1)
            {
                mRank = i + 1;
                break;
            }
            else if(i == rankList.Count - 1)
	        {
                mRank = mFriendRank;

	        }
        
        }
    
    
    }
    public int GetRank()
    {
        return mRank;
    }

    /// <summary>
    /// Builds one row per JSON entry. An empty result is replaced by a single row built from the
    /// player's own info with rank 1, so the friends list is never empty.
    /// </summary>
    ArrayList ParseItemList(JsonData data)
    {

        if (data.Count < 0)
        {
            return null;
        }

        ArrayList list = new ArrayList();
        for (int i = 0; i < data.Count; i++)
        {
            RankItemData item = new RankItemData(data[i]);
            list.Add(item);
        }

        if(list.Count == 0)
        {
            RankItemData item = new RankItemData(Variables.UserInfo,1);
            list.Add(item);
        }

        return list;
    }

    public void Reload()
    {
        this.RequestFriendRankData();
    }

    /// <summary>
    /// Progress bar handling goes through MainController, which owns the shared bar object.
    /// </summary>
    void ShowProgressBar()
    {
        MainController.ShowProgressBar();
    }

    void DismissProgressBar()
    {
        MainController.DismissProgressBar();
    }
    public void onScroll(Vector2 position)
    {
        if (position.y >= 1)
        {
            mScrollBackground.color = new Color(35f / 255, 42f / 255, 60f / 255, 1);
        }
        else if (position.y <= 0)
        {
            mScrollBackground.color = new Color(94f / 255, 141f / 255, 209f / 255, 1);
        }
    }


}

/// <summary>
/// Binds RankItemData rows to list items. Item objects are reused by the list view, so every field
/// and listener is reset on each bind.
/// </summary>
public class RankListAdapter : BaseAdapter
{
    /// <summary>
    /// Null until setData is called. getCount then returns 0.
    /// </summary>
    private ArrayList RankDataList;
    private GameObject RankItemObject;
    public Action<long, string> PlayerCenterClickAction;
    private Texture default_Image;
    private Sprite manSprite;
    private Sprite womanSprite;

    MonoBehaviour mBehaviour;
    private Color myColor = new Color(252f, 162f, 42f, 225f);

    /// <summary>
    /// Loads the fallback avatar and the two gender sprites once per adapter, through
    /// AssetsManager.
    /// </summary>
    public RankListAdapter(MonoBehaviour behaviour,GameObject itemObject)
    {
        this.RankItemObject = itemObject;
        mBehaviour = behaviour;
        default_Image = AssetsManager.LoadTexture2D("default_IMG");
        manSprite = AssetsManager.LoadSprite("odoko");
        womanSprite = AssetsManager.LoadSprite("ona");
    }

    //列表的item显示(好友榜、地区榜)
    public override FentevanGameObject getView(int index, FentevanGameObject itemObject)
    {
        // A null itemObject means a new row: the prefab is instantiated and its widget holder is
        // created once and stored as the tag. A reused row gets its holder back and has its avatar
        // cleared, so the previous player's picture is not shown while the new one downloads.
        AreaRankHolder holder;
        RankItemData data = (RankItemData)RankDataList[index];
        if (itemObject == null)
        {
            itemObject = new FentevanGameObject();
            itemObject.setGameObject(UnityEngine.Object.Instantiate(RankItemObject) as GameObject);
            holder = new AreaRankHolder(itemObject.getGameObject());
            itemObject.setTag(holder);
        }
        else
        {
            holder = (AreaRankHolder)itemObject.getTag();
            holder.HeadIcon.texture = null;
        }
        setViewContent(data, holder,index);
        return itemObject;
    }





    /// <summary>
    /// The player's own row is wrapped in rich-text color tags. The score label depends on
    /// CurrentDataType.CurrentType. Binding that row also writes its rank into
    /// RankFriendController.mFriendRank or RankCountryController.mCountryRank for the matching tab.
    /// </summary>
    void setViewContent(RankItemData data, AreaRankHolder holder, int position)
    {

        if (Variables.UserInfo != null && data.PlayerId == Variables.UserInfo.userId)
        {
            holder.ItemOrder.text = "<color=#fca22a>" + data.PlayerRank.ToString() + "</color>";
            holder.Name.text = "<color=#fca22a>" + data.PlayerName + "</color>";
            holder.Level.text = "<color=#fca22a>" + data.PlayerLevel + "</color>";
            if (CurrentDataType.CurrentType == (int)RankTabController.RankType.Friend)
            {
                holder.HighestScore.text = "<color=#fca22a>最高分：" + data.PlayerScore.ToString() + "</color>";
                RankFriendController.mFriendRank = data.PlayerRank;
            }
            else if (CurrentDataType.CurrentType == (int)RankTabController.RankType.Country)
            {
                holder.HighestScore.text = "<color=#fca22a>综合分：" + data.PlayerScore.ToString() + "</color>";
                RankCountryController.mCountryRank = data.PlayerRank;
            }
            else
            {
                holder.HighestScore.text = "<color=#fca22a>综合分：" + data.PlayerScore.ToString() + "</color>";
            }


        }
        else
        {
            holder.ItemOrder.text = data.PlayerRank.ToString();
            holder.Name.text = data.PlayerName;
            holder.Level.text = data.PlayerLevel;
            if (CurrentDataType.CurrentType == (int)RankTabController.RankType.Friend)
            {
                holder.HighestScore.text = "最高分：" + data.PlayerScore.ToString();
            }
            else
            {
                holder.HighestScore.text = "综合分：" + data.PlayerScore.ToString(); 
            }
        }

        // A valid URL downloads the avatar in a coroutine run on the behaviour given to the
        // constructor; Unity stops such a coroutine if that behaviour's GameObject is deactivated.
        // A null or rejected URL shows the default texture.
        if (data.PlayerHeadUrl != null && Methods.isLegalHeadUrl(data.PlayerHeadUrl))
        {
            mBehaviour.StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(data.PlayerHeadUrl, holder.HeadIcon));
        }
        else
        {
            holder.HeadIcon.texture = default_Image;
        }
        holder.AreaShortName.text = data.PlayerAreaShortName;
        // Only the two known gender values show an icon. Any other value hides it, because a
        // reused row might still have an icon active.
        if (data.playerGender == PublicDataType.Man)
        {
            holder.SexIcon.gameObject.SetActive(true);
            holder.SexIcon.sprite = manSprite;
        }
        else if (data.playerGender == PublicDataType.Woman)
        {
            holder.SexIcon.gameObject.SetActive(true);
            holder.SexIcon.sprite = womanSprite;
        }
        else
        {
            holder.SexIcon.gameObject.SetActive(false);
        }
        // Rows are reused, so the old listeners are removed first. Without this, one click on a
        // recycled row would fire the handlers of each player it had shown before. The delegate
        // captures this row's data.
        holder.PlayerCenterBtn.onClick.RemoveAllListeners();
        holder.PlayerCenterBtn.onClick.AddListener(
            delegate
            {
                PlayerCenterClickAction(data.PlayerId,data.PlayerName);
            });
    }


    /// <summary>
    /// Finds widgets by child tag. An "InfoArea" child needs at least three Text components, in the
    /// order name, level, score. A "HeadImage" child needs a "FriendSex" child. If either is
    /// missing, construction throws.
    /// </summary>
    class AreaRankHolder
    {
        public Text ItemOrder;
        public RawImage HeadIcon;
        public Image SexIcon;
        public Text Name;
        public Text Level;
        public Text HighestScore;
        public Text AreaShortName;
        public Button PlayerCenterBtn;
        public AreaRankHolder(GameObject gameObject)
        {
            List<GameObject> list = Methods.getChildGameObject(gameObject);
            for (int i = 0; i < list.Count; i++)
            {
                GameObject obj = list[i];
                switch (obj.tag)
                {
                    case "ListOrder":
                        this.ItemOrder = obj.GetComponent<Text>();
                        break;
                    case "HeadImage":
                        this.HeadIcon = obj.GetComponentInChildren<RawImage>();
                        this.PlayerCenterBtn = obj.GetComponent<Button>();
                        this.SexIcon = obj.transform.Find("FriendSex").GetComponent<Image>();
                        break;
                    case "RankAreaShort":
                        this.AreaShortName = obj.GetComponentsInChildren<Text>()[0];
                        break;
                    case "InfoArea":
                        Text[] texts = obj.GetComponentsInChildren<Text>();
                        this.Name = texts[0];
                        this.Level = texts[1];
                        this.HighestScore = texts[2];
                        break;
                }
            }
        }
    }

    public override int getCount() {
        if (RankDataList == null) {
            return 0;
        }
        return RankDataList.Count;
    }

    /// <summary>
    /// Stores the caller's list itself and asks the list view to rebuild its rows.
    /// </summary>
    public void setData(ArrayList dataList) {
        this.RankDataList = dataList;
        this.notifyDataSetChanged();
    }

    public void setData(ArrayList dataList,bool isFriend)
    {
        this.RankDataList = dataList;
        this.notifyDataSetChanged();
    }

}
/********** 排行榜主页管理器 ************/
public class RankMainController : BaseLevelBehaviour
{
    /// <summary>
    /// Holds a RankTabController.RankType value. It keys TabNoticeShowRecord and chooses the target
    /// of Reload and share.
    /// </summary>
    private int CurrentTab;
    #region Controller 

    //进度条
    public GameObject ProgressBar;
    public GameObject ReloadPanel;
    /// <summary>
    /// Assigned by whichever ranking page was enabled last. setRectToTop scrolls this rect.
    /// </summary>
    public ScrollRect currentScrollRect;
    public BaseAdapter currentAdapt;


    public GameObject RankFriendPage;
    private RankFriendController FriendController;


    public GameObject RankCountryPage;
    private RankCountryController CountryController;


    public GameObject RankAreaPage;
    private RankAreaController AreaController;

    /// <summary>
    /// Records, for each tab, whether its last request failed. This lets the reload panel come back
    /// when the user returns to that tab.
    /// </summary>
    private Dictionary<int, bool> TabNoticeShowRecord;


    #endregion

    //setRectToTop 用参数
	private float currentPosition = 1;
    float positionAddDuringSetTop;

    private DateTime exitTime;
    public bool isDoubleClicked = false;
    public int addSpeed;

    private int mRestTime = -1;

    public Button btnIncution;
    public GameObject Introduciton;

    /// <summary>
    /// Double-tap detection. The first tap records the time. A second tap within 500 ms jumps the
    /// current list to the top and refreshes its adapter. A slower second tap starts a new window.
    /// For example, taps at 0 and 320 ms jump; taps at 0 and 700 ms do not, but a third tap at 900
    /// ms does (200 ms after the second).
    /// </summary>
    public void setRectToTop()
    {
        if (!isDoubleClicked)
        {
            this.isDoubleClicked = true;
            exitTime = System.DateTime.Now;
        }      
        else if (isDoubleClicked)
        {
            mRestTime = (int)((System.DateTime.Now-exitTime).TotalMilliseconds);
            
            if (mRestTime < 500)
            {
                if (this.currentScrollRect != null)
                {
                    currentPosition = currentScrollRect.verticalNormalizedPosition;
                    positionAddDuringSetTop = (1 - currentScrollRect.verticalNormalizedPosition) / 100f;
                    addSpeed = 1;
                    currentScrollRect.verticalNormalizedPosition = 1;
                    if (currentAdapt != null)
                    {
                        currentAdapt.notifyDataSetChanged();
                    }
                }
                // The flag is reset even when no scroll rect is registered, so the next tap starts
                // a fresh pair.
                isDoubleClicked = false;                
            }
            else
            {
                exitTime = System.DateTime.Now;
            }

        }
    }

    // Use this for initialization
    void Awake()
    {
        // Set in Awake so the adapter already labels scores for the friends tab when the first
        // page binds rows.
        CurrentDataType.CurrentType = (int)RankTabController.RankType.Friend;
    }


    // Use this for initialization
    new void Start()
    {
        // This Start hides the base one with new, so the base setup is called explicitly.
        base.Start();
        
        this.FriendController = RankFriendPage.GetComponent<RankFriendController>();
        this.CountryController = RankCountryPage.GetComponent<RankCountryController>();
        this.AreaController = RankAreaPage.GetComponent<RankAreaController>();

        // All three tabs must be present. ShowErrorNotice, DismissErrorNotice and NoticeTabChange
        // index this dictionary by CurrentTab.
        this.TabNoticeShowRecord = new Dictionary<int, bool>();
        this.TabNoticeShowRecord.Add((int)RankTabController.RankType.Area, false);
        this.TabNoticeShowRecord.Add((int)RankTabController.RankType.Friend, false);
        this.TabNoticeShowRecord.Add((int)RankTabController.RankType.Country, false);

        CurrentTab = (int)RankTabController.RankType.Friend;
    }
    void OnEnable()
    {
        GlobalMessageBridge.isInQuiz = false;
        // The explanation button is shown only on the nationwide tab. This is reapplied whenever
        // the page is re-enabled.
        if (CurrentTab == (int)RankTabController.RankType.Country)
        {
            //注釈获取
            btnIncution.gameObject.SetActive(true);
        }
        else
        {
            btnIncution.gameObject.SetActive(false);
        }
    }

    public void ShowProgressBar()
    {
        this.ProgressBar.SetActive(true);
    }

    public void DismissProgressBar()
    {
        this.ProgressBar.SetActive(false);
    }

    public void ShowErrorNotice()
    {
        // Marks the current tab as failed, so switching away and back shows the panel again.
        this.TabNoticeShowRecord[CurrentTab] = true;
        this.ReloadPanel.SetActive(true);
    }

    public void DismissErrorNotice()
    {
        this.TabNoticeShowRecord[CurrentTab] = false;
        this.ReloadPanel.SetActive(false);
    }

   /// <summary>
   /// Toggles the explanation panel on each call.
   /// </summary>
   public void  setIntrudution()
    {
        //点击注释外 消失
        if (Introduciton.activeSelf)
        {
            Introduciton.SetActive(false);
        }else
        {
            Introduciton.SetActive(true);
        }
    }

   public void hideIntrudution()
   {
       Introduciton.SetActive(false);
   }
    /// <summary>
    /// Back handling, in this order: an open dialog status is reset and the key is consumed;
    /// otherwise an open explanation panel is closed; only then does the page itself go back.
    /// </summary>
    public override void onBackKeyDown()
    {
        AudioClickSound();
        if (GlobalMessageBridge.dialogStatus != -1)
        {
            GlobalMessageBridge.dialogStatus = -1;
            return;
        }
        if (Introduciton.activeSelf)
        {
            Introduciton.SetActive(false);
        }     
        else
        {
            base.onBackKeyDown();
        }
    }

    public void NoticeTabChange(RankTabController.RankType type)
    {
        // The panel is hidden first and shown again below only if the newly chosen tab had failed.
        this.ReloadPanel.SetActive(false);
        switch (type)
        {
            case RankTabController.RankType.Area:
                CurrentTab = (int)RankTabController.RankType.Area;
                this.RankAreaPage.SetActive(true);
                this.RankCountryPage.SetActive(false);
                this.RankFriendPage.SetActive(false);
                btnIncution.gameObject.SetActive(false);
                break;
            case RankTabController.RankType.Friend:
                CurrentTab = (int)RankTabController.RankType.Friend;
                this.RankAreaPage.SetActive(false);
                this.RankCountryPage.SetActive(false);
                this.RankFriendPage.SetActive(true);
                btnIncution.gameObject.SetActive(false);
                break;
            case RankTabController.RankType.Country:
                CurrentTab = (int)RankTabController.RankType.Country;
                this.RankAreaPage.SetActive(false);
                this.RankCountryPage.SetActive(true);
                this.RankFriendPage.SetActive(false);
                btnIncution.gameObject.SetActive(true);
                break;
        }
        // The tab is published before the record check so the adapter's score labels follow the
        // new tab. Activating the friends page also triggers its OnEnable request.
        CurrentDataType.setCurrentType(CurrentTab);
        if (TabNoticeShowRecord[CurrentTab])
        {
            this.ShowErrorNotice();
        }
        switch (type)
        {
            case RankTabController.RankType.Area:
                //区域榜列表
                Umeng.Analytics.Event("areaTabChoose");
                break;
            case RankTabController.RankType.Friend:              
                Umeng.Analytics.Event("friendTabChoose");
                break;
            case RankTabController.RankType.Country:
                //全国榜列表
                Umeng.Analytics.Event("countryTabChoose");
                break;
        }
    }



    /// <summary>
    /// Opens the region ranking page with the region id and name as parameters.
    /// </summary>
    public void ShowRegionRank(string regionId, string regionName)
    {
        LevelIntent intent = new LevelIntent();
        intent.NewPageName = "RegionRankPage";
        intent.AddParams("region_id", regionId);
        intent.AddParams("region_name", regionName);
        this.StartPage(intent);
        //区域详情
        Umeng.Analytics.Event("entryRegionRankButtonTapped");
    }

    public void ShowFriendCenter(long userId, bool isRobot,string userName)
    {
        LevelIntent Intent = new LevelIntent();
        Intent.NewPageName = "PersonalCenterPage";
        Intent.AddParams("user_id_show", userId);
        // The robot flag is derived from the id: ids below 10000 are flagged.
        Intent.AddParams("is_Robot_Mod", userId < 10000L);
        Intent.AddParams("user_Name_show", userName);
       
        this.StartPage(Intent);
    }

    //操作列表事件
    public void OnBackClicked()
    {
        this.AudioClickSound();
        base.onBackKeyDown();
    }

    public void OnBtnShareClicked()
    {
        this.AudioClickSound();
        AudioShowDialog();

        // Starts a ServiceProvider request whose reply goes to PublicDataType.emptyDealFunc,
        // before the share text is built.
        StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));

        string shareDescript;
        // Each tab's text uses that tab's controller's GetRank. Any other tab value falls back to
        // the nationwide rank.
        switch (CurrentTab)
        {
            case (int)RankTabController.RankType.Area:
                shareDescript = Variables.UserInfo.region + "平均智商在全国排名第" + AreaController.GetRank() +
                    "，快上《么么答2》看看你的城市排行第几？";               
                break;
            case (int)RankTabController.RankType.Friend:
                shareDescript = "我在《么么答2》好友排行中排名" + FriendController.GetRank() +
                    "，快来看看你能排多少名！";
                   break;
            case (int)RankTabController.RankType.Country:
                shareDescript = "我在《么么答2》全国排行中排名" + CountryController.GetRank() +
                    "，快来看看你能排多少名！";
                break;
            default:
                shareDescript = "我在《么么答2》全国排行中排名" + CountryController.GetRank() +
                   "，快来看看你能排多少名！";
                break;
        }

        Debug.Log("_shareDescript:" + shareDescript);

            ShareDialog.show(gameObject,shareDescript + "http://share.example",this);       
            switch (CurrentTab)
            {
                case (int)RankTabController.RankType.Area:
                    Umeng.Analytics.Event("shareBtnInAreaList");
                    break;
                case (int)RankTabController.RankType.Friend:
                    Umeng.Analytics.Event("shareBtnInFriendList");
                    break;
                case (int)RankTabController.RankType.Country:
                    Umeng.Analytics.Event("shareBtnInCountryList");
                    break;
                default:
                    Umeng.Analytics.Event("shareBtnInCountryList");
                    break;
            }
    }

    public void AddFriends()
    {
        LevelIntent Intent = new LevelIntent();
        Intent.NewPageName = "FriendMainPage";
        this.StartPage(Intent);
    }


    /// <summary>
    /// Clears the current tab's error state, then asks only that tab's controller to request its
    /// data again.
    /// </summary>
    public void Reload()
    {
        this.DismissErrorNotice();
        switch (CurrentTab)
        {
            case (int)RankTabController.RankType.Country:
                CountryController.Reload();
                break;
            case (int)RankTabController.RankType.Area:
                AreaController.Reload();
                break;
            case (int)RankTabController.RankType.Friend:
                FriendController.Reload();
                break;
        }
    }

}
