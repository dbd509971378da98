/*
 * Declares callback signatures for ShareSDK account authorisation and share results, for string or
 * parsed JSON responses, and for logout.
 */
using cn.sharesdk.unity3d;
using System.Net.Sockets;
using LitJson;
using System.Collections;

public delegate void AccountAuthHander (ResponseState state, PlatformType type, Hashtable error);

public delegate void OnReceiveString (string result);

public delegate void OnReceiveJson (JsonData result);

public delegate void OnShareResultHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, System.Collections.Hashtable shareInfo, System.Collections.Hashtable error, bool end);

//Logout
public delegate void OnLogOut();
