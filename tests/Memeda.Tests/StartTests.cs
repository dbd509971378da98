using Xunit;

// job 1: the start, from the root canvas's MemedaContainerController through the welcome page;
// job 10: the forced logout forgets the saved login
public class StartTests : GameFixture
{
    [Fact]
    public void WithNothingSavedTheWelcomePageGoesToTheLoginPage()
    {
        Assert.True(RunUntil(() => TopPage != null, 1));
        Assert.Equal("WelcomeFlashPage", TopPage);
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
    }

    [Fact]
    public void ASavedGuestLoginGoesToTheHomePageAtEachStartUntilTheForcedLogOut()
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        GameHost.Play("OnGuestLoginSure");
        Assert.True(RunUntil(() => TopPage == "AccountInfoInitPage", 5));
        Server.State.Find(LightDataRefrence.GetUserId()).ProfileDone = true;

        Restart();
        Assert.True(RunUntil(() => TopPage == "GameMainPage", 5));
        Assert.True(RunUntil(() => Variables.UserInfo.userId == LightDataRefrence.GetUserId(), 5));

        MemedaContainerController.mAppMonoBehaviour.setAccountExitPanel();
        Assert.Equal("您的账号已经在别处登陆，为确保安全，请您及时修改密码", GameHost.DialogText());
        GameHost.Play("sure");
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 1));
        Restart();
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
    }
}
