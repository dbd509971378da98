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
}
