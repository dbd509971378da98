/*
 * Shows a scrolling list of third-party friends and gives each row one action: add the friend
 * in-game, or invite them from outside. getView recycles row objects, and setViewContent rebinds
 * each row from a PlatformFriendsData entry. mLoginType chooses which of three content methods
 * wires the row button. The phone method invites by SMS, while the other two share through
 * com.fentevan.ShareSdk. A successful add or invite sets isHandled on the shared data entry and
 * disables the button, and a successful add also calls mAddFriendAction for the owning controller.
 * setData must be called before rows exist, because getCount is 0 until then.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

public class AddFriendAdapter : BaseAdapter
{
    /// <summary>
    /// Caches the widgets of one row so a recycled row is rebound without searching its children
    /// again. Children are matched by tag: "Player" gives the name Text, "HeadImage" gives a
    /// RawImage in its children, and "FriendRightButton" gives the action Button. A prefab missing
    /// one of these tags leaves that field null, and setViewContent would then throw.
    /// </summary>
    private class FriendListHolder
    {
        public RawImage head;
        public Text name;
        public Button actionButton;
        public FriendListHolder(GameObject gameObject)
        {
            List<GameObject> childGameObjects = Methods.getChildGameObject(gameObject);
            for (int i = 0; i < childGameObjects.Count; i++)
            {
                GameObject childObject = childGameObjects[i];
                switch (childObject.tag)
                {
                    case "Player":
                        name = childObject.GetComponent<Text>();
                        break;
                    case "HeadImage":
                        head = childObject.GetComponentInChildren<RawImage>();
                        break;
                    case "FriendRightButton":
                        actionButton = childObject.GetComponent<Button>();
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Holds the rows currently shown. This is either the full friend list or a search result, and
    /// setData replaces it as a whole. getView casts every element to PlatformFriendsData.
    /// </summary>
    private ArrayList dataList;
    private GameObject friendItemObject;
    private MonoBehaviour mBehaviour;
    /// <summary>
    /// Chooses the content method in setViewContent: 3 is phone contacts, 1 is the com.fentevan
    /// platform and 2 is Weibo.
    /// </summary>
    private int mLoginType;
    private Sprite mAddFriendIcon;
    private Sprite mInviteFriendIcon;
    /// <summary>
    /// Called after each successful add-friend request. It is assigned by the owning controller and
    /// may be null.
    /// </summary>
    public Action mAddFriendAction;
    public AddFriendAdapter (GameObject item ,MonoBehaviour behaviour,int loginType){
        this.friendItemObject = item;
        this.mBehaviour = behaviour;
        this.mLoginType = loginType;
        this.mAddFriendIcon = AssetsManager.LoadSprite("Friend_AddFriend");
        this.mInviteFriendIcon = AssetsManager.LoadSprite("Invite_friend");
    }

    /// <summary>
    /// Builds or reuses the view for row index. The holder travels with the view as its tag, so a
    /// recycled view skips the child search.
    /// </summary>
    public override FentevanGameObject getView(int index, FentevanGameObject itemObject)
    {
        PlatformFriendsData data = (PlatformFriendsData)dataList[index];
        FriendListHolder holder;
        // A null itemObject means there is no view to reuse. The prefab is cloned and its holder
        // is built once. Later calls get the same holder back through getTag.
        if (itemObject == null)
        {
            itemObject = new FentevanGameObject();
            GameObject viewObject = UnityEngine.Object.Instantiate(friendItemObject) as GameObject;
            itemObject.setGameObject(viewObject);
            holder = new FriendListHolder(itemObject.getGameObject());
            itemObject.setTag(holder);
        }
        else
        {
            holder = (FriendListHolder)itemObject.getTag();
        }
        setViewContent(data,holder);
        return itemObject;
    }

    private void setViewContent(PlatformFriendsData data,FriendListHolder holder){
        // Views are reused across rows. Without these resets, a recycled row could show the
        // previous entry's avatar until the download finishes, and one tap could fire the
        // listeners of several earlier rows.
        holder.head.texture = null;
        holder.actionButton.onClick.RemoveAllListeners();
        // isHandled lives on the data entry, not on the view. A row that is scrolled away and back
        // therefore stays disabled after its add or invite succeeded.
        if (data.isHandled)
        {
            holder.actionButton.interactable = false;
        }
        else
        {
            holder.actionButton.interactable = true;
        }
        // Long names are cut by character count after a byte-count check. For a count of 12, which
        // is over 10, the label becomes the first five characters followed by four dots.
        if (Methods.GetBytesOfString(data.name) > 10)
        {
            holder.name.text = data.name.Substring(0, 5) + "....";
        }
        else
        {
            holder.name.text = data.name;
        }
        // Any other login type wires nothing: the button keeps its last sprite and has no
        // listener.
        switch (mLoginType)
        {
            case 3:
                setPhoneContent(data, holder);
                break;
            case 1:
                setFentevanContent(data, holder);
                break;
            case 2:
                setWeiboContent(data, holder);
                break;
        }
    }

    /// <summary>
    /// Registered contacts (flag 1) get the add icon and an add request. All others get the invite
    /// icon and an SMS to platformId. The SMS path marks the row handled right after the send call,
    /// without waiting for any result.
    /// </summary>
    private void setPhoneContent(PlatformFriendsData data,FriendListHolder holder)
    {
        if (!string.IsNullOrEmpty(data.headUrl))
        {
            // The avatar download runs as a coroutine on mBehaviour, so it ends if that
            // behaviour's object is disabled or destroyed.
            mBehaviour.StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(data.headUrl, holder.head));
        }
        if (data.flag == 1)
        {//已经注册
            holder.actionButton.image.sprite = mAddFriendIcon;
            holder.actionButton.onClick.AddListener(() =>
            {
                // AddFriend takes a list of game ids. Here the list always holds the single id of
                // this row.
                ArrayList toAddGameId = new ArrayList();
                toAddGameId.Add(data.gameId);
                mBehaviour.StartCoroutine(ServiceProvider.AddFriend(1,toAddGameId, (JsonData result) =>
                {
                    // Only errorCode 0 counts as success. Any other code shows the failure toast
                    // and leaves the row enabled so the user can tap again.
                    if (int.Parse(result["errorCode"].ToString()) == 0)
                    {
                        Toast.Show ("添加成功");
                        AddFriendController.hasAddedNewFriends = true;
                        data.isHandled = true;
                        holder.actionButton.interactable = false;
                        if (mAddFriendAction != null)
                        {
                            mAddFriendAction ();
                        }
                    }
                    else
                    {
                        Toast.Show("添加好友请求发送失败");
                    }
                }));
                // The analytics event fires on the tap itself, before the request returns.
                Umeng.Analytics.Event("addFriendInThirdParty");
            });
        }
        else
        {//未注册
            holder.actionButton.image.sprite = mInviteFriendIcon;
            holder.actionButton.onClick.AddListener(() =>
            {
                Methods.SendShortMessage(data.platformId);
                data.isHandled = true;
                holder.actionButton.interactable = false;
                Umeng.Analytics.Event("inventFriendInThirdParty");
            });
        }
    }

    /// <summary>
    /// The add path matches setPhoneContent. The invite path shares a message to the com.fentevan
    /// platform that mentions the friend's name and platformId. The row is marked handled only when
    /// the share callback reports SUCCEED.
    /// </summary>
    private void setFentevanContent(PlatformFriendsData data,FriendListHolder holder)
    {
        if (!string.IsNullOrEmpty(data.headUrl))
        {
            mBehaviour.StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(data.headUrl, holder.head));
        }
        if (data.flag == 1)
        {//已经注册
            holder.actionButton.image.sprite = mAddFriendIcon;
            holder.actionButton.onClick.AddListener(() =>
            {
                ArrayList toAddGameId = new ArrayList();
                toAddGameId.Add(data.gameId);
                mBehaviour.StartCoroutine(ServiceProvider.AddFriend(1,toAddGameId, (JsonData result) =>
                {
                    if (int.Parse(result["errorCode"].ToString()) == 0)
                    {
                        Toast.Show ("添加成功");
                        data.isHandled = true;
                        holder.actionButton.interactable = false;
                        AddFriendController.hasAddedNewFriends = true;
                        if (mAddFriendAction != null)
                        {
                            mAddFriendAction();
                        }
                    }
                    else
                    {
                        Toast.Show("添加好友请求发送失败");
                    }
                }));
                Umeng.Analytics.Event("addFriendInThirdParty");
            });
        }
        else
        {//未注册
            holder.actionButton.image.sprite = mInviteFriendIcon;
            holder.actionButton.onClick.AddListener(() =>
            {
                ShareMessage sMessage = new ShareMessage();
                sMessage.description = string.Format("我在玩么么答2，快来与我一战吧~~@{0}({1})  {2}", data.name, data.platformId, "http://game.example");
                sMessage.title = string.Empty;

                sMessage.imageUrl = string.Empty;
                sMessage.linkUrl = ShareController.MEMEDA2_PAGE_URL;
                sMessage.platform = com.fentevan.SharePlatform.FENTEVAN;
                com.fentevan.ShareSdk.Share(sMessage, (platform, stCode, errorMsg) =>
                {
                    if (stCode == com.fentevan.FentevanState.SUCCEED)
                    {
                        Toast.Show("邀请发送成功");
                        data.isHandled = true;
                        holder.actionButton.interactable = false;
                    }
                    else
                    {
                        Toast.Show("邀请发送失败");
                    }
                });
                Umeng.Analytics.Event("inventFriendInThirdParty");
            });
        }
    }

    /// <summary>
    /// The same flow as setFentevanContent, but the invite goes to SinaPlatform.SINA, leaves
    /// platformId out of the text and attaches the shared web logo as the image.
    /// </summary>
    private void setWeiboContent(PlatformFriendsData data,FriendListHolder holder)
    {
        if (!string.IsNullOrEmpty(data.headUrl))
        {
            mBehaviour.StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(data.headUrl, holder.head));
        }
        if (data.flag == 1)
        {//已经注册
            holder.actionButton.image.sprite = mAddFriendIcon;
            holder.actionButton.onClick.AddListener(() =>
            {
                ArrayList toAddGameId = new ArrayList();
                toAddGameId.Add(data.gameId);
                mBehaviour.StartCoroutine(ServiceProvider.AddFriend(1,toAddGameId, (JsonData result) =>
                {
                    if (int.Parse(result["errorCode"].ToString()) == 0)
                    {
                        Toast.Show ("添加成功");
                        data.isHandled = true;
                        holder.actionButton.interactable = false;
                        AddFriendController.hasAddedNewFriends = true;
                        if (mAddFriendAction != null)
                        {
                            mAddFriendAction();
                        }
                    }
                    else
                    {
                        Toast.Show("添加好友请求发送失败");
                    }
                }));
                Umeng.Analytics.Event("addFriendInThirdParty");
            });

        }
        else
        {//未注册
            holder.actionButton.image.sprite = mInviteFriendIcon;
            holder.actionButton.onClick.AddListener(() =>
            {
                ShareMessage sMessage = new ShareMessage();
                sMessage.description = string.Format("我在玩么么答2，快来与我一战吧~~@{0} {1}", data.name, "http://game.example");
                sMessage.platform = com.fentevan.SharePlatform.SINA;
                sMessage.title = string.Empty;

                sMessage.imageUrl = ShareController.MEMEDA2_WEB_LOGO;
                sMessage.linkUrl = ShareController.MEMEDA2_PAGE_URL;
                com.fentevan.ShareSdk.Share(sMessage, (platform, stCode, errorMsg) =>
                {
                    if (stCode == com.fentevan.FentevanState.SUCCEED)
                    {
                        Toast.Show("邀请发送成功");
                        data.isHandled = true;
                        holder.actionButton.interactable = false;
                    }
                    else
                    {
                        Toast.Show("邀请发送失败");
                    }
                });
                Umeng.Analytics.Event("inventFriendInThirdParty");
            });
        }
    }

    /// <summary>
    /// Handles a cn.sharesdk share response. On success, the row is marked handled only once end is
    /// true. On failure, the server's "repeat content!" message is replaced with a friendlier text
    /// before the toast. On cancel, it only logs.
    /// </summary>
    private void inviteResultHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable shareInfo, Hashtable error, bool end, PlatformFriendsData data, FriendListHolder holder)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            if (end)
            {
                Toast.Show("邀请发送成功");
                data.isHandled = true;
                holder.actionButton.interactable = false;
            }
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            string errorMsg = error["error_msg"].ToString();
            if (errorMsg == "repeat content!")
            {
                errorMsg = "无需重复分享同样内容~";
            }
            Toast.Show(errorMsg + ";邀请发送失败");
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            Debug.Log("cancel !");
        }
    }
    /// <summary>
    /// Returns 0 before the first setData, so the list view draws no rows.
    /// </summary>
    public override int getCount()
    {
        if (dataList == null)
        {
            return 0;
        }
        return this.dataList.Count;
    }

    /// <summary>
    /// Keeps a reference to the given list, not a copy, then asks the list view to redraw.
    /// </summary>
    public void setData(ArrayList idataList)
    {
        this.dataList = idataList;
        notifyDataSetChanged();
    }
}
