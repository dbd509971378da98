/*
 * Base component for every UI page held on the shared LevelManager stack. On Awake it takes the
 * manager singleton, and on Start it reads the intent that opened it and finds its audio, power
 * and container controllers on itself or its parents. Each frame an Escape press goes, in order of
 * priority, to a share overlay, then to the current dialog, then to the overridable onBackKeyDown,
 * which by default closes the page. Navigation helpers forward to the manager, and audio helpers
 * forward to the parent AudioController when one exists. LogOut resets session state before
 * replacing the top page with the login page.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class BaseLevelBehaviour : MonoBehaviour
{

    /// <summary>
    /// Static, so every page shares one manager: the first page to wake fills it and the rest reuse
    /// it.
    /// </summary>
    private static LevelManager Manager;

    protected LevelIntent mReturnIntent;

    protected LevelIntent mStartIntent;

    private AudioController mAudioController;
    protected PowerController mPowerController;
    public MemedaContainerController mainController;
    private bool ishaveDialog;
    public bool ishaveShare;

    protected void Awake()
    {
        // Only the page that first obtains the manager resets the two flags; later pages keep
        // their field defaults, or whatever the Inspector set for the public share flag.
        if (null == Manager)
        {
            Manager = LevelManager.GetInstance();
            ishaveDialog = false;
            ishaveShare = false;
        }
    }

    // Use this for initialization
    protected void Start()
    {
        // Start runs after the manager has pushed this page, so the top of the stack is normally
        // the intent that opened it; the result is null if the manager's stack has not been
        // created or is empty.
        mStartIntent = GetIntent();
        // Any of these lookups may return null, and the audio wrappers and LogOut check for that
        // before use.
        mAudioController = GetComponentInParent<AudioController>();
        mPowerController = GetComponentInParent<PowerController>();
        mainController = GetComponentInParent<MemedaContainerController>();
    }

    protected void onEnable()
    {
        // Reads the shared result slot and clears it, so a result left by a closing page is handed
        // to one reader only.
        mReturnIntent = GetResult();
    }

    protected virtual void Update()
    {
        // Only one layer reacts per press: the share flag wins over the dialog flag, and both win
        // over the page's own back handling. Each flag is cleared as it is used, so the next press
        // goes one level deeper.
        if (Input.GetKeyDown(KeyCode.Escape) && this.gameObject.activeSelf == true)
        {
            if (ishaveShare)
            {
                ishaveShare = false;
                return;
            }
            else if (ishaveDialog)
            {

                Dialog.Create(this).doActionWhenPressEsc();
                ishaveDialog = false;
                return;
            }
            else if (!Variables.isAccountExit)
            {

                // Back handling is skipped entirely while the account-exit state is set.
                onBackKeyDown();
            }
        }
    }

    /// <summary>
    /// Pages or dialogs call these to tell Update that the next Escape belongs to them rather than
    /// to the page.
    /// </summary>
    public void sethaveDialog(bool isExit)
    {
        ishaveDialog = isExit;
    }

    public void sethaveShare(bool isExit)
    {
        ishaveShare = isExit;
    }

    /// <summary>
    /// Does nothing when no container controller was found on Start.
    /// </summary>
    public void setAccountExit()
    {
        if (mainController != null)
        {
            mainController.setAccountExitPanel();
        }
    }


    /*
	 * 只有在主页面支持返回键退出游戏，其它页面的返回都在各自页面的onBackKeyDown中进行重载
	 */
    public virtual void onBackKeyDown()
    {
        // Any global dialog status other than -1 absorbs the back press and is reset. For example,
        // with status 2 the status becomes -1 and the page stays open; only when the status is
        // already -1 does the page play its transition sound and close.
        if (GlobalMessageBridge.dialogStatus != -1)
        {
            GlobalMessageBridge.dialogStatus = -1;
        }
        else
        {
            if (mAudioController != null)
            {
                mAudioController.AudioPageChange();
            }
            // Closing goes through the manager by this object's name, so a root page (the only
            // entry on the stack) stays open.
            Finish();
        }

    }

    #region 与LevelManager相关操作和事件监听


    /// <summary>
    /// 开启一个新的界面
    /// </summary>
    /// <param name="intent"></param>
    public void StartPage(LevelIntent intent)
    {
        // All these helpers act on the shared manager, which creates its page stack in init, so
        // initContainer must have run before any page is opened or closed.
        Manager.StartNewPage(intent);
    }

    /// <summary>
    /// 开启新界面然后结束自身
    /// </summary>
    /// <param name="intent"></param>
    protected void StartPageAndFinishSelf(LevelIntent intent)
    {
        // Loads the new page first, then destroys the page currently on top of the stack, which is
        // normally the caller.
        Manager.StartAndSelfFinish(intent);
    }

    protected void FinishSelfAndStartPage(LevelIntent intent)
    {
        // Same end state as StartPageAndFinishSelf, but the top page is destroyed before the new
        // one is loaded.
        Manager.SelfFinishAndStart(intent);
    }

    protected void SetResult(LevelIntent intent)
    {
        // The manager keeps one result slot, so a second SetResult before anyone reads it replaces
        // the first.
        Manager.SetResult(intent);
    }

    private LevelIntent GetResult()
    {
        LevelIntent intent = Manager.GetResult();
        SetResult(null);
        return intent;
    }

    private LevelIntent GetIntent()
    {
        return Manager.GetIntent();
    }

    protected void Finish()
    {
        Manager.ClosePage(this.gameObject.name);
    }

    protected void initContainer(Transform container)
    {
        Manager.init(container);
    }

    #endregion

    #region AudioClipController的操作和事件监听
    //开启关闭页面跳转音效
    public void AudioPageChange()
    {
        // Every audio wrapper in this region follows this pattern. It forwards to the
        // AudioController found on Start and silently does nothing when there is none or Start has
        // not run yet.
        if (null != mAudioController)
        {
            mAudioController.AudioPageChange();
        }
    }

    //播放弹出框显示音效
    public void AudioShowDialog()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioShowDialog();
        }
    }
    //播放点击弹出音效
    public void AudioClickSound()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioClickSound();
        }
    }

    //播放天梯匹配成功音效
    public void AudioLadderMatchSuccess()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioLadderMatchSuccess();
        }
    }

    //播放组队房间查找成功音效
    public void AudioTeamBattleFindRoom()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioTeamBattleFindRoom();
        }
    }

    //播放结果界面里有胜利对事
    public void AudioResultSuccess()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioResultSuccess();
        }
    }

    //播放结果界面中对事
    public void AudioResultFail()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioResultFail();
        }
    }

    //播放选题界面倒计时音效
    public void AudioLadderSelectTopicTimer()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioLadderSelectTopicTimer();
        }
    }

    //播放答题倒计时音效
    public void AudioAnswerTimer()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioAnswerTimer();
        }
    }

    //播放组队结束领取奖励音效
    public void AudioTeamBattleReward()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioTeamBattleReward();
        }
    }

    //播放组队赛表情音效
    public void AudioSendEmotion()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioSendEmotion();
        }
    }

    //回答正确
    public void AudioAnswerRight()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioAnswerRight();
        }
    }

    //回答错误
    public void AudioAnswerWrong()
    {
        if (null != mAudioController)
        {
            mAudioController.AudioAnswerWrong();
        }
    }

    /// <summary>
    /// 跳入页面关闭音效
    /// </summary>
    public void StopGame()
    {
        if (null != mAudioController)
        {
            mAudioController.StopGame();
        }
    }
    public void StartGame()
    {
        if (null != mAudioController)
        {
            mAudioController.StartGame();
        }
    }

    /// <summary>
    /// 开启背景声音
    /// </summary>
    public void setMusicStatus(bool isOpen)
    {
        if (null != mAudioController)
        {
            mAudioController.setMusicStatus(isOpen);

        }
    }

    /// <summary>
    /// 开启音效声音
    /// </summary>
    /// <param name="isOpen"></param>
    public void SetSoundStatus(bool isOpen)
    {
        if (null != mAudioController)
        {
            mAudioController.SetSoundStatus(isOpen);
        }
    }
    #endregion

    protected void LogOut()
    {
        // Clears session flags, then stops the power control, push service and other static
        // managers before navigating. Push-token removal runs as a coroutine whose result is
        // ignored, and it starts only when user info exists.
        PushController.isInited = false;
        Variables.IsStartApplicatio = true;
        Variables.isAccountExit = false;
        if (mPowerController != null)
        {
            mPowerController.DestoryPowerControl();
        }
        if (Variables.UserInfo != null)
        {
            StartCoroutine(ServiceProvider.RemovePushToken(
                data => { })
                );
        }
        DeviceUtils.Logout();
        BreakHeartManager.getInstance().Close();
        LightDataRefrence.Clear();
        UmengPush.GetInstance().StopPush();
        StartSceneController.isAliasSet = false;
        StartSceneController.isTokenSend = false;
        StartCoroutine(GotoLoginPage());
    }



    IEnumerator GotoLoginPage()
    {
        // The login page opens a tenth of a second later from a coroutine on this component, so
        // the component has to stay active until then. StartPageAndFinishSelf then replaces the
        // top page with it.
        yield return new WaitForSeconds(0.1f);
        LevelIntent intent = new LevelIntent();
        intent.NewPageName = "AccountLoginPage";
        StartPageAndFinishSelf(intent);
    }



}
