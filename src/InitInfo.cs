/// <summary>
/// user/getuser 的返回
/// </summary>
public class InitInfo
{
    /// <summary>
    /// Holds the user object of the user/getuser reply; no other part of that reply is kept here.
    /// </summary>
    public UserBean user;
}
