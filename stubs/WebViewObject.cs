// Stands in for unity-webview's WebViewObject, written from the game's caller (GameCampaionDetailController):
// a component that keeps the page's URL, margins, visibility, the Init callback and the scripts evaluated.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public Action<string> Callback { get; private set; }
    public string Url { get; private set; }
    public int[] Margins { get; private set; }
    public bool Visible { get; private set; }
    public readonly List<string> Scripts = new List<string>();

    public void Init(Action<string> cb) { Callback = cb; }

    public void LoadURL(string url)
    {
        Url = url;
        Debug.Log("[WebView] " + url);
    }

    public void EvaluateJS(string js) { Scripts.Add(js); }

    public void SetMargins(int left, int top, int right, int bottom) { Margins = new[] { left, top, right, bottom }; }

    public void SetVisibility(bool v) { Visible = v; }
}
