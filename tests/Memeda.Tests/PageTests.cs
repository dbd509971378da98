using UnityEngine;
using Xunit;

// Pages opened by name (LevelManager, BaseLevelBehaviour, AssetsManager.LoadPagePrefab) and the Dialog.
public class PageTests : GameFixture
{
    [Fact]
    public void PageOpensOnTopAndTheBackKeyClosesItBackToThePrevious()
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        Assert.Null(GameObject.Find("WelcomeFlashPage(Clone)"));
        GameHost.Play("OnPhoneAccountClicked");
        BaseLevelBehaviour phone = GameHost.Top().BaseBehaviour;
        GameHost.Play("OnLoginClicked");
        BaseLevelBehaviour phoneLogin = GameHost.Top().BaseBehaviour;
        Assert.Same(GameObject.Find("Canvas").transform, phoneLogin.transform.parent);
        Assert.False(phone.gameObject.activeSelf);
        Host.Frame(0.05f);

        GameHost.Play("back");
        Host.Frame(0.05f);
        Assert.True(phoneLogin == null);
        Assert.True(phone.gameObject.activeSelf);
        Assert.Equal("AccountPhonePage", TopPage);
    }

    // job 5: a phone number that is no mobile number shows the dialog; its button clears the fields
    [Fact]
    public void PhoneLoginWithABadNumberShowsTheDialogWhoseButtonClearsTheFields()
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        GameHost.Play("OnPhoneAccountClicked");
        GameHost.Play("OnLoginClicked");
        AccountPhoneLoginController page = Top<AccountPhoneLoginController>();
        Host.Frame(0.05f);

        page.UserNameText.text = "2380013800";
        GameHost.Play("OnUserNameEnd 2380013800");
        GameHost.Play("OnPasswordEnd secret1");
        GameHost.Play("OnLoginClicked");
        Assert.Equal("手机号或密码输入错误，请重新输入", GameHost.DialogText());
        GameHost.Play("sure");
        Assert.Equal("", page.UserNameText.text);
        Assert.Null(GameHost.DialogText());
    }
}
