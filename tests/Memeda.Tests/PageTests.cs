using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Pages opened by name (LevelManager, BaseLevelBehaviour, AssetsManager.LoadPagePrefab), the Dialog,
// and the saved login (LightDataRefrence) that the start logs in again with until LogOut clears it.
public class PageTests
{
    static void RegisterPage(string name, Type controller)
    {
        Host.RegisterResource("Prefabs/Pages/" + name, Host.CreatePrefab(name, controller));
    }

    static string TopPage()
    {
        return LevelManager.GetInstance().GetIntent().NewPageName;
    }

    [Fact]
    public void PageOpensByNameIsReplacedAndClosesBackToThePrevious()
    {
        Host.Reset();
        foreach (string name in new[] { "GameMainPage", "RankMainPage", "FriendMainPage" })
            RegisterPage(name, typeof(BaseLevelBehaviour));
        GameObject canvas = new GameObject("Canvas");
        LevelManager manager = LevelManager.GetInstance();
        manager.init(canvas.transform);
        manager.StartNewPage(new LevelIntent { NewPageName = "GameMainPage" });
        BaseLevelBehaviour home = manager.GetIntent().BaseBehaviour;
        Host.Frame(0.1f);

        home.StartPage(new LevelIntent { NewPageName = "RankMainPage" });
        BaseLevelBehaviour rank = manager.GetIntent().BaseBehaviour;
        Assert.Same(canvas.transform, rank.transform.parent);
        Assert.False(home.gameObject.activeSelf);

        manager.StartAndSelfFinish(new LevelIntent { NewPageName = "FriendMainPage" });
        BaseLevelBehaviour friend = manager.GetIntent().BaseBehaviour;
        Assert.True(rank == null);
        Assert.Equal("FriendMainPage", TopPage());
        Host.Frame(0.1f);

        Host.PressKey(KeyCode.Escape);
        Host.Frame(0.1f);
        Assert.True(friend == null);
        Assert.True(home.gameObject.activeSelf);
        Assert.Equal("GameMainPage", TopPage());
    }

    // job 5: a phone number that is no mobile number shows the dialog; its button clears the fields
    [Fact]
    public void PhoneLoginWithABadNumberShowsTheDialogWhoseButtonClearsTheFields()
    {
        Host.Reset();
        RegisterPage("AccountPhoneLoginPage", typeof(AccountPhoneLoginController));
        LevelManager.GetInstance().init(new GameObject("Canvas").transform);
        LevelManager.GetInstance().StartNewPage(new LevelIntent { NewPageName = "AccountPhoneLoginPage" });
        AccountPhoneLoginController page = (AccountPhoneLoginController)LevelManager.GetInstance().GetIntent().BaseBehaviour;
        Host.Frame(0.1f);

        page.UserNameText.text = "2380013800";
        page.OnUserNameEnd(page.UserNameText.text);
        page.OnPasswordEnd("secret1");
        page.OnLoginClicked();

        Transform dialog = page.transform.Find("Dialog(Clone)");
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal("手机号或密码输入错误，请重新输入", dialog.Find("DialogShowArea/DialogContent").GetComponent<Text>().text);
        dialog.Find("DialogShowArea/SureSingleBtn").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("", page.UserNameText.text);
        Assert.False(dialog.gameObject.activeSelf);
    }

    // jobs 1 and 10: the start logs in again with the saved login; the forced logout forgets it
    [Fact]
    public void SavedLoginLogsInAgainUntilLogOutClearsIt()
    {
        Host.Reset();
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        MemedaServer server = new MemedaServer(((IPEndPoint)free.LocalEndpoint).Port);
        free.Stop();
        server.Start();
        try
        {
            Environment.SetEnvironmentVariable("MEMEDA_API_HOST", server.BaseUrl);
            RegisterPage("WelcomeFlashPage", typeof(AccountWelcomeController));
            foreach (string name in new[] { "AccountLoginPage", "AccountInfoInitPage", "GameMainPage" })
                RegisterPage(name, typeof(BaseLevelBehaviour));
            LightDataRefrence.SaveLoginType(CommonType.DEVICE_ID);

            MemedaContainerController container = new GameObject("Canvas").AddComponent<MemedaContainerController>();
            for (int i = 0; i < 5; i++) Host.Frame(0.1f);
            Assert.Equal("AccountInfoInitPage", TopPage());

            container.setAccountExitPanel();
            container.transform.Find("Dialog(Clone)/DialogShowArea/SureSingleBtn").GetComponent<Button>().onClick.Invoke();
            for (int i = 0; i < 3; i++) Host.Frame(0.1f);
            Assert.Equal("AccountLoginPage", TopPage());

            LevelManager.GetInstance().StartNewPage(new LevelIntent { NewPageName = "WelcomeFlashPage" });
            for (int i = 0; i < 5; i++) Host.Frame(0.1f);
            Assert.Equal("AccountLoginPage", TopPage());
        }
        finally
        {
            server.Stop();
        }
    }
}
