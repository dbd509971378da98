/// <summary>
/// 保存的登录方式：0 游客，1 Fentevan，2 微博，3 手机
/// </summary>
public class CommonType
{
    public const int DEVICE_ID = 0;
    public const int QQ_ACCOUNT = 1;
    public const int WECHAT_ACCOUNT = 2;
    public const int PHONE_ACCOUNT = 3;
}
