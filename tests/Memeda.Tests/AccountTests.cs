using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

// issue 10, jobs 1-10: the start and the account pages; issue 6: the server stand-in's round trips as the pages use them
public class AccountTests : GameFixture
{
    // job 1: the root canvas opens the welcome page, which goes to the login page when nothing is saved
    [Fact]
    public void WithNothingSavedTheWelcomePageGoesToTheLoginPage()
    {
        Assert.True(RunUntil(() => TopPage != null, 1));
        Assert.Equal("WelcomeFlashPage", TopPage);
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
    }

    // job 1, the welcome page's login-type switch: a saved login logs in again by its type
    [Theory]
    [InlineData(0, "", true, "GameMainPage")]
    [InlineData(1, "20160001", true, "GameMainPage")]
    [InlineData(2, "", true, "GameMainPage")]       // no platform id: by the device, as a guest
    [InlineData(3, "13800138000", true, "GameMainPage")]
    [InlineData(2, "20160001", false, "AccountInfoInitPage")]
    public void ASavedLoginLogsInAgainByItsType(int loginType, string platformId, bool profileDone, string page)
    {
        Player me = PhoneUser("13800138000", "secret1");
        if (loginType == 1) me.FentevanId = platformId;
        if (loginType == 2) me.WeiboId = platformId;
        if (platformId == "") me.DeviceId = SystemInfo.deviceUniqueIdentifier;
        me.ProfileDone = profileDone;
        LightDataRefrence.SaveLoginType(loginType);
        LightDataRefrence.SavePlatformId(platformId);
        LightDataRefrence.SavePhoneNumber("13800138000");
        LightDataRefrence.SavePassword("secret1");
        Restart();
        Assert.True(RunUntil(() => TopPage == page, 5));
        // After the automatic login, the saved user id and session are the server's, not left over
        // from the save.
        Assert.Equal(me.Id, LightDataRefrence.GetUserId());
        Assert.Equal(me.SessionId, Variables.SessionId);
    }

    // job 2 (and issue 6: the login reply read by its caller): the guest login keeps the server's user id and session,
    // saves login type 0
    [Fact]
    public void GuestLoginKeepsTheServersUserAndSession()
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        GameHost.Play("OnGuestLoginBtnClicked");
        Assert.True(Top<AccountLoginController>().GuestIntroduceArea.activeSelf);
        GameHost.Play("OnGuestLoginSure");
        Assert.True(RunUntil(() => TopPage == "AccountInfoInitPage", 5));
        // Single: the guest login must have made exactly one player for this device.
        Player me = Server.State.Players.Values.Single(p => p.DeviceId == SystemInfo.deviceUniqueIdentifier);
        Assert.Equal(me.Id, LightDataRefrence.GetUserId());
        Assert.Equal(me.SessionId, Variables.SessionId);
        Assert.Equal(0, LightDataRefrence.GetLoginType());
    }

    // jobs 3 and 4: Fentevan and Weibo sign-in through the device, the user read from the sign-in service
    [Theory]
    [InlineData("OnFentevanAccountClicked", 1, "人人用户")]
    [InlineData("OnWeiboAccountClicked", 2, "微博用户")]
    public void PlatformLoginSavesTheUserAndLogsIn(string handler, int loginType, string namePrefix)
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        GameHost.Play(handler);
        Assert.True(RunUntil(() => TopPage == "AccountInfoInitPage", 5));
        Assert.Equal(loginType, LightDataRefrence.GetLoginType());
        Assert.Equal(AndroidDevice.TestUid, LightDataRefrence.GetPlatformId());
        Assert.Equal(namePrefix + AndroidDevice.TestUid, LightDataRefrence.GetUserName());
        Assert.Equal(Server.State.BlankPicture, LightDataRefrence.GetUserHeadUrl());
        Player me = Server.State.Find(LightDataRefrence.GetUserId());
        Assert.Equal(loginType, me.UserType);
        Assert.Equal(namePrefix + AndroidDevice.TestUid, me.Name);
    }

    Player PhoneUser(string phone, string password)
    {
        // A phone user is made with type 3, the login type the phone login saves.
        Player p = Server.State.NewUser(3);
        p.Phone = phone;
        p.Password = password;
        p.ProfileDone = true;
        return p;
    }

    AccountPhoneLoginController OpenPhoneLogin()
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        GameHost.Play("OnPhoneAccountClicked");
        GameHost.Play("OnLoginClicked");
        // One short frame lets the opened page come up before its controller is looked up.
        Host.Frame(0.05f);
        return Top<AccountPhoneLoginController>();
    }

    // job 5: a wrong password from the server shows its dialog; the right one logs in (type 3 saved)
    [Fact]
    public void PhoneLoginWithTheRightPasswordLogsIn()
    {
        Player me = PhoneUser("13800138000", "secret1");
        AccountPhoneLoginController page = OpenPhoneLogin();
        page.UserNameText.text = "13800138000";
        GameHost.Play("OnUserNameEnd 13800138000");
        GameHost.Play("OnPasswordEnd secret2");
        GameHost.Play("OnLoginClicked");
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 1));
        Assert.Equal("手机号或密码输入错误，请重新输入", GameHost.DialogText());
        // The refused login also clears the number that was typed before it.
        Assert.Equal("", page.UserNameText.text);
        GameHost.Play("sure");

        GameHost.Play("OnPasswordEnd secret1");
        GameHost.Play("OnLoginClicked");
        Assert.True(RunUntil(() => TopPage == "GameMainPage", 5));
        Assert.Equal(3, LightDataRefrence.GetLoginType());
        Assert.Equal(me.Id, LightDataRefrence.GetUserId());
        Assert.Equal("13800138000", LightDataRefrence.GetPhoneNumber());
        Assert.Equal("secret1", LightDataRefrence.GetPassword());
    }

    // rules of job 5: the number must be a mobile number and the password at least 6 characters
    [Theory]
    [InlineData("", "secret1")]
    [InlineData("2380013800", "secret1")]
    [InlineData("13800138000", "")]
    [InlineData("13800138000", "12345")]
    public void PhoneLoginRefusesABadNumberOrAShortPassword(string phone, string password)
    {
        // The stored password has five characters. The "12345" case matching it is still refused,
        // so the length rule is checked before any request.
        PhoneUser("13800138000", "12345");
        AccountPhoneLoginController page = OpenPhoneLogin();
        page.UserNameText.text = phone;
        page.PasswordText.text = password;
        GameHost.Play("OnUserNameEnd " + phone);
        GameHost.Play("OnPasswordEnd " + password);
        GameHost.Play("OnLoginClicked");
        // Read with no frame run, so the dialog comes from the local checks, not from a reply.
        Assert.Equal("手机号或密码输入错误，请重新输入", GameHost.DialogText());
        GameHost.Play("sure");
        Assert.Equal("", page.UserNameText.text);
        Assert.Equal("", page.PasswordText.text);
        // A condition that is never met runs the whole second, to show that the page does not move
        // on.
        RunUntil(() => false, 1);
        Assert.Equal("AccountPhoneLoginPage", TopPage);
    }

    // job 6: the three answers of check/resetPWD
    [Theory]
    [InlineData("13800138000", false, "已发送密码至手机")]
    [InlineData("13900139000", false, "手机号不存在，重新输入")]
    [InlineData("13800138000", true, "信息发送失败，请重试")]
    public void ForgotPasswordShowsTheServersAnswer(string phone, bool smsDown, string dialog)
    {
        PhoneUser("13800138000", "secret1");
        Server.SmsDown = smsDown;
        OpenPhoneLogin();
        GameHost.Play("type UserNameText " + phone);
        GameHost.Play("OnForgetClicked");
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 1));
        Assert.Equal(dialog, GameHost.DialogText());
    }

    AccountRegisterController OpenRegister()
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        GameHost.Play("OnPhoneAccountClicked");
        GameHost.Play("OnRegisterClicked");
        Host.Frame(0.05f);
        return Top<AccountRegisterController>();
    }

    // job 7, typed and tapped: a bad number is refused; the code is sent with the countdown on the button (a second tap
    // does nothing); the commit button waits for six digits; a wrong then the right code
    [Fact]
    public void RegistrationSendsTheCodeAndChecksIt()
    {
        AccountRegisterController page = OpenRegister();
        GameHost.Play("type PhoneNumberInput 1380013800");
        GameHost.Play("tap CheckCodeBtn");
        Assert.Equal("手机号输入错误，请重新输入", GameHost.DialogText());
        GameHost.Play("sure");
        Assert.Equal("", page.PhoneNumberInput.text);

        GameHost.Play("type PhoneNumberInput 13800138000 ");   // the trailing space is trimmed
        Assert.Equal("13800138000", page.PhoneNumberInput.text);
        GameHost.Play("tap CheckCodeBtn");
        // The countdown reads 58 about two seconds after the first tap, and the second tap during
        // it changes nothing.
        RunUntil(() => false, 2);
        GameHost.Play("tap CheckCodeBtn");
        Host.Frame(0.05f);
        Assert.False(page.CheckCodeBtn.enabled);
        Assert.Equal("58", page.CheckCodeTimerSeconds.text);
        Assert.True(Server.State.SmsCodes.ContainsKey("13800138000"));

        GameHost.Play("type CheckCodeInput 00000");
        GameHost.Play("tap CommitCodeBtn");
        // With five digits the commit control is not open, so playing its handler throws.
        Assert.Throws<System.InvalidOperationException>(() => GameHost.Play("OnLoginClicked"));
        GameHost.Play("type CheckCodeInput 000000");
        GameHost.Play("tap CommitCodeBtn");
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 1));
        Assert.Equal("验证码输入错误\n请重新输入", GameHost.DialogText());
        GameHost.Play("sure");
        // After the wrong code, the commit button stays off until six digits are typed again.
        Assert.False(page.CommitCodeBtn.interactable);
        GameHost.Play("type CheckCodeInput " + Server.State.SmsCodes["13800138000"]);
        GameHost.Play("tap CommitCodeBtn");
        Assert.True(RunUntil(() => TopPage == "PhoneRegisterConfirmPage", 1));
    }

    // the SMS step done for this number: the password step's page
    AccountRegisterConfirmController PassSmsStep(string phone)
    {
        GameHost.Play("OnPhoneNumberEnd " + phone);
        GameHost.Play("OnCheckCodeClicked");
        Host.Frame(0.05f);
        GameHost.Play("type CheckCodeInput " + Server.State.SmsCodes[phone]);
        GameHost.Play("OnLoginClicked");
        Assert.True(RunUntil(() => TopPage == "PhoneRegisterConfirmPage", 1));
        Host.Frame(0.05f);
        return Top<AccountRegisterConfirmController>();
    }

    // job 8: short or unequal passwords are refused; a new phone registers and opens the first profile
    [Fact]
    public void RegistrationRegistersANewPhone()
    {
        OpenRegister();
        GameHost.Play("OnCheckCodeClicked");   // no number: the dialog is made on the SMS step's page
        GameHost.Play("sure");
        AccountRegisterConfirmController page = PassSmsStep("13800138000");
        Assert.Equal("13800138000", page.PhoneNumberInput.text);
        GameHost.Play("PasswordInputEnd secret1");
        GameHost.Play("PasswordConfirmInputEnd secret1");
        page.PasswordInput.text = "12345";
        GameHost.Play("PasswordInputEnd 12345");   // refused: the earlier password is not kept
        Assert.Equal("密码至少需要6位", GameHost.DialogText());
        GameHost.Play("back");   // the back key answers the dialog of this page
        Host.Frame(0.05f);
        Assert.Null(GameHost.DialogText());
        Assert.Equal("", page.PasswordInput.text);
        Assert.Equal("PhoneRegisterConfirmPage", TopPage);
        GameHost.Play("OnLoginClicked");
        Assert.Equal("密码至少需要6位", GameHost.DialogText());
        GameHost.Play("sure");
        GameHost.Play("PasswordInputEnd secret1");
        // A confirmation that is too short gets the same message as a short password, before
        // equality is checked.
        GameHost.Play("PasswordConfirmInputEnd 12345");
        GameHost.Play("sure");
        GameHost.Play("OnLoginClicked");
        Assert.Equal("密码至少需要6位", GameHost.DialogText());
        GameHost.Play("sure");
        GameHost.Play("PasswordConfirmInputEnd secret2");
        GameHost.Play("OnLoginClicked");
        Assert.Equal("两次密码输入不一致,请重新输入", GameHost.DialogText());
        GameHost.Play("sure");

        GameHost.Play("PasswordConfirmInputEnd secret1");
        GameHost.Play("OnLoginClicked");
        // The contacts question comes between the registration reply and the first-profile page.
        Assert.True(RunUntil(() => GameHost.DialogText() == "是否允许么么答2获取通讯录信息", 1));
        GameHost.Play("sure");
        Assert.True(RunUntil(() => TopPage == "AccountInfoInitPage", 1));
        Player me = Server.State.Find(LightDataRefrence.GetUserId());
        Assert.Equal("13800138000", me.Phone);
        Assert.Equal("secret1", me.Password);
        Assert.Equal(3, LightDataRefrence.GetLoginType());
        Assert.True(RunUntil(() => me.AddressBook.Count == 2, 1));   // the contacts uploaded for the new user
    }

    // job 8: a phone that is registered already
    [Fact]
    public void RegistrationRefusesATakenPhone()
    {
        PhoneUser("13800138000", "secret1");
        OpenRegister();
        PassSmsStep("13800138000");
        GameHost.Play("PasswordInputEnd secret2");
        GameHost.Play("PasswordConfirmInputEnd secret2");
        GameHost.Play("OnLoginClicked");
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 1));
        Assert.Equal("手机号已经注册，请重新选择", GameHost.DialogText());
    }

    // the requests (method, address, body) that play sends, to an API host of its own that answers errorCode 1
    List<string[]> Requests(System.Action play)
    {
        List<string[]> seen = new List<string[]>();
        // Port 0 makes the system pick a free port. It is released so that HttpListener can take
        // it.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        HttpListener host = new HttpListener();
        host.Prefixes.Add(url);
        host.Start();
        // The background thread does not keep the test process alive. host.Close makes GetContext
        // throw, and the catch ends the loop.
        new System.Threading.Thread(() => {
            try
            {
                while (true)
                {
                    HttpListenerContext ctx = host.GetContext();
                    string body = WebUtility.UrlDecode(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    lock (seen) seen.Add(new[] { ctx.Request.HttpMethod, WebUtility.UrlDecode(ctx.Request.RawUrl), body });
                    // Every request gets errorCode 1, whatever it asked.
                    byte[] reply = Encoding.UTF8.GetBytes("{\"errorCode\":1,\"errorMsg\":\"\"}");
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                }
            }
            catch (System.Exception) { }
        }) { IsBackground = true }.Start();
        System.Environment.SetEnvironmentVariable("MEMEDA_API_HOST", url);
        play();
        // Waits for the first request. The caller's Single then demands that exactly one was sent.
        RunUntil(() => { lock (seen) return seen.Count > 0; }, 2);
        System.Environment.SetEnvironmentVariable("MEMEDA_API_HOST", Server.BaseUrl);
        host.Close();
        return seen;
    }

    // jobs 5 and 8: the phone login and the registration send the password in the request's body, not in its address
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ThePasswordGoesInTheRequestsBodyNotItsAddress(bool register)
    {
        if (register)
        {
            OpenRegister();
            PassSmsStep("13800138000");
            GameHost.Play("PasswordInputEnd secret1");
            GameHost.Play("PasswordConfirmInputEnd secret1");
        }
        else
        {
            OpenPhoneLogin();
            GameHost.Play("OnUserNameEnd 13800138000");
            GameHost.Play("OnPasswordEnd secret1");
        }
        string[] sent = Requests(() => GameHost.Play("OnLoginClicked")).Single();
        Assert.Equal("POST", sent[0]);
        // The address is compared decoded, so a URL-encoded password in it would still be found.
        Assert.DoesNotContain("secret1", sent[1]);
        Assert.Contains("\"password\":\"secret1\"", sent[2]);
    }

    // job 9: the checks in the code's order, the head picture picked and uploaded, a sensitive name refused, then saved
    [Fact]
    public void FirstProfileIsCheckedAndSaved()
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        GameHost.Play("OnGuestLoginSure");
        Assert.True(RunUntil(() => TopPage == "AccountInfoInitPage", 5));
        Host.Frame(0.05f);
        AccountInfoInitController page = Top<AccountInfoInitController>();
        // The first-profile checks run in this order: head picture, name length, province, gender.
        // Only then does the save request check the name.
        GameHost.Play("onEditFinish");
        Assert.Equal("请上传您的头像", GameHost.DialogText());
        GameHost.Play("sure");
        GameHost.Play("ChooseHeadImage");
        Assert.True(page.choosePhotoPanel.activeSelf);
        GameHost.Play("ChoosePictureFromAlbum");
        int pictures = Server.State.Pictures.Count;
        Assert.True(RunUntil(() => Server.State.Pictures.Count > pictures, 2));
        Host.Frame(0.05f);

        GameHost.Play("onEditFinish");
        Assert.Equal("用户名要求为1~16个字符，请重新输入", GameHost.DialogText());
        GameHost.Play("sure");
        // Nine characters are refused under the 1 to 16 rule, so these characters count for more
        // than one each.
        GameHost.Play("NameEditEnd 一二三四五六七八九");
        Assert.Equal("用户名要求为1~16个字符，请重新输入", GameHost.DialogText());
        GameHost.Play("sure");
        // This name passes every local check. Only the save request refuses it.
        GameHost.Play("NameEditEnd 傻逼");
        GameHost.Play("onEditFinish");
        Assert.Equal("请选择您的省份", GameHost.DialogText());
        GameHost.Play("sure");
        // Only the part before "|" is kept as the region.
        GameHost.Play("setPlayerProvince 广东省|粤");
        GameHost.Play("onEditFinish");
        Assert.Equal("请选择您的性别", GameHost.DialogText());
        GameHost.Play("sure");
        // Women set to True is saved as gender 0.
        GameHost.Play("setPlayerWomen True");
        GameHost.Play("onEditFinish");
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 1));
        Assert.Equal("请勿输入敏感词汇", GameHost.DialogText());
        GameHost.Play("sure");

        GameHost.Play("NameEditEnd 小明");
        GameHost.Play("onEditFinish");
        Assert.True(RunUntil(() => TopPage == "GameMainPage", 2));
        Player me = Server.State.Find(LightDataRefrence.GetUserId());
        Assert.Equal("小明", me.Name);
        Assert.Equal(0, me.Gender);
        Assert.Equal("广东省", me.Region);
        // The uploaded picture's index is the count taken before the upload.
        Assert.Equal(Server.State.PictureUrl(pictures), me.HeadUrl);
        Assert.True(me.ProfileDone);
    }

    // a phone user whose saved login brings the game to the home page, with the stamina timer running
    Player AtHome()
    {
        Player me = PhoneUser("13800138000", "secret1");
        // A stamina of 3 keeps the stamina timer running on the home page.
        me.Physical = 3;
        LightDataRefrence.SaveLoginType(3);
        LightDataRefrence.SavePhoneNumber("13800138000");
        LightDataRefrence.SavePassword("secret1");
        Restart();
        Assert.True(RunUntil(() => TopPage == "GameMainPage" && Variables.UserInfo.userId == me.Id, 5));
        RunUntil(() => false, 1);
        // EndTime is cleared after the login, so a nonzero value afterwards proves the logout
        // reported the timer's rest.
        me.EndTime = 0;
        return me;
    }

    // job 10 (and issue 6): a reply with errorCode -9 goes to the exit panel, not to the caller; accepting it logs out
    // (the stamina timer stopped, its rest reported with user/outgame)
    [Fact]
    public void AReplyWithMinus9LogsOut()
    {
        Player me = AtHome();
        // A new session for the same user makes the game's session stale, so its next request is
        // answered -9.
        Server.State.NewSession(me);   // logged in elsewhere
        GameHost.Play("OnStartPkClicked");
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 1));
        Assert.Equal("您的账号已经在别处登陆，为确保安全，请您及时修改密码", GameHost.DialogText());
        // The page stays until the dialog is accepted.
        Assert.Equal("GameMainPage", TopPage);
        GameHost.Play("sure");
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 1));
        Assert.False(LightDataRefrence.GetLoginStatus());
        Assert.NotEqual(0, me.EndTime);
    }

    // job 10: the heartbeat started from the home page finds the login elsewhere
    [Fact]
    public void TheHeartbeatFindsALoginElsewhere()
    {
        Player me = AtHome();
        // Five quiet seconds show that the heartbeat finds nothing while the session stands.
        RunUntil(() => false, 5);
        Assert.Null(GameHost.DialogText());
        Server.State.NewSession(me);
        // The wait of up to six seconds lets a heartbeat run after the session changed.
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 6));
        Assert.Equal("该账户在其他地点登录，请重新登录", GameHost.DialogText());
        GameHost.Play("sure");
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 1));
        Assert.False(LightDataRefrence.GetLoginStatus());
        Assert.NotEqual(0, me.EndTime);
    }

    // issue 6: no network: the request answers -999 to its caller, the guest login fails
    [Fact]
    public void WithoutNetworkTheGuestLoginFails()
    {
        AndroidDevice.NetworkAvailable = false;
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        GameHost.Play("OnGuestLoginSure");
        RunUntil(() => false, 1);
        // The failed login shows one toast and moves to no page.
        Assert.Equal(new[] { "登录失败" }, AndroidDevice.Toasts);
        Assert.Equal("AccountLoginPage", TopPage);
        Assert.False(LightDataRefrence.GetLoginStatus());
    }

    // a dialog's button whose action shows the next dialog (a question, then a notice): the notice stays, with its button
    [Fact]
    public void ADialogsActionShowsTheNextDialog()
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        BaseLevelBehaviour page = GameHost.Top().BaseBehaviour;
        bool noticed = false;
        // The second dialog is shown from inside the first one's positive action. Closing the
        // first must not take the second down with it.
        Dialog.Create(page).setDialogActionType(true).SetContent("是否继续？").SetPositiveAction(() =>
            Dialog.Create(page).SetContent("已完成").SetPositiveAction(() => noticed = true).Show()).Show();
        GameHost.Play("sure");
        Assert.Equal("已完成", GameHost.DialogText());
        GameHost.Play("sure");
        Assert.True(noticed);
        Assert.Null(GameHost.DialogText());
    }
}
