/*
 * Sends HTTP GET and POST requests through Unity's WWW as coroutines and hands each result to a
 * JSON or a string callback. The public Get overloads pick a host and pass into one private Get,
 * which checks connectivity, builds an escaped query string, waits on the request and then
 * inspects the reply. On failure, JSON callers get a JsonData with errorCode -999 and an errorMsg,
 * string callers get an empty string, and a network notice is shown. A GET reply whose errorCode
 * is -9 goes to setAccountExitPanel instead of the caller, except on one excluded path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

public class HttpManager
{
    /// <summary>
    /// The environment variable MEMEDA_API_HOST overrides the built-in base URL. Paths are appended
    /// directly, so the host must end with '/'.
    /// </summary>
    internal static string WLAN_HOST { get { return Environment.GetEnvironmentVariable("MEMEDA_API_HOST") ?? "http://api.example/"; } }

    private static string HOST = "http://" + PublicDataType.TestIpAddress + ":" + PublicDataType.TestIpPort + "/";
    /// <summary>
    /// Uses the same override variable as WLAN_HOST. The fallback is built from PublicDataType's
    /// test address and port each time the property is read.
    /// </summary>
    internal static string QA_HOST { get { return Environment.GetEnvironmentVariable("MEMEDA_API_HOST") ?? "http://" + PublicDataType.TestIpAddress + ":" + PublicDataType.TestIpPort + "/"; } }
    public static IEnumerator Get(string path, Dictionary<string, string> requestParams, OnReceiveJson response)
    {
        // Debug mode sends requests to QA_HOST and otherwise to WLAN_HOST. POST chooses its host
        // the same way.
        string host = PublicDataType.isDebugMode ? QA_HOST : WLAN_HOST;
        return Get(host, path, requestParams, null, response);
    }

    public static IEnumerator Get(string host, string path, Dictionary<string, string> requestparam, OnReceiveJson response)
    {
        return Get(host, path, requestparam, null, response);
    }

    /// <summary>
    /// String-callback overloads fill the string slot and pass null for the JSON one, so only one
    /// callback is ever set.
    /// </summary>
    public static IEnumerator Get(string path, Dictionary<string, string> requestParams, OnReceiveString response)
    {
        string host = PublicDataType.isDebugMode ? QA_HOST : WLAN_HOST;
        return Get(host, path, requestParams, response, null);
    }

    public static IEnumerator Get(string host, string path, Dictionary<string, string> requestParams, OnReceiveString response)
    {
        return Get(host, path, requestParams, response, null);
    }

    /**
     *   访问网络有网络检查 
     * */
    private static IEnumerator Get(string host, string path, Dictionary<string, string> requestParams, OnReceiveString stringResponse, OnReceiveJson jsonResponse)
    {
        // When offline, no request is made. The JSON callback takes precedence over the string
        // callback, and the notice is shown either way.
        if (!DeviceUtils.IsNetworkAvailable())
        {
            if (jsonResponse != null)
            {
                JsonData errorData = new JsonData();
                errorData["errorCode"] = -999;
                errorData["errorMsg"] = "网络连接异常，请检查网络设置";
                jsonResponse(errorData);
            }
            else if (stringResponse != null)
            {
                stringResponse(string.Empty);
            }
            NetWorkAttention.Create().Show();
        }
        else
        {

            string fullRequestUrl = host + path;
            string param = string.Empty;

            // A null or empty dictionary leaves the URL without a '?'.
            if (requestParams != null && requestParams.Count > 0)
            {
                string pathParam = string.Empty;

                foreach (var arg in requestParams)
                {
                    // This unescaped text is used only by the debug log below.
                    param = param + arg.Key + "=" + arg.Value;

                    // Each escaped pair ends with '&'. For example, {id:"7", page:"2"} gives
                    // "id=7&page=2&", and the Substring below trims it to "id=7&page=2".
                    pathParam += string.Format("{0}={1}&", WWW.EscapeURL(arg.Key), WWW.EscapeURL(arg.Value));
                }

                pathParam = pathParam.Substring(0, pathParam.Length - 1);
                fullRequestUrl = fullRequestUrl + "?" + pathParam;
            }

            WWW requestLink = new WWW(fullRequestUrl);
            if (PublicDataType.isDebugLog)
            {
                Debug.Log("fullRequestUrl: " + host + path + "?" + param);
            }

            // Suspends the coroutine until the request finishes, so error and text are read only
            // after completion.
            yield return requestLink;


            // A transport error gets the same treatment as being offline.
            if (!string.IsNullOrEmpty(requestLink.error))
            {
                Debug.LogError("network get error: " + requestLink.error);
                if (jsonResponse != null)
                {
                    JsonData errorData = new JsonData();
                    errorData["errorCode"] = -999;
                    errorData["errorMsg"] = "网络连接异常，请检查网络设置";
                    jsonResponse(errorData);
                }
                else if (stringResponse != null)
                {
                    stringResponse(string.Empty);
                }
                NetWorkAttention.Create().Show();
            }
            else
            {
                string responseText = requestLink.text;

                if (jsonResponse != null)
                {
                    JsonData jsonData = JsonMapper.ToObject(responseText);
                    if (PublicDataType.isDebugLog)
                    {
                        Debug.Log("response Data:" + responseText);
                    }

                    // errorCode is parsed from its string form. A value of 0 reaches the callback.
                    // A value of -9 does not, unless the path is the excluded reduceGold path, in
                    // which case it is passed through.
                    if (jsonData.Keys.Contains("errorCode") && jsonData["errorCode"] != null)
                    {
                        int errorCode = int.Parse(jsonData["errorCode"].ToString());


                        if (errorCode == -9 && path!= "memeda2-api/ladder/reduceGold")
                        {
                            // If no controller instance exists, a -9 reply is dropped and no
                            // callback runs.
                            if (MemedaContainerController.mAppMonoBehaviour != null)
                            {
                                MemedaContainerController.mAppMonoBehaviour.setAccountExitPanel();
                            }
                        }
                        else
                        {
                            jsonResponse(jsonData);
                        }
                    }
                    else
                    {
                        jsonResponse(jsonData);
                    }

                }
                else if (stringResponse != null)
                {
                    if (PublicDataType.isDebugLog)
                    {
                        Debug.Log("response Data:" + requestLink.text);
                    }

                    // The body is parsed as JSON only to check errorCode; the caller still
                    // receives the raw text.
                    JsonData jsonData = JsonMapper.ToObject(responseText);
                    // Here the path exclusion sits in the outer condition, so for that path
                    // errorCode is never parsed. The result matches the JSON branch.
                    if (jsonData.Keys.Contains("errorCode") && jsonData["errorCode"] != null && path!= "memeda2-api/ladder/reduceGold")
                    {
                        int errorCode = int.Parse(jsonData["errorCode"].ToString());
                        if (errorCode == -9)
                        {
                            if (MemedaContainerController.mAppMonoBehaviour != null)
                            {
                                MemedaContainerController.mAppMonoBehaviour.setAccountExitPanel();
                            }
                        }
                        else
                        {
                            stringResponse(responseText);
                        }
                    }
                    else
                    {
                        stringResponse(responseText);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike Get, POST has no connectivity check and no -9 handling, and it logs whether or not
    /// isDebugLog is set. Each dictionary entry becomes one form field.
    /// </summary>
    public static IEnumerator POST(string path, Dictionary<string, string> post, OnReceiveJson response)
    {
        Debug.Log("start post request!");
        WWWForm form = new WWWForm();
        foreach (var post_arg in post)
        {
            form.AddField(post_arg.Key, post_arg.Value);
        }
        string postHost = PublicDataType.isDebugMode ? QA_HOST : WLAN_HOST;
        string url = postHost + path;

        WWW requestLink = new WWW(url, form);

        Debug.Log("post url: " + url);

        yield return requestLink;

        if (requestLink.error != null)
        {
            Debug.Log("network post error: " + requestLink.error);

            // The error object has the same shape as in Get, so callers can handle both paths
            // alike.
            JsonData errorData = new JsonData();
            errorData["errorCode"] = -999;
            errorData["errorMsg"] = "网络连接异常，请检查网络设置";

            response(errorData);
        }
        else
        {
            Debug.Log("post response Data:" + requestLink.text);

            // A successful body is parsed and passed on without looking at errorCode.
            JsonData jsonData = JsonMapper.ToObject(requestLink.text);

            response(jsonData);
        }

    }
}
