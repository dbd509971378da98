using UnityEngine;

/// <summary>
/// 从Resources加载界面、控件预制体和图片
/// </summary>
public class AssetsManager
{
    private const string PAGE_PATH = "Prefabs/Pages/";
    private const string CONTROL_PATH = "Prefabs/Controls/";
    private const string SPRITE_PATH = "Sprites/";
    private const string TEXTURE_PATH = "Textures/";

    /// <summary>
    /// 创建一个界面，由LevelManager放入容器
    /// </summary>
    public static GameObject LoadPagePrefab(string pageName)
    {
        // Paths are relative to a Resources folder. Resources.Load returns null for an unknown
        // name, and Instantiate then throws.
        return (GameObject)Object.Instantiate(Resources.Load(PAGE_PATH + pageName));
    }

    /// <summary>
    /// 创建一个控件（Dialog、ProgressBar等），由调用者放到界面上
    /// </summary>
    public static GameObject LoadControlPrefab(string controlName)
    {
        return (GameObject)Object.Instantiate(Resources.Load(CONTROL_PATH + controlName));
    }

    /// <summary>
    /// Sprite and texture loads return null for an unknown name instead of throwing.
    /// </summary>
    public static Sprite LoadSprite(string name)
    {
        return Resources.Load<Sprite>(SPRITE_PATH + name);
    }

    public static Texture2D LoadTexture2D(string name)
    {
        return Resources.Load<Texture2D>(TEXTURE_PATH + name);
    }
}
