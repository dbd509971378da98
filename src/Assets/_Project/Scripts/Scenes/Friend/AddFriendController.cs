/*
 * Runs the screen where the player finds friends from phone contacts, the com.fentevan platform or
 * Weibo, chosen by the "type" intent parameter. Start creates AddFriendAdapter and then, by type,
 * either uploads contacts or authorizes the platform. If the account is not yet linked (login type
 * 0), authorizing binds it first. Every successful path ends in setData on the adapter and enables
 * the search box. Search results replace the adapter data, and cancel restores
 * mPlatformFriendList. When the opener asked for notification and a friend was added,
 * onBackKeyDown returns "has_new_friend".
 */
using UnityEngine;
using cn.sharesdk.unity3d;
using System.Collections;
using System;
using UnityEngine.UI;
using cn.sharesdk;
using LitJson;

public class AddFriendController : BaseLevelBehaviour
{
    public GameObject mFriendListView;
    public GameObject mUploadPhoneContactBtn;
    public Text mTitle;

    public InputField txtSearchKey;//搜索好友输入
    public Button btnCancel;//搜索好友取消按钮
    public GameObject searchNoneFriend;
    /// <summary>
    /// Becomes true after the first search is sent. From then on, cancel restores the full list
    /// rather than only clearing the text.
    /// </summary>
    private bool isCancelButtonClickbale;
    public GameObject itemGameObject;
    /// <summary>
    /// The full list from the last successful load. It is kept apart from search results so
    /// onCancelButtonClick can put it back.
    /// </summary>
    private ArrayList mPlatformFriendList;
    /// <summary>
    /// Created only after a full list loads successfully. Searching before that would use a null
    /// list.
    /// </summary>
    private ArrayList searchFriendItemList;//搜索好友的列表
    private ListView mPlatformFirendListview;
    private AddFriendAdapter mAdapter;
    /// <summary>
    /// Taken from the "need_notify" intent parameter. onBackKeyDown reports new friends only when
    /// this is true.
    /// </summary>
    private bool mNotifyUpdate = false;
    private bool mHasNewFriends = false;
    /// <summary>
    /// Static, so it outlives this page. Awake clears it on every entry, and the adapter sets it
    /// after a successful add.
    /// </summary>
    public static bool hasAddedNewFriends = false;
    public ScrollRect scrollRect;
    public bool isDoubleClicked;
    private int mRestTime = -1;
    private DateTime exitTime;
    /// <summary>
    /// A double tap scrolls to the top. The first tap records the time. A second tap within 500 ms
    /// scrolls up and resets the flag, and a slower one restarts the timing. For example, taps 300
    /// ms apart scroll to the top, while taps 700 ms apart only make the second tap the new start.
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
            mRestTime = (int)(System.DateTime.Now - exitTime).TotalMilliseconds;
            if (mRestTime < 500)
            { 
                if (scrollRect != null) {
                    scrollRect.verticalNormalizedPosition = 1;
                    this.mAdapter.notifyDataSetChanged ();
                }
                isDoubleClicked= false;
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
        // Clears the static add flag so a result from an earlier visit is not reported again.
        this.mPlatformFriendList = new ArrayList();
        hasAddedNewFriends = false;
    }
    /// <summary>
    /// type stays -1 without a start intent, which falls to the default branch and loads nothing.
    /// </summary>
    void Start()
    {
        base.Start();
        int type = -1;
        if (mStartIntent != null)
        {
            type = (int)mStartIntent.GetParams("type");
            mNotifyUpdate = mStartIntent.GetParams<bool>("need_notify", false);
        }
        mPlatformFirendListview = GetComponentInChildren<ListView>();
        // Passing this as the MonoBehaviour makes the adapter's downloads and requests run as
        // coroutines of this page.
        mAdapter = new AddFriendAdapter(itemGameObject, this, type);
        mAdapter.mAddFriendAction = () => {
            mHasNewFriends = true ; 
        };
        mPlatformFirendListview.setAdapter(mAdapter);
        switch (type)
        {
            case 3:
                this.mTitle.text = "添加通讯录好友";
                // Login type 0 opens phone registration first. On return, OnEnable picks up
                // "is_phone_bind" and loads the contacts.
                if (LightDataRefrence.GetLoginType() == 0)
                {
                    LevelIntent intent = new LevelIntent();
                    intent.NewPageName = "AccountPhoneRegisterPage";
                    intent.AddParams("is_from_setting", true);
                    StartPage(intent);
                }
                else
                {

                    // This flag is stored by a successful upload in onUploadContactClicked. Once
                    // it is set, Start uploads again straight away instead of showing the upload
                    // button.
                    if (LightDataRefrence.GetUploadPhoneContact())
                    {
                        mFriendListView.SetActive(true);
                        mUploadPhoneContactBtn.SetActive(false);
                        requestFlatformFrienList(string.Empty, 3);
                    }
                    else
                    {
                        mUploadPhoneContactBtn.SetActive(true);
                    }
                }
                break;
            case 1:
                getFentevanFriendList();
                this.mTitle.text = "添加人人好友";
                break;
            case 2:
                getWeiboFriendList();
                this.mTitle.text = "添加新浪微博好友";
                break;
            default:
                break;
        }
    }
        
    /// <summary>
    /// Runs when the page becomes active again. It acts only when the returning page reports a
    /// phone bind and the login type is now 3, repeating the contact logic from Start.
    /// </summary>
    void OnEnable()
    {
        onEnable();
        if (mReturnIntent != null && (bool)mReturnIntent.GetParams("is_phone_bind", false))
        {
            if (LightDataRefrence.GetLoginType() == 3)
            {
                if (LightDataRefrence.GetUploadPhoneContact())
                {
                    mFriendListView.SetActive(true);
                    mUploadPhoneContactBtn.SetActive(false);
                    requestFlatformFrienList(string.Empty, 3);

                }
                else
                {
                    mUploadPhoneContactBtn.SetActive(true);
                    mFriendListView.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Login type 0 authorizes and binds the account. A linked account with no saved token
    /// authorizes without binding. Otherwise the saved token is used directly.
    /// </summary>
    private void getFentevanFriendList()
    {
        if (LightDataRefrence.GetLoginType() == 0)
        {
            FentevanAuthorize(true);
            return;
        }
        if (string.IsNullOrEmpty(LightDataRefrence.GetFentevanToken()))
        {
            FentevanAuthorize(false);
        }
        else
        {
            this.requestFlatformFrienList(LightDataRefrence.GetFentevanToken(), 1);
        }
    }
    /// <summary>
    /// On success the token is saved first, so a later visit can skip authorization. needBind
    /// chooses between binding the account through FentevanUserInfo and loading the friend list at
    /// once.
    /// </summary>
    public void FentevanAuthorize(bool needBind)
    {
        com.fentevan.ShareSdk.Authorize(com.fentevan.SharePlatform.FENTEVAN, (platform, stCode, usid, token) =>
        {
            if (stCode == com.fentevan.FentevanState.SUCCEED)
            {
                LightDataRefrence.SaveFentevanToken(token);
                if (needBind)
                {
                    FentevanUserInfo(usid, token);
                }
                else
                {
                    this.requestFlatformFrienList(token, 1);
                }
            }
            else
            {
                Toast.Show("获取好友列表失败");
            }
        });
    }

    /// <summary>
    /// Reads the id, the name and the LARGE avatar from the "response" object, then passes them to
    /// FentevanAccountBind.
    /// </summary>
    public void FentevanUserInfo(string userId, string token)
    {
        StartCoroutine(ServiceProvider.getFentevanUserInfo(userId, token, (JsonData result) =>
        {
            JsonData infoResult = result["response"];
            string id = infoResult["id"].ToString();
            string name = infoResult["name"].ToString();
            string headurl = string.Empty;
            JsonData avatars = infoResult["avatar"];
            // If several avatars are LARGE, the last one wins. If none are, headurl stays empty.
            for (int i = 0; i < avatars.Count; i++)
            {
                if (avatars[i]["size"].ToString().Equals("LARGE"))
                {
                    headurl = avatars[i]["url"].ToString();
                }
            }
            // Names are cut to 16 characters, so a 20-character name keeps only its first 16.
            if (name.Length > 16)
            {
                name = name.Substring(0, 16);
            }
            FentevanAccountBind(id, name, headurl, token);
        }));
    }
    /// <summary>
    /// Binds the platform account with platform code 1.
    /// </summary>
    public void FentevanAccountBind(string id, string name, string headUrl, string token)
    {
        StartCoroutine(ServiceProvider.BindThirdPartAccount(long.Parse(id), 1, name, headUrl, (data) =>
        {

            // errorCode 0 saves the identity and sets login type 1 before loading friends. 1 means
            // the account is already bound to someone else and shows a dialog. Any other code only
            // shows a toast.
            int errorCode = int.Parse(data["errorCode"].ToString());
            if (errorCode == 0)
            { // success
                LightDataRefrence.SavePlatformId(id);
                LightDataRefrence.SaveUserName(name);
                LightDataRefrence.SaveUserHeadUrl(headUrl);
                LightDataRefrence.SaveLoginType(1);
                requestFlatformFrienList(token, 1);
            }
            else if (errorCode == 1)
            {//already exist!
                this.AudioShowDialog();
                Dialog.Create(this)
                .SetContent("该账号已经绑定，请换一个账号")
                .SetPositiveAction(() => this.AudioClickSound())
                    .Show();
            }
            else
            {
                Toast.Show("获取好友列表失败");
            }
        }));
    }

    /// <summary>
    /// The Weibo version of getFentevanFriendList, with the same three cases and Weibo token
    /// storage.
    /// </summary>
    private void getWeiboFriendList()
    {
        if (LightDataRefrence.GetLoginType() == 0)
        {
            WeiboAuthorize(true);
            return;
        }
        else if (string.IsNullOrEmpty(LightDataRefrence.GetWeiboToken()))
        {
            WeiboAuthorize(false);
        }
        else
        {
            requestFlatformFrienList(LightDataRefrence.GetWeiboToken(), 2);
        }
    }

    /// <summary>
    /// Authorizes SinaPlatform.SINA and then, like FentevanAuthorize, either binds the account or
    /// loads the list.
    /// </summary>
    private void WeiboAuthorize(bool needBind)
    {
        com.fentevan.ShareSdk.Authorize(com.fentevan.SharePlatform.SINA, (platform, stCode, usid, token) =>
        {
            if (stCode == com.fentevan.FentevanState.SUCCEED)
            {
                LightDataRefrence.SaveWeiboToken(token);
                if (needBind)
                {
                    WeiboUserInfo(usid, token);
                }
                else
                {
                    this.requestFlatformFrienList(token, 2);
                }
            }
            else
            {
                Toast.Show("获取好友列表失败");
            }
        });
    }
    /// <summary>
    /// Weibo gives id, screen_name and avatar_large directly, and the name is cut to 16 characters
    /// as in FentevanUserInfo.
    /// </summary>
    private void WeiboUserInfo(string uid, string token)
    {
        StartCoroutine(ServiceProvider.getSinaUserInfo(uid, token, (result) =>
        {
            string id = result["id"].ToString();
            string name = result["screen_name"].ToString();
            string headUrl = result["avatar_large"].ToString();
            if (name.Length > 16)
            {
                name = name.Substring(0, 16);
            }
            WeiboBind(id, name, headUrl, token);
        }));
    }

    /// <summary>
    /// Binds with platform code 2. The error codes are handled as in FentevanAccountBind, and
    /// success saves login type 2.
    /// </summary>
    private void WeiboBind(string id, string name, string headUrl, string token)
    {
        StartCoroutine(ServiceProvider.BindThirdPartAccount(long.Parse(id), 2, name, headUrl, (data) =>
        {
            int errorCode = int.Parse(data["errorCode"].ToString());
            if (errorCode == 0)
            {
                LightDataRefrence.SavePlatformId(id);
                LightDataRefrence.SaveUserName(name);
                LightDataRefrence.SaveUserHeadUrl(headUrl);
                LightDataRefrence.SaveLoginType(2);
                requestFlatformFrienList(token, 2);
            }
            else if (errorCode == 1)
            {//already exist!
                this.AudioShowDialog();
                Dialog.Create(this)
                .SetContent("该账号已经绑定，请换一个账号")
                .SetPositiveAction(() => this.AudioClickSound())
                    .Show();
            }
            else
            {
                Toast.Show("获取好友列表失败");
            }
        }));
    }
    /// <summary>
    /// Handles a cn.sharesdk authorization response. Only success goes on to fetch the credential,
    /// and any other state is only logged.
    /// </summary>
    void AuthResultHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable error, bool needBind)
    {
        Debug.Log("AuthResultHandler state: " + state);
        if (state == ResponseState.Success)
        {
            ShareSDK.getCredential(type, (ResponseState _state, PlatformType _type, Hashtable _credential, Hashtable _error) =>
            {
                getCredentialForTokenHandler(_state, _type, _credential, _error, needBind);
            });
        }
    }

    /// <summary>
    /// Sends the credential token to the Weibo or com.fentevan flow, according to the platform
    /// type, with the same bind-or-load choice as the Authorize callbacks.
    /// </summary>
    void getCredentialForTokenHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable credential, Hashtable error, bool needBind)
    {
        Debug.Log("getCredentialForTokenHandler state: " + state);
        string token = (string)credential["token"];
        string userId = (string)credential["uid"];
        if (state == ResponseState.Success)
        {
            if (type == PlatformType.SinaWeibo)
            {
                LightDataRefrence.SaveWeiboToken(token);
                if (needBind)
                {
                    this.WeiboUserInfo(userId, token);
                }
                else
                {
                    this.requestFlatformFrienList(token, 2);
                }
            }
            else if (type == PlatformType.Fentevan)
            {
                LightDataRefrence.SaveFentevanToken(token);
                if (needBind)
                {
                    this.FentevanUserInfo(userId, token);
                }
                else
                {
                    this.requestFlatformFrienList(token, 1);
                }
            }
        }
        else
        {
            Toast.Show("获取好友列表失败");
        }
    }

    /// <summary>
    /// Reads the device contacts as a JSON string. An empty string is taken to mean no permission,
    /// and a zero-length array means no contacts.
    /// </summary>
    public void onUploadContactClicked()
    {
        string contactsJsonStr = Methods.GetContactList();
        if (string.IsNullOrEmpty(contactsJsonStr))
        {
            Toast.Show("么么答2尚未获得访问您通讯录的权限~");
            return;
        }
        JsonData contactObject = JsonMapper.ToObject(contactsJsonStr);
        if (contactObject.Count <= 0)
        {
            Toast.Show("无通讯录联系人");
            return;
        }
        StartCoroutine(ServiceProvider.UploadContacts(contactObject, (jsonData) =>
        {
            int errorCode = int.Parse(jsonData["errorCode"].ToString());
            if (errorCode == 0)
            {
                // Saving this flag makes later visits and OnEnable upload again directly instead
                // of showing the upload button.
                LightDataRefrence.SaveUploadPhoneContact();
                JsonData friendArray = jsonData["inviteList"];
                if (friendArray != null && friendArray.Count > 0)
                {
                    mFriendListView.SetActive(true);
                    mUploadPhoneContactBtn.SetActive(false);
                    this.mPlatformFriendList = parseFriendListFromList(friendArray);
                    this.mAdapter.setData(this.mPlatformFriendList);

                    //添加可搜索
                    txtSearchKey.interactable = true;
                    btnCancel.interactable = true;
                    // Search results are kept in a separate list so the full contact list survives
                    // a search.
                    searchFriendItemList = new ArrayList();
                }
                else
                {
                    Toast.Show("该微博账号无好友");
                }
            }
            else
            {
                Toast.Show("获取通讯录失败");
            }
        }));
    }
    /// <summary>
    /// Type 3 ignores token and goes through the contact upload. Types 1 and 2 ask the server for
    /// that platform's friends.
    /// </summary>
    private void requestFlatformFrienList(string token, int type)
    {
        if (type == 3)
        {
            onUploadContactClicked();
            return;
        }
        StartCoroutine(ServiceProvider.getPlatformFriends(token, type, (result) =>
        {
            // The list view is shown before errorCode is checked, so it appears even when the
            // request fails.
            mFriendListView.SetActive(true);
            mUploadPhoneContactBtn.SetActive(false);
            int errorCode = int.Parse(result["errorCode"].ToString());
            if (errorCode == 0)
            {
                JsonData friendArray = result["inviteList"];
                // An empty list only shows a toast. The adapter keeps whatever data it had, and
                // search stays as it was.
                if (friendArray.Count > 0)
                {
                    this.mPlatformFriendList = parseFriendListFromList(friendArray);
                    this.mAdapter.setData(this.mPlatformFriendList);

                    //添加可搜索
                    txtSearchKey.interactable = true;
                    btnCancel.interactable = true;
                    searchFriendItemList = new ArrayList();
                }
                else
                {
                    Toast.Show("好友列表为空");
                }
            }
            else
            {
                Toast.Show("获取好友失败");
            }
        }));
    }

    /// <summary>
    /// Converts the server's "inviteList" entries into PlatformFriendsData. Every entry starts with
    /// isHandled false, so rows begin enabled.
    /// </summary>
    private ArrayList parseFriendListFromList(JsonData friendList)
    {
        ArrayList Res = new ArrayList();
        for (int i = 0; i < friendList.Count; i++)
        {
            PlatformFriendsData data = new PlatformFriendsData();
            JsonData friendInfo = friendList[i];
            // A missing head_url falls back to the shared web logo, so the adapter always starts a
            // download.
            data.headUrl = friendInfo.Keys.Contains("head_url") ? friendInfo["head_url"].ToString() : ShareController.MEMEDA2_WEB_LOGO;
            data.platformId = friendList[i]["platform_id"].ToString();
            data.name = friendList[i]["user_name"].ToString();
            // A missing flag is logged and treated as 1, which shows the add-friend button.
            if (friendInfo.Keys.Contains("flag"))
            {
                data.flag = int.Parse(friendList[i]["flag"].ToString());
            }
            else
            {
                Debug.LogError("friend data error: missing flag");
                data.flag = 1;
            }
            // user_id is parsed as int, so a non-numeric value throws and stops the parse.
            data.gameId = int.Parse(friendList[i]["user_id"].ToString());
            data.isHandled = false;
            Res.Add(data);
        }
        return Res;
    }

    /// <summary>
    /// 取消按钮点击时
    /// </summary>
    public void onCancelButtonClick()
    {
        this.AudioClickSound();

        // After a search, this restores the full list and hides the no-result panel. Before any
        // search, it only clears the text.
        if (isCancelButtonClickbale)
        {
            searchNoneFriend.SetActive(false);
            this.mAdapter.setData(mPlatformFriendList);
            this.txtSearchKey.text = string.Empty;
        }
        else
        {
            this.txtSearchKey.text = string.Empty;
        }
    }

    /// <summary>
    /// 切换到搜索页面
    /// </summary>
    public void onViewChangeToSearch()
    {
        // A blank or whitespace-only key does nothing.
        if (txtSearchKey.text.Trim() != string.Empty)
        {
            searchFriendItemList.Clear();
            int loginType = LightDataRefrence.GetLoginType();
            string token = string.Empty;
            switch (loginType)
            {
                case 1:
                    token = LightDataRefrence.GetFentevanToken();
                    break;
                case 2:
                    token = LightDataRefrence.GetWeiboToken();
                    break;
                case 3:
                    // Phone contacts have no token, so the contact JSON is sent in the token slot.
                    token = Methods.GetContactList();
                    break;
                default:
                    token = string.Empty;
                    Debug.LogError("found loginType error in search process: " + loginType);
                    break;
            }
            //搜索相应好友的,每次搜索都从第一页开始
            StartCoroutine(ServiceProvider.SerchFriendInPlatform(LightDataRefrence.GetLoginType(), token, txtSearchKey.text.Trim(), 0, 1, 30, onSearchFriendRespose));
            isCancelButtonClickbale = true; //点击了搜索之后，按钮就变成可点击状态
            Umeng.Analytics.Event("inputfriendSearchInThirdParty");
        }
    }

    /// <summary>
    /// 搜索好友响应
    /// </summary>
    private void onSearchFriendRespose(JsonData jsonData)
    {
        int errorCode = (int)jsonData["errorCode"];
        if (errorCode != 0)
        {
            Toast.Show("搜索好友列表出错");
            return;
        }
        JsonData data = jsonData["inviteList"];
        if (data.Count <= 0)
        {
            searchNoneFriend.SetActive(true);
            searchFriendItemList.Clear();
        }
        else
        {
            searchNoneFriend.SetActive(false);
            searchFriendItemList = parseFriendListFromList(data);
        }
        mAdapter.setData(searchFriendItemList);
    }

    /// <summary>
    /// 返回监听
    /// </summary>
    public override void onBackKeyDown()
    {
        this.AudioClickSound();
		// The result is set only when the opener asked for notification and at least one add
		// succeeded while the page was open.
		if (mHasNewFriends && mNotifyUpdate) {
			LevelIntent intent= new LevelIntent ();
			intent.AddParams("has_new_friend",true);
			this.SetResult (intent);
		}
        base.onBackKeyDown();
    }
}
