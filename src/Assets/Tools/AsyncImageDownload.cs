/*
 * Every public coroutine funnels into SetImage and differs only in the placeholder shown first,
 * whether the shared ImageCache is consulted, and what runs once loading ends. The cache is
 * static, keyed by the exact url string and kept for the whole run; every successful download is
 * stored in it, including those of the no-cache variant, and nothing here removes entries.
 * UpLoadImage posts a PNG as the multipart field file to the debug or live host and hands the
 * callback either the parsed reply or a locally built error.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// 异步下载网络图片显示到RawImage（用StartCoroutine启动），上传图片
/// </summary>
public class AsyncImageDownload
{
    //下载过的图片
    private static Dictionary<string, Texture2D> ImageCache = new Dictionary<string, Texture2D>();

    private const string DEFAULT_IMAGE = "default_IMG";

    private const string UPLOAD_PATH = "memeda2-api/upload/image";

    //先显示默认图片
    public static IEnumerator SetAsyncImageWithRawImage(string url, RawImage image)
    {
        return SetImage(url, image, AssetsManager.LoadTexture2D(DEFAULT_IMAGE), true, null);
    }

    //默认头像图标在图片下载成功后隐藏，失败时显示
    public static IEnumerator SetAsyncImageWithRawImage(string url, RawImage image, Image maskIcon)
    {
        // The mask shows when there was no texture to load, because the url was empty or the
        // download failed, and is hidden once it loaded.
        return SetImage(url, image, AssetsManager.LoadTexture2D(DEFAULT_IMAGE), true, loaded => maskIcon.gameObject.SetActive(!loaded));
    }

    //失败时保留原来的图片
    public static IEnumerator SetAsyncImageWithRawImage_NODefault(string url, RawImage image)
    {
        // Without a placeholder the texture already on the image stays until a new one arrives,
        // and stays as it is on failure.
        return SetImage(url, image, null, true, null);
    }

    public static IEnumerator SetAsyncImageWithRawImage_InUser(string url, RawImage image)
    {
        return SetAsyncImageWithRawImage(url, image);
    }

    //匹配界面对手的头像：下载后显示对手信息，停止等待动画
    public static IEnumerator SetAsyncImageWithRawImage_InUser(string url, RawImage image, MonoBehaviour page, GameObject infoPanel)
    {
        // The callback runs whether or not the download succeeded, so the info panel always
        // appears; page may be null, in which case no message is sent.
        return SetImage(url, image, AssetsManager.LoadTexture2D(DEFAULT_IMAGE), true, loaded => {
            infoPanel.SetActive(true);
            if (page != null)
            {
                page.SendMessage("setHeadAnimation");
            }
        });
    }

    public static IEnumerator SetAsyncImageWithPlaceHoldImage(string url, RawImage image, string placeHoldImage)
    {
        // The placeholder is looked up by bare name, so "icons/a.png" loads "a".
        return SetImage(url, image, AssetsManager.LoadTexture2D(Path.GetFileNameWithoutExtension(placeHoldImage)), true, null);
    }

    //每次都重新下载（活动图片会更新）
    public static IEnumerator SetAsyncImageWithoutLocalCache(string url, RawImage image)
    {
        // Always downloads, but the result still goes into the cache, where the cached variants
        // will later reuse it.
        return SetImage(url, image, AssetsManager.LoadTexture2D(DEFAULT_IMAGE), false, null);
    }

    //提前下载，之后显示时直接使用
    public static IEnumerator SetAsyncImageWithStr(string url)
    {
        // With no image, only the cache gets filled.
        return SetImage(url, null, null, true, null);
    }

    private static IEnumerator SetImage(string url, RawImage image, Texture2D defaultImage, bool useCache, System.Action<bool> done)
    {
        if (image != null && defaultImage != null)
        {
            image.texture = defaultImage;
        }
        Texture2D texture = null;
        // The cache is read only when useCache is set; a cache hit finishes without waiting a
        // frame, and a null or empty url skips loading so done gets false.
        if (!string.IsNullOrEmpty(url) && !(useCache && ImageCache.TryGetValue(url, out texture)))
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                texture = www.texture;
                // Replaces any earlier texture stored under the same url.
                ImageCache[url] = texture;
            }
        }
        if (texture != null && image != null)
        {
            image.texture = texture;
        }
        if (done != null)
        {
            done(texture != null);
        }
    }

    /// <summary>
    /// 上传图片，返回 errorCode、errorMsg、url.mainUrl
    /// </summary>
    public static IEnumerator UpLoadImage(string fileName, byte[] png, OnReceiveJson response)
    {
        WWWForm form = new WWWForm();
        form.AddBinaryData("file", png, fileName, "image/png");
        string host = PublicDataType.isDebugMode ? HttpManager.QA_HOST : HttpManager.WLAN_HOST;
        WWW requestLink = new WWW(host + UPLOAD_PATH, form);

        yield return requestLink;

        if (!string.IsNullOrEmpty(requestLink.error))
        {
            Debug.LogError("upload image error: " + requestLink.error);
            // A reply of the server's own shape, so callers read errorCode and errorMsg the same
            // way for network failures.
            JsonData errorData = new JsonData();
            errorData["errorCode"] = -999;
            errorData["errorMsg"] = "网络连接异常，请检查网络设置";
            response(errorData);
        }
        else
        {
            response(JsonMapper.ToObject(requestLink.text));
        }
    }
}
