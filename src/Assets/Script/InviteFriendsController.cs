/*
 * Shows the player's friends so they can pick some for a friend challenge, then opens the match
 * page with the picked IDs. Start binds an InviteFriendsAdapter to the ListView and requests the
 * friend list. onResponse parses the reply with ParseFriendList and either hands the rows to the
 * adapter or shows the no-friend panel. The adapter's click events reach FriendInvited, which
 * keeps InviteFriendIdList and the challenge button in step, and ChooseChallengers reads that
 * list. OnEnable fetches again only when AddFriendController.hasAddedNewFriends has been set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class InviteFriendsController : BaseLevelBehaviour
{
	public GameObject ItemPrefab;
	public GameObject FriendListArea;
	public GameObject NoFriendArea;

	public GameObject possbar;

	public Button challenge;

	public Sprite manSprite;

	public Sprite womanSprite;

	private InviteFriendsAdapter Adapter;

	private ListView ChallegeFriendListview;

	/// <summary>
	/// IDs of the friends currently ticked; ChooseChallengers sends them as friendId_list.
	/// </summary>
	public List<long> InviteFriendIdList;

	public List<bool> chooseArrayList;

    public bool beappend = false;

    public ScrollRect scrollRect;

    public bool isDoubleClicked = false;

    private int mRestTime = -1;

    private System.DateTime exitTime;

    /// <summary>
    /// Double-tap to scroll to the top: the first tap arms the flag and stamps exitTime; a second
    /// tap under 500 ms later sets the position to 1 (top) and refreshes the adapter, while a
    /// slower one only restarts the timer, e.g. taps 300 ms apart scroll, taps 700 ms apart wait
    /// for another tap.
    /// </summary>
    public void setRectToTop()
    {
        if (!isDoubleClicked)
        {
            isDoubleClicked = true;
            exitTime = System.DateTime.Now;
            
        }
        else if (isDoubleClicked)
        {
            mRestTime = (int)((System.DateTime.Now - exitTime).TotalMilliseconds);
            if (mRestTime < 500)
            {
                if (scrollRect != null)
                {
                    scrollRect.verticalNormalizedPosition = 1;
                    Adapter.notifyDataSetChanged();
                }
                isDoubleClicked = false;
            }
            else
                exitTime = System.DateTime.Now;
            
        }


    }

	void Awake ()
	{
        InviteFriendIdList = new List<long> ();
		// Stays disabled until FriendInvited sees at least one chosen friend.
		challenge.interactable = false;
	}

	void OnEnable()
	{
		Variables.IsPlayingGame = false;
        GlobalMessageBridge.isInQuiz = false;
        // The flag is cleared before reloading so later enables do not fetch again until a friend
        // is added once more; the spinner stays on until onResponse hides it.
        if (AddFriendController.hasAddedNewFriends == true)
        {
            AddFriendController.hasAddedNewFriends = false;
            NoFriendArea.SetActive (false);
            StartCoroutine(ServiceProvider.GetFriendList(1, 200, onResponse));
            possbar.SetActive(true);
        }
	}

	// Use this for initialization
	void Start () {
        base.Start();
        Adapter = new InviteFriendsAdapter (ItemPrefab, this);

        Adapter.ItemClicked+=FriendInvited;
		Adapter.PlayerCenterClickAction += OnFriendCenterClicked;

		ChallegeFriendListview = FriendListArea.GetComponent<ListView> ();
		ChallegeFriendListview.setAdapter(Adapter);

        

        StartCoroutine(ServiceProvider.GetFriendList (1, 200, onResponse));
        possbar.SetActive(true);
	}

	/// <summary>
	/// Adds or removes the clicked friend by args.isChoose, then enables the challenge button only
	/// while the list holds at least one ID.
	/// </summary>
	public void FriendInvited (object sender, InviteFriendsAdapter.ChallengeItemArgs args)
	{
        AudioClickSound();
		if (args.isChoose) {
			InviteFriendIdList.Add (args.FriendId);
		} else {
			InviteFriendIdList.Remove(args.FriendId);
		}
		if (InviteFriendIdList.Count > 0) {
			challenge.interactable=true;
		} else {
			challenge.interactable=false;
		}
	}

	public void ChooseChallengers(){
        AudioClickSound();
        AudioPageChange();

		string challengerString = string.Join("|", InviteFriendIdList.ConvertAll<string>(delegate(long l) 
		{
			return l.ToString();
		}).ToArray());
		LevelIntent intent = new LevelIntent ();
		intent.NewPageName = "TeamBattleMatchPage";
        intent.AddParams("examine_status", PublicDataType.FRIEND_CHALLENGE_TYPE);
        // The friend-challenge type is also kept in TeamBattleRecord.CurrentExamId, which
        // ClearBattle later resets to -1.
        TeamBattleRecord.CurrentExamId = PublicDataType.FRIEND_CHALLENGE_TYPE;
        
        intent.AddParams("examine_name", "好友挑战");
        intent.AddParams("friendId_list", InviteFriendIdList.ToArray());
        StartPage(intent);
	}

	public void OnBackClicked(){
        AudioClickSound();
        AudioPageChange();
        Finish ();
	}

    /// <summary>
    /// errorCode 0 with two or more friends fills the list; exactly one friend fills it only if
    /// that entry is not the current user, so a list holding just yourself counts as empty; zero
    /// friends or errorCode -1 show the no-friend panel. Any other code only hides the spinner.
    /// </summary>
    public void onResponse(JsonData jsonData)
    {
        int ErrorCode = int.Parse(jsonData["errorCode"].ToString());

        possbar.SetActive(false);
        if (ErrorCode == 0)
        {

            ArrayList receiveData = ParseFriendList(jsonData["friends"]);
            if (receiveData.Count > 1)
            {
                Adapter.setData(receiveData);

            }
            else if (receiveData.Count == 1)
            {
                FriendItemData item = (FriendItemData)receiveData[0];
                if (long.Parse(item.friendId) != Variables.UserInfo.userId)
                {
                    Adapter.setData(receiveData);
                }
                else
                {
                    ShowAddNewFriend();
                }
            }
            else
            {
                ShowAddNewFriend();
            }
        }
        else if (ErrorCode == -1)
        {
            ShowAddNewFriend();
        }
    }

    /// <summary>
    /// One FriendItemData per JSON entry, with defaults for missing fields: empty head URL (also
    /// when null), empty ID, empty name (also when null) and gender "1".
    /// </summary>
    private ArrayList ParseFriendList(JsonData data)
    {
        ArrayList friendInfoList = new ArrayList();

        if (data.Count > 0)
        {
            for (int i = 0; i < data.Count; i++)
            {
                FriendItemData itemData = new FriendItemData();
                if (data[i].Keys.Contains("head_url") && data[i]["head_url"] != null)
                {
                    itemData.headUrl = data[i]["head_url"].ToString();
                }
                else
                {
                    itemData.headUrl = String.Empty;
                }

                if (data[i].Keys.Contains("user_id"))
                {
                    itemData.friendId = data[i]["user_id"].ToString();
                }
                else
                {
                    itemData.friendId = String.Empty;
                }

                if (data[i].Keys.Contains("user_name"))
                {
                    if (data[i]["user_name"] != null)
                    {
                        itemData.friendName = data[i]["user_name"].ToString();
                    }
                    else
                    {
                        itemData.friendName = String.Empty;
                    }
                }
                else
                {
                    itemData.friendName = String.Empty;
                }

                if (data[i].Keys.Contains("gender"))
                {
                    itemData.friendGender = data[i]["gender"].ToString();
                }
                else
                {
                    itemData.friendGender = "1";
                }

                friendInfoList.Add(itemData);
            }
        }

        return friendInfoList;
    }

    public void ShowAddNewFriend(){
		NoFriendArea.SetActive (true);
	}

	public void NoFriendSure()
	{
        LevelIntent intent = new LevelIntent();
        // Login type 0 opens the platform chooser; any other type opens the add-friend page and
        // passes the type on.
        if (LightDataRefrence.GetLoginType() == 0)
        {
            intent.NewPageName = "FriendsPlatformChoosePage";
        }
        else
        {
            intent.NewPageName = "AddFriendPage";
            intent.AddParams("type", LightDataRefrence.GetLoginType());
        }
        StartPage(intent);

	}

	public void OnFriendCenterClicked(long userId,string userName)
	{
        AudioClickSound();
        LevelIntent intent = new LevelIntent();
		intent.NewPageName="PersonalCenterPage";
		intent.AddParams("user_id_show",userId);
		// IDs below 10000 are flagged as robot mode, e.g. 9999 gives true and 10000 false.
		intent.AddParams("is_Robot_Mod",userId<10000);
		intent.AddParams("user_Name_show",userName);
		StartPage(intent);
	}

    /// <summary>
    /// Rebuilds chooseArrayList with FriendCount entries, all false.
    /// </summary>
    public void SetChooseList(int FriendCount)
    {
        chooseArrayList = new List<bool>(FriendCount);

        for (int i = 0; i < FriendCount; i++)
        {
            chooseArrayList.Add(false);
        }
    }

    /// <summary>
    /// Back closes the innermost layer first: a set dialog status is reset to -1, else a visible
    /// no-friend panel is hidden, and only then does the page go back.
    /// </summary>
    public override void onBackKeyDown()
    {
        AudioClickSound();
        if (GlobalMessageBridge.dialogStatus != -1)
        {
            GlobalMessageBridge.dialogStatus = -1;
        }
        else if (NoFriendArea.activeSelf)
        {
            NoFriendArea.SetActive(false);
        }
        else
        {
            base.onBackKeyDown();
        }
    }
  

}
