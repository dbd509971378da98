/*
 * Singleton that keeps the open pages as a stack of LevelIntent records under one container
 * transform. Opening a page loads its prefab, stretches it into the container, hides the current
 * top page and pushes the new intent. The two replace variants also pop and destroy the old top,
 * and ClosePage pops the top page and re-shows the one beneath. A separate single-slot result lets
 * a closing page hand data back, and init must run first because it creates the stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManager
{
    private static LevelManager Manager = null;

    /// <summary>
    /// Holds LevelIntent objects; only the top one is active, and every page beneath it was hidden
    /// when it was covered.
    /// </summary>
    private Stack LeveStack;

    //关卡他在的容器
    private Transform ContainerTransform;

    /// <summary>
    /// One shared slot for all pages, not one per page.
    /// </summary>
    private LevelIntent ReturnIntent;

    private LevelManager()
    { }

    public static LevelManager GetInstance()
    {
        if (null == Manager)
        {
            Manager = new LevelManager();
        }

        return Manager;
    }

    /// <summary>
    /// 关卡使用的通用容器
    /// </summary>
    /// <param name="transform"></param>
    public void init(Transform transform)
    {
        // Only the first container is kept; later calls leave both the container and the stack
        // untouched.
        if (null != ContainerTransform)
        {
            return;
        }
        this.ContainerTransform = transform;
        this.LeveStack = new Stack();
    }

    /// <summary>
    /// 根绝名称查找 加载显示对应界面
    /// </summary>
    /// <param name="intent"></param>
    public void StartNewPage(LevelIntent intent)
    {
        GameObject pageObject = AssetsManager.LoadPagePrefab(intent.NewPageName);
        intent.BaseBehaviour = pageObject.GetComponent<BaseLevelBehaviour>();
        RectTransform childTransform = pageObject.GetComponent<RectTransform>();
        intent.CurrentPageTransform = childTransform;
        SetPagePosition(childTransform);

        // Only the previous top needs hiding, because pages further down were hidden when they
        // were covered.
        if (this.LeveStack.Count > 0)
        {
            LevelIntent preIntent = (LevelIntent)this.LeveStack.Peek();
            preIntent.CurrentPageTransform.gameObject.SetActive(false);
        }

        this.LeveStack.Push(intent);
    }

    /// <summary>
    /// 开启一个新的页面并关闭自身
    /// </summary>
    /// <param name="intent"></param>
    public void StartAndSelfFinish(LevelIntent intent)
    {
        GameObject pageObject = AssetsManager.LoadPagePrefab(intent.NewPageName);
        intent.BaseBehaviour = pageObject.GetComponent<BaseLevelBehaviour>();
        RectTransform childTransform = pageObject.GetComponent<RectTransform>();
        intent.CurrentPageTransform = childTransform;
        SetPagePosition(childTransform);

        if (this.LeveStack.Count > 0)
        {
            LevelIntent preIntent = (LevelIntent)this.LeveStack.Peek();
            preIntent.CurrentPageTransform.gameObject.SetActive(false);
        }

        // Pops the page that was just hidden, so this expects at least one page already on the
        // stack; Stack.Pop throws InvalidOperationException when the stack is empty.
        LevelIntent PreIntent = (LevelIntent)this.LeveStack.Pop();
        Object.DestroyImmediate(PreIntent.BaseBehaviour.gameObject);
        this.LeveStack.Push(intent);
        // After a page is destroyed, unused assets are unloaded and a garbage collection is forced
        // so the destroyed page's resources can be released.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// 销毁自身并开启一个新的页面
    /// </summary>
    public void SelfFinishAndStart(LevelIntent intent)
    {
        // The old top is hidden and destroyed before the new prefab is loaded, the reverse of the
        // order in StartAndSelfFinish.
        if (this.LeveStack.Count > 0)
        {
            LevelIntent preIntent = (LevelIntent)this.LeveStack.Peek();
            preIntent.CurrentPageTransform.gameObject.SetActive(false);
        }

        LevelIntent PreIntent = (LevelIntent)this.LeveStack.Pop();
        Object.DestroyImmediate(PreIntent.BaseBehaviour.gameObject);

        GameObject pageObject = AssetsManager.LoadPagePrefab(intent.NewPageName);
        intent.BaseBehaviour = pageObject.GetComponent<BaseLevelBehaviour>();
        RectTransform childTransform = pageObject.GetComponent<RectTransform>();
        intent.CurrentPageTransform = childTransform;
        SetPagePosition(childTransform);

        this.LeveStack.Push(intent);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void SetResult(LevelIntent intent)
    {
        ReturnIntent = intent;
    }

    public LevelIntent GetResult()
    {
        return ReturnIntent;
    }


    /// <summary>
    ///  设置界面在容器中的位置
    /// </summary>
    /// <param name="childTransform"></param>
    private void SetPagePosition(RectTransform childTransform)
    {
        // SetParent keeps the world position, so local position and scale are reset afterwards.
        // Zero offsets make the rect equal its anchor area, which fills the container when the
        // anchors stretch.
        childTransform.SetParent(ContainerTransform);
        childTransform.transform.localPosition = new Vector3(0, 0, 0);
        childTransform.offsetMax = new Vector2(0, 0);
        childTransform.offsetMin = new Vector2(0, 0);
        childTransform.localScale = new Vector3(1, 1, 1);
    }

    public LevelIntent GetIntent()
    {
        // Returns null before init or when no page is open.
        if (null == LeveStack || !(LeveStack.Count > 0))
        {
            return null;
        }

        LevelIntent intent = LeveStack.Peek() as LevelIntent;

        return intent;
    }

    public void ClosePage(string objectName)
    {
        // With one page left nothing is removed, and a name that does not match the top page is
        // ignored, though the unload and collection still run. For example, with stack [Home,
        // Shop], ClosePage("Shop") destroys Shop and reactivates Home.
        if (this.LeveStack.Count > 1)
        {
            LevelIntent preIntent = (LevelIntent)this.LeveStack.Peek();

            if (preIntent.BaseBehaviour.gameObject.name == objectName)
            {
                preIntent = (LevelIntent)this.LeveStack.Pop();

                Object.DestroyImmediate(preIntent.BaseBehaviour.gameObject);

                preIntent = (LevelIntent)this.LeveStack.Peek();
                preIntent.CurrentPageTransform.gameObject.SetActive(true);
            }
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
