// Stands in for the ShareSDK Unity plugin (cn.sharesdk.unity3d), a sign-in and sharing service, written from
// the game's callers: the ShareSDK component and its static calls, PlatformType, ResponseState, ShareType,
// MenuArrowDirection and the result delegates. Every platform counts as authorised; each call answers at the
// next frame with success, and sign-in gives the device stand-in's test user (AndroidDevice.TestUid/TestToken).
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { Fentevan, SinaWeibo, WechatMoments, WeChat, QQ, QZone, Mondial }

    public enum ResponseState { Success, Fail, Cancel }

    public enum ShareType { WebPage }

    public enum MenuArrowDirection { Any }

    public delegate void AuthResultEvent(ResponseState state, PlatformType type, Hashtable error);

    public delegate void GetUserInfoResultEvent(ResponseState state, PlatformType type, Hashtable user, Hashtable error);

    public delegate void GetCredentialResultEvent(ResponseState state, PlatformType type, Hashtable credential, Hashtable error);

    public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

    public class ShareSDK : MonoBehaviour
    {
        public static void setCallbackObjectName(string objectName) { }

        public static bool hasAuthorized(PlatformType type) { return true; }

        public static void authorize(PlatformType type, AuthResultEvent resultHandler)
        {
            Engine.Queue(() => resultHandler(ResponseState.Success, type, new Hashtable()));
        }

        // the test user, under the keys the callers read for each platform
        public static void getUserInfo(PlatformType type, GetUserInfoResultEvent resultHandler)
        {
            Hashtable avatar = new Hashtable();
            avatar["size"] = "TINY";
            avatar["url"] = "";
            Hashtable user = new Hashtable();
            user["id"] = AndroidDevice.TestUid;
            user["idstr"] = AndroidDevice.TestUid;
            user["name"] = "测试用户";
            user["avatar"] = new ArrayList { avatar };
            user["profile_image_url"] = "";
            Engine.Queue(() => resultHandler(ResponseState.Success, type, user, new Hashtable()));
        }

        public static void getCredential(PlatformType type, GetCredentialResultEvent resultHandler)
        {
            Hashtable credential = new Hashtable();
            credential["uid"] = AndroidDevice.TestUid;
            credential["token"] = AndroidDevice.TestToken;
            credential["expired"] = 0;
            Engine.Queue(() => resultHandler(ResponseState.Success, type, credential, new Hashtable()));
        }

        public static void shareContent(PlatformType type, Hashtable content, ShareResultEvent resultHandler)
        {
            Debug.Log("[ShareSDK] share to " + type + ": " + content["content"]);
            Engine.Queue(() => resultHandler(ResponseState.Success, type, new Hashtable(), new Hashtable(), true));
        }

        // the player picks the first platform of the menu
        public static void showShareMenu(PlatformType[] types, Hashtable content, int x, int y, MenuArrowDirection direction, ShareResultEvent resultHandler)
        {
            shareContent(types[0], content, resultHandler);
        }
    }
}
