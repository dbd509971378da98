////////////////////在友人界面添加好友

using UnityEngine;
/// <summary>
/// Lets the user pick a source for new friends, then replaces itself with AddFriendPage. The new
/// page carries the chosen type and the need_notify flag that this page received on start.
/// </summary>
public class FriendPlatformChooseController : BaseLevelBehaviour
{
    private bool mNeedUpdate;
    private int mType;//1_fentevan,2_weibo,3_contacts
    void Start()
    {
        base.Start();
        if (mStartIntent != null)
        {
            mNeedUpdate = (bool)mStartIntent.GetParams("need_notify", false);
            mType = (int)mStartIntent.GetParams("type", 0);
        }
    }
    /// <summary>
    /// 按下的是人人图片按钮
    /// </summary>
    public void AddFentevanFriend()
    {
        mType = 1;
        ShowFriendList();
        Umeng.Analytics.Event("bindFentevanButtonTapped");
    }
    /// <summary>
    /// 按下的是微博图片按钮
    /// </summary>
    public void AddWeiboFriend()
    {
        mType = 2;
        ShowFriendList();
        Umeng.Analytics.Event("bindSinaButtonTapped");
    }
    //按下的是手机联系人图片按钮
    public void AddContactFriend()
    {
        mType = 3;
        ShowFriendList();
        Umeng.Analytics.Event("bindMobileButtonTapped");
    }
    //FinishSelf
    private void ShowFriendList()
    {
        // Each button handler sets mType first, because this method sends whatever value mType
        // holds. The new page replaces this one.
        AudioClickSound();
        AudioPageChange();
        LevelIntent intent = new LevelIntent();
        intent.AddParams("type", mType);
        intent.AddParams("need_notify", mNeedUpdate);
        intent.NewPageName = "AddFriendPage";
        StartPageAndFinishSelf(intent);
    }
    public void onBack()
    {
        AudioClickSound();
        onBackKeyDown();
    }
}
/// <summary>
/// 这是从网络上拿下数据的构造方式
/// </summary>
public class PlatformFriendsData
{
    public string headUrl;
    //头像
    public string platformId;
    //平台Id,可能是手机之类的
    public long gameId;
    //游戏内的id，如果是0表示没有加入游戏
    public string name;
    //友人名
    public int flag;
    public bool isHandled;
}
