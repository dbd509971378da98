/// <summary>
/// 请求中的user_type。手机账号为3，它的token（通讯录）是JSON文本，按JSON发送
/// </summary>
public enum UserType
{
    /// <summary>
    /// The number is sent as is in requests, so it must stay 3.
    /// </summary>
    PHONE_ACCOUNT = 3
}
