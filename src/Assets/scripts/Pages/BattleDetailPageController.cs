/*
 * Shows the detail page for one team battle record and, in the same file, the list adapter for
 * finished battles. The page reads the battle id, type, status and name from the start intent,
 * sets the title and icons, requests the detail data and fills a friend rank list through
 * DetailFriendRankAdapter. While a running battle waits for opponents, a background thread sets
 * GetExamStatus once a second. Update, on the main thread, turns that flag into a room-status
 * request. A status of 1 in onActiveResponse sets IsClosedRoom, and the next Update aborts the
 * thread. BattleFinishAdapter binds finished-battle rows, tracks delete-mode selection and raises
 * ItemClicked for every row click.
 */
using System.Collections;
using LitJson;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class BattleDetailPageController : BaseLevelBehaviour
{
    public Text DetailPageTitle;
    public Text BattleName;
    public Image BattleIcon;
    public GameObject BattleWaitOpponent;
    public Text RestTimeText;

    public Text CurrentRank;

    public GameObject ReceiveAwardBtnObject;
    public GameObject ReceivedAwardBtnObject;
    public GameObject NoAwardObject;

    public Text ChallengeFriendBattleState;
    public Text CommonBattleState;

    /// <summary>
    /// Set to true by the timer thread and read and cleared in Update, so the network request
    /// itself is always started from Unity's main thread.
    /// </summary>
    public bool GetExamStatus = false;
    public GameObject AwardAreaObject;
    public Text AwardGoldCountText;

    public GameObject ItemPrefab;
    public GameObject ListviewAreaObject;
    private ListView FriendRankListView;
    private DetailFriendRankAdapter Adapter;

    private long BattleCreateTime;
    private long ExamineId;
    private int ExamineType;
    private int ExamineStatus;
    private string ExamineName;
   
    /// <summary>
    /// Read from the intent only for running battles and false otherwise. When true, polling starts
    /// at once instead of after a countdown.
    /// </summary>
    private bool IsWaittingOpponent;
    /// <summary>
    /// Set by onActiveResponse when the room reports status 1. Update clears it in the same frame
    /// it aborts the timer thread.
    /// </summary>
    private bool IsClosedRoom = false;

    /// <summary>
    /// Filled by onResponse from user_gold for finished non-friend battles. It is shown and
    /// reported when the award is claimed.
    /// </summary>
    private int AwardGoldCount;
    private int AwardStatus;

    public Sprite manSprite;
    public Sprite womanSprite;
    public Sprite pkSprite;
    public Sprite endSprite;

    public Image iconImage;
    /// <summary>
    /// Created in Start but started only on the waiting paths. It may be replaced in
    /// UpdateRestSeconds, because a Thread object can be started only once.
    /// </summary>
    public Thread mTimerThread;

    /// <summary>
    /// Stops every running coroutine, including the countdown and the award auto-dismiss, then
    /// requests the detail again. onResponse rebuilds the countdown from create_time, so the
    /// remaining time stays correct.
    /// </summary>
    void OnApplicationPause()
    {
        StopAllCoroutines();
        StartCoroutine(ServiceProvider.GetTeamBattleDetailDatas(ExamineId, ExamineType, ExamineStatus, onResponse));
        ProgressBar.Show(this);
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        // Only created here. It starts later in Start, in onResponse or at the end of the
        // countdown, depending on the battle state.
        mTimerThread = new Thread(Run);

        FriendRankListView = ListviewAreaObject.GetComponent<ListView>();
        Adapter = new DetailFriendRankAdapter(ItemPrefab, this);
        Adapter.PlayerCenterClickAction += OnFriendCenterClicked;
        FriendRankListView.setAdapter(Adapter);

        // Must run before the checks below, which read ExamineStatus, ExamineType and ExamineName.
        // Without an intent these stay at 0 and null.
        GetExtral();

        if (this.ExamineStatus == PublicDataType.BATTLE_RUNNING)
        {
            this.DetailPageTitle.text = "正在进行";
            iconImage.sprite = pkSprite;
        }
        else
        {
            // Any status other than BATTLE_RUNNING is treated as finished. Friend challenges
            // reveal ChallengeFriendBattleState and all other types reveal CommonBattleState.
            this.BattleIcon.sprite = AssetsManager.LoadSprite("TeamBattle_FinishedIcon");
            if (this.ExamineType == PublicDataType.FRIEND_CHALLENGE_TYPE)
            {
                this.DetailPageTitle.text = "已完成";
                this.ChallengeFriendBattleState.gameObject.SetActive(true);
                iconImage.sprite = endSprite;
            }
            else
            {
                this.DetailPageTitle.text = "已完成";
                this.CommonBattleState.gameObject.SetActive(true);
                iconImage.sprite = endSprite;
            }

        }
        this.BattleName.text = this.ExamineName;
        // When waiting for opponents is already known, room polling starts at once without a
        // countdown.
        if (this.ExamineStatus == PublicDataType.BATTLE_RUNNING && this.IsWaittingOpponent)
        {
            this.BattleWaitOpponent.SetActive(true);  
            mTimerThread.Start();
        }
        else
        {
            this.BattleWaitOpponent.SetActive(false);
        }

        // The detail request is always sent. onResponse dismisses the progress bar shown on the
        // next line.
        StartCoroutine(ServiceProvider.GetTeamBattleDetailDatas(ExamineId, ExamineType, ExamineStatus, onResponse));
        ProgressBar.Show(this);
    }

    void OnDestroy()
    {
        // Run loops forever, so aborting here keeps the thread from outliving the page.
        if (mTimerThread != null && mTimerThread.IsAlive)
        {
            mTimerThread.Abort();
        }
    }

    /// <summary>
    /// Never returns on its own; only Abort ends it. Each pass requests one status check, so
    /// polling happens about once per second.
    /// </summary>
    private void Run()
    {
        while (true)
        {
            GetExamStatus = true;
            Thread.Sleep(1000);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Escape leaves the page only while it is active and no share view is open.
        if (Input.GetKeyDown(KeyCode.Escape) && gameObject.activeSelf && !base.ishaveShare)
        {
            Finish();
        }

        if (GetExamStatus)
        {
            GetExamStatus = false;
            StartCoroutine(ServiceProvider.GetTheExamRoomStatus(ExamineId, onActiveResponse));
        }

        // The room has closed, so the flag is cleared and polling stops.
        if (IsClosedRoom)
        {
            IsClosedRoom = false;
            GetExamStatus = false;
            mTimerThread.Abort();
        }


    }

    public void onActiveResponse(JsonData jsonData)
    {
        // Non-zero error codes are ignored, and polling continues.
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        if (errorCode == 0)
        {
            int status = int.Parse(jsonData["status"].ToString());
            // Only status 1 changes the page. It hides the rank and the waiting marker and
            // switches to the finished state. Other statuses leave everything unchanged.
            if (status == 1)
            {
                IsClosedRoom = true;
                // Also stops the countdown coroutine, so it cannot restart the timer thread after
                // the room has closed.
                StopAllCoroutines();
                this.CurrentRank.gameObject.SetActive(false);
                this.BattleWaitOpponent.gameObject.SetActive(false);
                if (ExamineType == PublicDataType.FRIEND_CHALLENGE_TYPE)
                {
                    this.DetailPageTitle.text = "已结束";
                    this.ChallengeFriendBattleState.gameObject.SetActive(true);
                }
                else
                {
                    this.DetailPageTitle.text = "已完成";
                    this.CommonBattleState.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 获取上一个场景传过来的参数
    /// </summary>
    private void GetExtral()
    {
        if (mStartIntent == null)
        {
            return;
        }
        // The type comes from the "examine_status" key and the status from "record_type". The
        // casts throw if a key is missing or holds another type.
        ExamineId = (long)mStartIntent.GetParams("examine_id");
        ExamineType = (int)mStartIntent.GetParams("examine_status");
        ExamineStatus = (int)mStartIntent.GetParams("record_type");
        ExamineName = (string)mStartIntent.GetParams("battle_name");

        if (ExamineStatus == PublicDataType.BATTLE_RUNNING)
        {
            IsWaittingOpponent = (bool)mStartIntent.GetParams("is_waitting");

        }
    }

    /// <summary>
    /// 武力考试详情获取内容结果
    /// </summary>
    /// <param name="data"></param>
    public void onResponse(JsonData data)
    {
        ProgressBar.Dismiss();
        int errorCode = int.Parse(data["errorCode"].ToString());
        string errorMsg = data["errorMsg"].ToString();
        if (errorCode == 0)
        {
            if (ExamineStatus == PublicDataType.BATTLE_RUNNING)
            {
                // For a running battle that is not yet waiting, the remaining time is derived from
                // create_time. A result of zero or less means the time is up, so the page shows
                // the waiting marker and starts polling at once.
                if (!IsWaittingOpponent)
                {
                    BattleCreateTime = long.Parse(data["create_time"].ToString());
                    int restSeconds = Methods.GetRestSeconds(BattleCreateTime);
                    if (restSeconds <= 0)
                    {
                        this.BattleWaitOpponent.SetActive(true);
                        // The ThreadState check keeps Start from being called twice on the same
                        // thread, which would throw.
                        if (mTimerThread.ThreadState == ThreadState.Unstarted)
                        {
                            mTimerThread.Start();
                        }
                    }
                    else
                    {
                        RestTimeText.gameObject.SetActive(true);
                        StartCoroutine(UpdateRestSeconds(restSeconds));
                    }
                }

                //only challenge-friend mode shows the current rank
                if (ExamineType == PublicDataType.FRIEND_CHALLENGE_TYPE)
                {
                    int totalNum = int.Parse(data["totalNum"].ToString());
                    int currentRank = int.Parse(data["rank"].ToString());
                    CurrentRank.text = string.Format("当前排名：{0}/{1}", ((currentRank < 10 ? "0" : string.Empty) + currentRank),
                        ((totalNum < 10 ? "0" : string.Empty) + totalNum) );
                    CurrentRank.gameObject.SetActive(true);
                }
            }
            else
            {
                // Only finished non-friend battles have awards. bonus_status 1 shows the claim
                // button, 2 shows the received marker and 0 shows the no-award marker. Any other
                // value shows none of them.
                if (ExamineType != PublicDataType.FRIEND_CHALLENGE_TYPE)
                {
                    AwardGoldCount = int.Parse(data["user_gold"].ToString());
                    AwardStatus = int.Parse(data["bonus_status"].ToString());
                    if (AwardStatus == 1)
                    {
                        ReceiveAwardBtnObject.SetActive(true);
                    }
                    else if (AwardStatus == 2)
                    {
                        ReceivedAwardBtnObject.SetActive(true);
                    }
                    else if (AwardStatus == 0)
                    {
                        NoAwardObject.SetActive(true);
                    }
                }
            }

            // ParseItemDatas returns null for an empty array, and that null is passed to the
            // adapter as is.
            ArrayList dataList = ParseItemDatas(data["examRecords"]);
            Adapter.SetData(dataList);
        }
    }

    /// <summary>
    /// Counts down one second per frame step and shows each value through
    /// Methods.GetRestTimeBySeconds. With restSeconds 3 it shows 3, 2, 1 and 0 over about three
    /// seconds. At 0 it starts polling and breaks, and then the code below hides the countdown and
    /// shows the waiting marker.
    /// </summary>
    IEnumerator UpdateRestSeconds(int restSeconds)
    {
        for (int i = restSeconds; i >= 0; i--)
        {
            RestTimeText.text = string.Format("<color=#FFFFFFFF>剩余时间：</color><color=#FEA227FF>{0}</color>", Methods.GetRestTimeBySeconds(i));
            if (i == 0)
            {
                // A thread that was already started cannot be restarted, so any live one is
                // aborted and a fresh Thread is created before Start.
                if (mTimerThread.IsAlive)
                {
                    mTimerThread.Abort();
                }
                if (mTimerThread.ThreadState != ThreadState.Unstarted)
                {
                    mTimerThread = new Thread(Run);
                }
                mTimerThread.Start();
                break;
            }
            yield return new WaitForSeconds(1);
        }
        RestTimeText.gameObject.SetActive(false);
        BattleWaitOpponent.SetActive(true);
    }

    /// <summary>
    /// Wraps each element of examRecords in a TeamBattleDetailRankData, in array order. It returns
    /// null rather than an empty list when there are no elements.
    /// </summary>
    private ArrayList ParseItemDatas(JsonData data)
    {
        if (data.Count <= 0)
        {
            return null;
        }

        ArrayList itemList = new ArrayList();

        for (int i = 0; i < data.Count; i++)
        {
            TeamBattleDetailRankData itemData = new TeamBattleDetailRankData(data[i]);
            itemList.Add(itemData);
        }
        return itemList;
    }

    /// <summary>
    /// Share the battle result
    /// </summary>
    public void OnShareBattleResult()
    {
    }

    /// <summary>
    /// Switches the buttons to "received" before the server replies. onAwardResponse switches them
    /// back if the update fails. The gold panel hides itself after five seconds.
    /// </summary>
    public void OnReceiveAward()
    {
        AudioClickSound();
        AudioTeamBattleReward();

        AwardAreaObject.SetActive(true);
        // Prefixes the count with a dollar sign, so 50 shows as "$50".
        AwardGoldCountText.text = string.Format("${0}", AwardGoldCount);
        StartCoroutine(ServiceProvider.UpdateBattleAward(ExamineId, onAwardResponse));
        StartCoroutine(AwardAreaDismiss());
        ReceiveAwardBtnObject.SetActive(false);
        ReceivedAwardBtnObject.SetActive(true);
    }

    IEnumerator AwardAreaDismiss()
    {
        yield return new WaitForSeconds(5);
        AwardAreaObject.SetActive(false);
    }

    public void OnBackClicked()
    {
        AudioClickSound();
        AudioPageChange();
        Finish();
    }

    /// <summary>
    /// 用户分享
    /// </summary>
    public void OnBtnShareClicked()
    {
        AudioClickSound();
        AudioShowDialog();
        StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));
        string shareStr = "我正在玩《么么答2》，如你也是答题达人，那就一起来玩吧！http://memeda2.example";
        ShareDialog.show(gameObject, shareStr, this);
        Umeng.Analytics.Event("shareBtnInTeamBattleDetail");
    }

    /// <summary>
    /// On success it logs and reports the bonus amount to analytics. On failure it restores the
    /// claim button and shows the server's message.
    /// </summary>
    public void onAwardResponse(JsonData data)
    {
        int errorCode = int.Parse(data["errorCode"].ToString());
        string errorMsg = data["errorMsg"].ToString();
        if (errorCode == 0)
        {
            Debug.Log("Success Update Award");
            //友盟统计 任务奖励
            Umeng.GA.Bonus(AwardGoldCount, Umeng.GA.BonusSource.Source9);
        }
        else
        {
            ReceiveAwardBtnObject.SetActive(true);
            ReceivedAwardBtnObject.SetActive(false);
            Toast.Show(errorMsg);
        }
    }

    /// <summary>
    /// Opens the personal center of the clicked friend, passing the id and the name and marking the
    /// user as not a robot.
    /// </summary>
    public void OnFriendCenterClicked(long userId, string userName)
    {
        AudioClickSound();
        AudioPageChange();

        LevelIntent intent = new LevelIntent();
        intent.NewPageName = "PersonalCenterPage";
        intent.AddParams("user_id_show", userId);
        intent.AddParams("is_Robot_Mod", false);
        intent.AddParams("user_Name_show", userName);
        StartPage(intent);
        Umeng.Analytics.Event("userInfoInTeamBattleDetail");
    }
}
/// <summary>
/// Adapter for the finished-battle list, driven by TeamBattleFinishController. Rows come from an
/// ArrayList of BattleFinishData supplied through SetData.
/// </summary>
public class BattleFinishAdapter : BaseAdapter
{
    private ArrayList BattleDataList;
    private GameObject BattleItemPrefab;
    private TeamBattleFinishController controller;
    private bool isDeleteMode = false;
    private Sprite NormalItemBg;
    private Sprite DeleteModeItemBg;
    private Sprite ChooseItemBg;


    /// <summary>
    /// The three row backgrounds are loaded once and shared by every row.
    /// </summary>
    public BattleFinishAdapter(GameObject itemObject, TeamBattleFinishController controller)
    {
        this.BattleItemPrefab = itemObject;
        this.controller = controller;

        NormalItemBg = AssetsManager.LoadSprite("TeamBattle_BattleFinishItemBg");
        DeleteModeItemBg = AssetsManager.LoadSprite("TeamBattle_DeleteDefaultState");
        ChooseItemBg = AssetsManager.LoadSprite("TeamBattle_DeleteActiveState");
    }

    /// <summary>
    /// Raised on each row click in both modes. A handler must be attached before rows can be
    /// clicked, because the click listener calls it directly.
    /// </summary>
    public event EventHandler<BattleFinishEventArgs> ItemClicked;

    /// <summary>
    /// 设置是否为删除模式
    /// </summary>
    public bool IsDeleteMode
    {
        // Redraws the whole list so every visible row picks the background for the new mode.
        set
        {
            isDeleteMode = value;
            this.notifyDataSetChanged();
        }
    }

    /// <summary>
    /// A null itemObject means a new row: the prefab is instantiated and a holder built from it is
    /// stored in the tag. A recycled row reuses its holder, and its old background is cleared
    /// before setViewContent sets the new one.
    /// </summary>
    public override FentevanGameObject getView(int index, FentevanGameObject itemObject)
    {
        BattleItemHolder holder;
        BattleFinishData data = (BattleFinishData)BattleDataList[index];
        if (itemObject == null)
        {
            itemObject = new FentevanGameObject();
            itemObject.setGameObject(UnityEngine.Object.Instantiate(BattleItemPrefab) as GameObject);
            holder = new BattleItemHolder(itemObject.getGameObject());
            itemObject.setTag(holder);
        }
        else
        {
            holder = (BattleItemHolder)itemObject.getTag();
            holder.ItemBackGround.sprite = null;
        }

        setViewContent(data, holder, index);
        return itemObject;
    }

    private void setViewContent(BattleFinishData data, BattleItemHolder holder, int position)
    {
        // In delete mode the background shows whether the row is chosen. In normal mode every row
        // uses the plain background.
        if (isDeleteMode)
        {
            holder.ItemBackGround.sprite = data.IsChoosed ? ChooseItemBg : DeleteModeItemBg;
        }
        else
        {
            holder.ItemBackGround.sprite = NormalItemBg;
        }
        // Types other than the four listed leave BattleName with its current text.
        switch (data.ExamineType)
        {
            case PublicDataType.SUPER_SCHOLAR_TYPE:
                holder.BattleName.text = "学霸场";
                break;
            case PublicDataType.LEARN_GOD_TYPE:
                holder.BattleName.text = "学神场";
                break;
            case PublicDataType.PROFESSOR_TYPE:
                holder.BattleName.text = "叫兽场";
                break;
            case PublicDataType.FRIEND_CHALLENGE_TYPE:
                holder.BattleName.text = "挑战好友";
                break;
        }
        holder.BattleCreateTime.text = "结束时间: " + Methods.FormatTimeByMillisecond(data.end_time);
        holder.RankText.text = string.Format("排名：{0}/{1}", data.Rank, data.TotalParticipant);

        // The red point is shown for records flagged as shown for the first time.
        if (data.isFirstTimeShow)
        {
            holder.RedPoint.SetActive(true);
        }
        else
        {
            holder.RedPoint.SetActive(false);
        }

        // Rows are recycled, so the old listener is removed first. Without this, one click would
        // fire events for both the old data and the new data.
        holder.ClickArea.onClick.RemoveAllListeners();
        holder.ClickArea.onClick.AddListener(() =>
                                             {
                                                 // In normal mode a click only hides the red point in
                                                 // the view. In delete mode it toggles IsChoosed on
                                                 // the data and swaps the background to match.
                                                 if (!isDeleteMode)
                                                 {
                                                     holder.RedPoint.SetActive(false);
                                                 }
                                                 else
                                                 {
                                                     if (data.IsChoosed)
                                                     {
                                                         data.IsChoosed = false;
                                                         holder.ItemBackGround.sprite = DeleteModeItemBg;
                                                     }
                                                     else
                                                     {
                                                         data.IsChoosed = true;
                                                         holder.ItemBackGround.sprite = ChooseItemBg;
                                                     }
                                                 }

                                                 BattleFinishEventArgs eventArgs = new BattleFinishEventArgs();
                                                 eventArgs.ExamineId = data.ExamineId;
                                                 eventArgs.Status = data.Status;
                                                 // The name sent is the text shown on the row, not a
                                                 // value from the data.
                                                 eventArgs.BattleName = holder.BattleName.text;
                                                 eventArgs.Battletype = data.ExamineType;
                                                 eventArgs.IsDeleteMod = isDeleteMode;
                                                 // The position captured when the row was bound is
                                                 // the one reported, together with the mode at the
                                                 // time of the click.
                                                 eventArgs.Position = position;
                                                 ItemClicked(this, eventArgs);

                                             });
    }

    /// <summary>
    /// Returns 0 until SetData has been given a list, so an empty or unset list draws no rows.
    /// </summary>
    public override int getCount()
    {
        if (BattleDataList == null)
        {
            return 0;
        }
        return BattleDataList.Count;
    }

    public void SetData(ArrayList dataList)
    {
        BattleDataList = dataList;
        this.notifyDataSetChanged();
    }

    /// <summary>
    /// 对应的ListitemView的树状结构
    /// </summary>
    private class BattleItemHolder
    {
        public Image ItemBackGround;
        public Text BattleName;
        public Text RankText;
        public GameObject RedPoint;
        public Text BattleCreateTime;
        public Button ClickArea;

        /// <summary>
        /// Finds each part of the row by the tag of its child objects. Children with other tags are
        /// ignored, and a field with no matching child stays null.
        /// </summary>
        public BattleItemHolder(GameObject gameObject)
        {
            ClickArea = gameObject.GetComponent<Button>();
            List<GameObject> childList = Methods.getChildGameObject(gameObject);
            for (int i = 0; i < childList.Count; i++)
            {
                GameObject child = childList[i];
                switch (child.tag)
                {
                    case "TeamBattleFinishName":
                        BattleName = child.GetComponent<Text>();
                        break;
                    case "TeamBattleFinishRank":
                        RankText = child.GetComponent<Text>();
                        break;
                    case "TeamBattleFinishPoint":
                        RedPoint = child;
                        break;
                    case "TeamBattleFinishTime":
                        BattleCreateTime = child.GetComponent<Text>();
                        break;
                    case "TeamBattleFinishBg":
                        ItemBackGround = child.GetComponent<Image>();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Carries the clicked row's id, status, name, type, position and the delete-mode state to
    /// ItemClicked handlers.
    /// </summary>
    public class BattleFinishEventArgs : EventArgs
    {
        public BattleFinishEventArgs()
        {
        }

        public int Position { get; set; }

        public long ExamineId { get; set; }

        public int Status { get; set; }

        public bool IsDeleteMod { get; set; }

        public string BattleName { get; set; }

        public int Battletype { get; set; }
    }
}
