/*
 * Describes a page to open. The caller sets the prefab name, LevelManager fills in the page's
 * behaviour and transform once loaded, and an optional key/value bag passes arguments to the new
 * page.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 不可以多次加载一个界面 如果打开相同的界面和会关闭当前界面网上添加一个相同的界面
/// 有新的需求时给参数量很大的界面留一个传参的接口
/// </summary>
public class LevelIntent
{
    public string NewPageName { get; set; }

    public RectTransform CurrentPageTransform = null;

    public BaseLevelBehaviour BaseBehaviour { get; set; }

    private Dictionary<object, object> PageParams = null;

    #region about Params
    public void AddParams(object key, object value)
    {
        if (null == PageParams)
        {
            PageParams = new Dictionary<object, object>();
        }
        // Dictionary.Add throws on a duplicate or null key, so each key can be added only once per
        // intent.
        PageParams.Add(key, value);
    }

    public object GetParams(object key, object defaultValue)
    {
        object value;
        if (null == PageParams || !PageParams.TryGetValue(key, out value))
        {
            value = defaultValue;
        }
        return value;
    }

    public object GetParams(object key)
    {
        return GetParams(key, null);
    }

    /// <summary>
    /// Unlike the non-generic overload, a stored null here also falls back to defaultValue. The
    /// cast is an exact unbox: a stored int read with GetParams&lt;long&gt; throws
    /// InvalidCastException, and a null result read as a value type throws NullReferenceException.
    /// </summary>
    public T GetParams<T>(object key, object defaultValue)
    {
        object v = null;
        if (null != PageParams)
        {
            PageParams.TryGetValue(key, out v);
        }
        if (null == v)
        {
            v = defaultValue;
        }
        return (T)v;
    }
    #endregion
}
