/// <summary>
/// 界面之间共享的状态
/// </summary>
public class GlobalMessageBridge
{
    //当前打开的弹框，-1 没有弹框（返回键先关闭弹框）
    public static int dialogStatus = -1;

    //是否在答题中
    public static bool isInQuiz = false;

    //主页已开始处理消息
    public static bool isStartToHandle = false;
}
