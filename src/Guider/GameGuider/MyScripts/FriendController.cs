/*
 * Shows the player's friend list and friend search results in a recycling ListView and handles
 * taps on rows. FriendController requests the list, parses the JSON reply into FriendItemData rows
 * and hands the ArrayList to FriendListAdapter. The ListView asks the adapter for a row count and
 * for each row view. The adapter fills a cached holder per row object and routes button taps back
 * to the controller, which adds friends, starts challenges or opens a player's centre page. Search
 * replies go through the same adapter, and cancelling a search puts the stored friend list back.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

///<summary>
/// this is a single item of  friend list 
///</summary>
public class FriendItemData
{
    /// <summary>
    /// this is head Image's URL
    /// </summary>
    public string headUrl;
    /// <summary>
    /// this is friend's name
    /// </summary>
	public string friendName;
    /// <summary>
    /// this is friend's id
    /// </summary>
	public string friendId;
    /// <summary>
    /// 0 is female, 1 is male
    /// </summary>
    public string friendGender;
    /// <summary>
    /// the button on item  the name can be changed responding to the interface
    /// </summary>
    public string friendButton;
    /// <summary>
    /// 加为好友还是已经是好友
    /// </summary>
    public int isFriend;
}

/// <summary>
/// Feeds FriendItemData rows to the ListView: getCount gives the number of rows, and getView builds
/// or recycles a row object and binds one row's data to it. Data arrives only through setData,
/// which swaps in a new list and asks the view to refresh.
/// </summary>
public class FriendListAdapter : BaseAdapter
{
    /// <summary>
    /// ArrayList of FriendItemData. It is the very list object passed to setData, so a change made
    /// to a row here, such as isFriend after an add, is seen by any other holder of that list.
    /// </summary>
    private ArrayList dataList;
    GameObject friendItemObject;
    FriendController controller;
    /// <summary>
    /// Caches the UI components of one row, so a recycled row object is rebound without searching
    /// its children again.
    /// </summary>
    class FriendListHolder
    {
        public RawImage head;
        public Text name, id;
        public Image gender;
        public Button friendBtn;
        public Button friendCenterBtn;
        public FriendListHolder(GameObject gameObject)
        {
            // Walks the children returned by Methods.getChildGameObject and picks components by
            // tag. Children with other tags are skipped, and a later child with the same tag
            // replaces an earlier match.
            List<GameObject> childList = Methods.getChildGameObject(gameObject);
            for (int i = 0; i < childList.Count; i++)
            {
                GameObject childObject =childList[i];
                switch (childObject.tag)
                {
                    // The name label and the gender icon come from one tagged child: the Text on
                    // it and the first Image beneath it.
                    case "Player":
                        name = childObject.GetComponent<Text>();
                        gender = childObject.GetComponentInChildren<Image>();
                        break;
                    // The head child yields both the picture and the button that opens the player
                    // centre page.
                    case "HeadImage":
                        head = childObject.GetComponentInChildren<RawImage>();
                        friendCenterBtn = childObject.GetComponent<Button>();
                        break;
				    case "FriendId":
						id = childObject.GetComponent<Text>();
						break;
                    case "FriendRightButton":
                        friendBtn = childObject.GetComponent<Button>();
                        break;
                }
        
            }
        }
    }
	//返回相应的player的center页的回调action
    public Action<long,string> PlayerCenterClickAction = null;
    //加好友的回调action
    public Action<long> AddFriendClickAction = null;
    public UnityAction PlayerCenterClickUnity;
    public UnityAction AddFriendClickUnity;

    /// <summary>
    /// item is the row prefab cloned for each new row. friendController supplies the sprites, the
    /// default head texture, head downloads and the challenge handler.
    /// </summary>
    public FriendListAdapter(GameObject item,FriendController friendController)
    {
        friendItemObject = item;
        controller = friendController;
    }
    /// <summary>
    /// A null itemObject means no row object is available for reuse, so the prefab is cloned and a
    /// new holder is stored as its tag. Otherwise the stored holder is reused.
    /// </summary>
    public override FentevanGameObject getView(int index, FentevanGameObject itemObject)
    {
        bool newHolder = true;
        FriendListHolder holder;//处理过的数据容器
        FriendItemData itemData = (FriendItemData)dataList[index];//未处理数据容器

        if (itemObject == null)
        {
            itemObject = new FentevanGameObject();
            itemObject.setGameObject(GameObject.Instantiate(friendItemObject) as GameObject);
            holder = new FriendListHolder(itemObject.getGameObject());
            itemObject.setTag(holder);
        }
        else
        {
            newHolder = false;
            holder = (FriendListHolder)itemObject.getTag();
            // Clears the recycled row's old head picture, so it does not show for the new row
            // while that row's own image is being set.
            holder.head.texture=null;
        }

        // position and index both receive the same row index.
        setViewContent(itemData, holder, index, newHolder,index);
        return itemObject;
    }

    void setViewContent(FriendItemData data, FriendListHolder holder, int position, bool newHolder,int index)
    {
        bool isFriendPage = false;
        // A missing or rejected URL falls back to the default texture. A legal URL starts an
        // asynchronous download into the RawImage through the controller.
        if (data.headUrl != null && Methods.isLegalHeadUrl(data.headUrl))
        {
            controller.setHeadImage(data.headUrl, holder.head);
        }
        else
        {
			holder.head.texture=controller.default_Image;
            //解决了Raw Image源与显示尺寸不同的问题
            holder.head.GetComponentInParent<RectTransform>().localScale = new Vector3(1.1f, 1.1f, 1);
        }
           holder.name.text = data.friendName;
		   holder.id.text = data.friendId;
           // Gender is matched against the name of PublicDataType.Man; any other value gets the
           // female sprite.
           holder.gender.sprite = data.friendGender.Equals(PublicDataType.Man.ToString()) ? controller.maleSprite : controller.femaleSprite;
           // Row objects are reused, so listeners from the previous binding are removed before new
           // ones are added. Without this, one tap would fire the handlers of several earlier
           // rows.
           holder.friendBtn.onClick.RemoveAllListeners();


           // isFriend 0 shows the add button; any other value shows the challenge button.
           if (data.isFriend == 0)
           {
               holder.friendBtn.image.sprite = controller.addFriend;
               // Add path, once the network check passes: notify the controller, switch the
               // sprite, and mark the row as a friend in dataList so later rebinding shows the
               // challenge button. Then this listener is replaced with one that challenges the
               // friend.
               holder.friendBtn.onClick.AddListener(delegate {
                   if (!DeviceUtils.IsNetworkAvailable())
                   {
                       Toast.Show("网络错误");
                   }
                   else
                   {
                       // Invokes the delegate assigned in FriendController.Start, so it must be
                       // set before the first tap.
                       AddFriendClickAction((long.Parse(data.friendId)));
                       holder.friendBtn.image.sprite = controller.ChanFriend;
                       ((FriendItemData)dataList[index]).isFriend = 1;
                       holder.friendBtn.onClick.RemoveAllListeners();
                       holder.friendBtn.onClick.AddListener(delegate
                       {
                           controller.OnChallengeFriendClicked(long.Parse(data.friendId), data.friendName);
                       });
                   }
               });
           }
           else
           {
               holder.friendBtn.image.sprite = controller.ChanFriend;
               // Challenge path: with the network available, it hands the id and name to the
               // controller's challenge handler; otherwise it shows a network-error toast.
               holder.friendBtn.onClick.AddListener(delegate
               {
                   if (!DeviceUtils.IsNetworkAvailable())
                   {
                       Toast.Show("网络错误");
                   }
                   else
                   {
                       controller.OnChallengeFriendClicked(long.Parse(data.friendId), data.friendName);
                   }
               });
           }
           // The head button is rebound the same way and forwards the id and name through
           // PlayerCenterClickAction.
           holder.friendCenterBtn.onClick.RemoveAllListeners();
           holder.friendCenterBtn.onClick.AddListener(delegate {
               //返回到controller处理
               PlayerCenterClickAction(long.Parse(data.friendId), data.friendName);
           });
        
    }

    /// <summary>
    /// Returns 0 until data is set, and again whenever null is set; this is how empty parse results
    /// clear the list.
    /// </summary>
    public override int getCount()
    {
        if (dataList == null)
        {
            return 0;
        }
        else
        {
            return (dataList.Count);
        }
    }
    /// <summary>
    /// Keeps the given list itself, not a copy, and triggers a refresh so the view calls getCount
    /// and getView again.
    /// </summary>
    public void setData(ArrayList idataList)
    {
        dataList = idataList;
        notifyDataSetChanged();
    }
    

}

/// <summary>
/// Page behaviour that owns the adapter, the friend and search lists and the server calls. It also
/// registers itself as the ListView's scroll listener.
/// </summary>
public class FriendController : BaseLevelBehaviour, OnScrollListener
{
    /// <summary>
    /// Row prefab handed to the adapter. The sprites and default_Image below are read by the
    /// adapter when it binds rows.
    /// </summary>
    public GameObject itemPrefab;
	public InputField Inp_searchKey;
    public GameObject  noFriendInfo;
    public GameObject  searchNoneFriend;
    public Sprite maleSprite;
    public Sprite femaleSprite;
    public Sprite addFriend;
    public Sprite ChanFriend;

    ListView friendListView;
    FriendListAdapter adapter;
    public Texture default_Image;
    /// <summary>
    /// Last parsed friend list. ParseItemList clears and refills it, and onCancelButtonClick shows
    /// it again after a search.
    /// </summary>
    private ArrayList friendItemList;
    /// <summary>
    /// Search results. ParseSearchItemList appends to this list, so onViewChangeToSearch clears it
    /// before each search.
    /// </summary>
    private ArrayList searchFriendItemList;
    private bool hasRequest;
    /// <summary>
    /// Set only in onViewChangeToSearch when a search is sent. Once set, the cancel button restores
    /// the friend list instead of only clearing the input.
    /// </summary>
    private bool isCancelButtonClickbale;
    public ScrollRect scrollRect;

    private bool EnableNetWorkStatus = true;
    public bool isDoubleClicked = false;
    private DateTime exitTime;
    private int mRestTime = -1;

    /// <summary>
    /// Double-tap detector. The first call records the time, and a second call within 500 ms
    /// scrolls to the top, refreshes the list and resets. A slower second call restarts timing from
    /// itself, so taps at 0, 800 and 1000 ms scroll on the third tap, which comes after a 200 ms
    /// gap.
    /// </summary>
    public void setRectToTop()
    {
        if (!isDoubleClicked)
        {
            isDoubleClicked = true;
            exitTime = DateTime.Now;
        }
        else if (isDoubleClicked == true)//第二次点击
        {
            mRestTime = (int)(DateTime.Now - exitTime).TotalMilliseconds;
            Debug.Log(mRestTime);
            if (mRestTime < 500)//同时间间隔判断
            {
                if (scrollRect != null)
                {
                    scrollRect.verticalNormalizedPosition = 1.0f;
                    adapter.notifyDataSetChanged();
                }
                isDoubleClicked = false;
            }
            else
            {
                exitTime = DateTime.Now;
            }

        }

    }
    // Use this for initialization
    void Start()
    {
        // The adapter is built and attached before the first request so the reply has a place for
        // its rows. The click delegates are wired right after.
        base.Start();
        friendItemList = new ArrayList();
        searchFriendItemList = new ArrayList();
        friendListView = GetComponentInChildren<ListView>();
        //初始化数据
        adapter = new FriendListAdapter(itemPrefab, this);
        friendListView.setAdapter(adapter);
        sendFriendListRequest();
        friendListView.setOnScrollListener(this);
        adapter.PlayerCenterClickAction = OnFriendCenterClicked;
        adapter.AddFriendClickAction = OnAddFriendButtonClicked;



       
    }
    void OnEnable()
    {
        //Bind Back_key control
        base.onEnable();

        // A return intent flagged has_new_friend triggers a list request.
        if(mReturnIntent != null && (bool)mReturnIntent.GetParams("has_new_friend",false))
        {
            sendFriendListRequest();
        }
        // Clears the global game-mode flags each time this page becomes active, then requests the
        // list.
        Variables.IsPlayingGame = false;
        Variables.IsFatherUser = false;
        GlobalMessageBridge.isInQuiz = false;
        Variables.isInChanllengeMode = false;
        sendFriendListRequest();
    }
    /// <summary>
    /// 点击player头像或者id即可调整到其他更多信息的界面
    /// </summary>
    /// <param name="userId"></param>
    public void OnFriendCenterClicked(long userId,string userName)
    {
        AudioClickSound();
        AudioPageChange();
        LevelIntent next = new LevelIntent();
         next.NewPageName = "PersonalCenterPage";
                                next.AddParams("user_id_show", userId);
                                // Ids below 10000 are flagged as robot mode for the centre page;
                                // for example, 9999 gives true and 10000 gives false.
                                next.AddParams("is_Robot_Mod", userId < 10000);
                                next.AddParams("user_Name_show", userName);
                                StartPage(next);
    }
    /// <summary>
    /// 挑战Friend的时候由友人页面到了梯队页面
    /// </summary>
    /// <param name="friendId">挑战Friend的id</param>
    /// <param name="friendName">挑战Friend的名字</param>
    public void OnChallengeFriendClicked(long friendId, string friendName)
    {
        //友人页按扭点击声
        AudioClickSound();
        // Sends the ladder challenge with the current user's name. Only an errorCode of 0 in the
        // reply opens the match scene with the friend's name and id.
        StartCoroutine(ServiceProvider.LadderChallengeFriend(Variables.UserInfo.name, friendId, delegate(LitJson.JsonData result)
        {
            Debug.Log(result);
            if(int.Parse(result["errorCode"].ToString()) == 0)
            {
                MatchSceneFromChallengeController.Controller.create(this).challenge(friendName, friendId);
            }
        }));
        // Logged as soon as the request is started, whatever the reply turns out to be.
        Umeng.Analytics.Event("challengeFriendInFriendPage");
    }

    /// <summary>
    /// 加好友 版本
    /// 点击添加按钮
    /// </summary>
    public void OnAddFriendButtonClicked(long userId)
    {
        AudioClickSound();
        ArrayList friendIds = new ArrayList();
        friendIds.Add(userId);
        // Sends a one-element id list, and the reply is only logged on success. The adapter has
        // already switched the row to the challenge button before this request.
        StartCoroutine(ServiceProvider.AddFriend(1, friendIds, delegate(LitJson.JsonData result)
        {
            if(int.Parse(result["errorCode"].ToString()) == 0)
            {
                Debug.Log("Add friend success");
            }
        }));
    }

    public void sendFriendListRequest()
    {
        //默认页签请求好友列表
                StartCoroutine(ServiceProvider.GetFriendList(1, 50,onResponse));
    }
    
    /// <summary>
    /// 当输入框输入改变时置hasRequest为false
    /// </summary>
    public void onInputValueChanged()
    {
        hasRequest = false;
    }
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="dataList"></param>
    public  void SetData(ArrayList dataList)
    {
        adapter.setData(dataList);
    }


////////////////
//  收到朋友列表Json数据
////////////////
    public void onResponse(JsonData jsonData)
    {
        // An errorCode of 0 parses and shows the rows, and the no-friend panel is switched by
        // whether any rows came back. -1 shows the no-friend panel and leaves the current rows.
        // Any other code only shows a failure toast.
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        string errorMsg = jsonData["errorMsg"].ToString();
        if (errorCode == 0)
        {
            ArrayList friendItems = ParseItemList(jsonData);
            if (friendItems != null && friendItems.Count > 0)
            {
                noFriendInfo.SetActive(false);
                SetData(friendItems);
            }
            else
            {
                // friendItems is null here, because ParseItemList returns null for an empty list,
                // and SetData(null) makes getCount return 0.
                SetData(friendItems);//返回空
                noFriendInfo.SetActive(true);
            }

        }
        else if (errorCode == -1)
        {
            noFriendInfo.SetActive(true);
        }
        else
        {
            Toast.Show("朋友列表获取失败");
        }
    }

    /////////////////
    // 收到查找朋友Json值
    ////////////////
    public void onSearchFriendRespose(JsonData jsonData)
    {

         // Null on an error or when nothing matches, which empties the displayed list.
         ArrayList searchList = ParseSearchItemList(jsonData);
         SetData(searchList);
        
    }
    /// <summary>
	/// JSON数据解析获得朋友列表数据，封装成友人数据结构
    /// </summary>
    /// <param name="data">得到的Json数据</param>
    /// <returns></returns>
    ArrayList ParseItemList(JsonData data)
    {
        // The shared list is cleared before the errorCode check, so a failed reply also drops the
        // stored friends that cancel would restore.
        friendItemList.Clear();
        if ((int)data["errorCode"] != 0)
        {
            return null;
        }
        JsonData datas = data["friends"];
        // An empty friends array shows the no-friend panel and returns null.
        if (datas.Count <= 0)
        {
            noFriendInfo.SetActive(true);
            return null;
        }
        noFriendInfo.SetActive(false);
        for (int i = 0; i < datas.Count; ++i)
        {
            FriendItemData friend = new FriendItemData();
            // A missing gender defaults to the Man name. A missing or null head_url, user_id or
            // user_name defaults to an empty string.
            if (datas[i].Keys.Contains("gender"))
            {
                friend.friendGender = datas[i]["gender"].ToString();
            }
            else
            {
                friend.friendGender = PublicDataType.Man.ToString();
            }

            if (datas[i].Keys.Contains("head_url") && datas[i]["head_url"] != null)
            {
                friend.headUrl = datas[i]["head_url"].ToString();
            }
            else
            {
                friend.headUrl = string.Empty;
            }

            if (datas[i].Keys.Contains("user_id") && datas[i]["user_id"] != null)
            {
                friend.friendId = datas[i]["user_id"].ToString();
            }
            else
            {
                friend.friendId = string.Empty;
            }

            if (datas[i].Keys.Contains("user_name") && datas[i]["user_name"] != null)
            {
                friend.friendName = datas[i]["user_name"].ToString();
            }
            else
            {
                friend.friendName = string.Empty;
            }
			// Names longer than 8 by Methods.GetBytesOfString are cut to their first 4 characters
			// followed by "....".
			if (Methods.GetBytesOfString(friend.friendName) > 8) {
				friend.friendName = friend.friendName.Substring(0,4) + "....";
			}
            // Every row in this list is an existing friend, so the challenge button is shown.
            friend.isFriend = 1;
            friendItemList.Add(friend);
        }
        return friendItemList;
    }

    /// <summary>
    /// JSON数据解析获得查找朋友列表数据，封装成查找结果数据结构
    /// </summary>
    /// <param name="data">得到的Json数据</param>
    /// <returns></returns>
    ArrayList ParseSearchItemList(JsonData data)
    {
        if ((int)data["errorCode"] != 0)
        {
            return null;
        }
        // Search replies use the lists array. Each entry is read for gender, is_or_not, user_id
        // and user_name, and head_url may be null. A null head_url gives a null headUrl, which
        // setViewContent replaces with the default picture.
        JsonData datas = data["lists"];
        if (datas.Count <= 0)
        {
            searchNoneFriend.SetActive(true);
            return null;
        }
        searchNoneFriend.SetActive(false);
        for (int i = 0; i < datas.Count; ++i)
        {
            FriendItemData searchFriends = new FriendItemData();
            searchFriends.friendGender = datas[i]["gender"].ToString();
            searchFriends.headUrl = datas[i]["head_url"] != null ? datas[i]["head_url"].ToString() : null;
            // is_or_not drives isFriend: 0 gives an add button and any other value gives a
            // challenge button.
            searchFriends.isFriend = (int)datas[i]["is_or_not"];
            searchFriends.friendId = datas[i]["user_id"].ToString();
            searchFriends.friendName = datas[i]["user_name"].ToString();

            searchFriendItemList.Add(searchFriends);
        }
        return searchFriendItemList;
    }
	/// <summary>
	/// 异步加载头像
	/// </summary>
    public void setHeadImage(string url, RawImage image)
    {
		// The download runs as a coroutine on this behaviour, so it stops if this GameObject is
		// deactivated or destroyed.
		StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(url,image));
    }
    //**********************滚动页面*************************//
    public void onScroll(int firstVisiblePosition, int lastVisiblePosition)
    {
    }
	/// <summary>
	/// 在友人界面点击奖牌图片跳转到友人添加界面
	/// </summary>
	
	public void onAddFriendClick(){
		// User type 0 goes to the platform choice page. Other types go straight to AddFriendPage
		// with the type passed on. need_notify is true on both paths.
		LevelIntent intent = new LevelIntent();
		intent.AddParams("need_notify", true);
        if (Variables.UserInfo.user_type == 0)
        {
            intent.NewPageName = "FriendsPlatformChoosePage";
        }
        else
        {
            intent.NewPageName = "AddFriendPage";
            intent.AddParams("type",Variables.UserInfo.user_type);
        }
		StartPage(intent);
        Umeng.Analytics.Event("addFriendButtonTapped");
	}

	public void onCancelButtonClick()
	{
        AudioClickSound();
		// Before any search, only the input is cleared. After one, the stored friend list is shown
		// again and the no-match panel is hidden.
		if (isCancelButtonClickbale) {
            searchNoneFriend.SetActive(false);
			SetData(friendItemList);
			Inp_searchKey.text = string.Empty;
		} else {
			Inp_searchKey.text = string.Empty;
		}
	}
	public void onBackButtonClick()
	{
        AudioClickSound();
		onBackKeyDown();
	}
	
	public void onViewChangeToSearch(){
		// Blank or whitespace-only input sends nothing. Otherwise the old results are cleared, the
		// trimmed text is searched, and the cancel button starts restoring the list.
		if (Inp_searchKey.text.Trim() != string.Empty) {
			noFriendInfo.SetActive(false);
			searchFriendItemList.Clear();
			StartCoroutine(ServiceProvider.SerchFriend(Inp_searchKey.text.Trim() ,1, 30, onSearchFriendRespose ));
			isCancelButtonClickbale = true;
            Umeng.Analytics.Event("inputValueButtonTapped");
		}
	}
}
