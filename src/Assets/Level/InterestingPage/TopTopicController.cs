using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System;

public class TopTopicController : BaseLevelBehaviour
{

    public GameObject ItemPrefab;
    private ThemeSelectItemsAdapter Adapter;
    public ListView TopTopicListview;
    private long TopTopicId;
    private string TopTopicName;

    void Start()
    {
        base.Start();
        StartCoroutine(ServiceProvider.GetTopTopicList(onResponse));
        Adapter = new ThemeSelectItemsAdapter(this, ItemPrefab);
        Adapter.ItemClicked += itemClicked;
        TopTopicListview.setAdapter(Adapter);
    }

    private void OnEnable()
    {
        this.onEnable();

        if (mReturnIntent != null)
        {
            LevelIntent leveIntent = new LevelIntent();
            leveIntent.AddParams("top_topic_id", TopTopicId);
            leveIntent.AddParams("top_topic_name", TopTopicName);
            leveIntent.AddParams("second_topic_id", (long)mReturnIntent.GetParams("topic_id"));
            leveIntent.AddParams("second_topic_name", mReturnIntent.GetParams("topic_name") as string);
            SetResult(leveIntent);
            Finish();
        }
    }

    public void onResponse(JsonData jsonData)
    {
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        string errorMsg = jsonData["errorMsg"].ToString();

        if (errorCode == 0)
        {
            ArrayList topics = ParseItemDatas(jsonData["topics"]);
            if (topics != null)
            {
                Adapter.setData(topics);
            }
        }
    }

    private ArrayList ParseItemDatas(JsonData data)
    {
        if (data.Count <= 0)
        {
            return null;
        }
        ArrayList items = new ArrayList();
        for (int i = 0; i < data.Count; i++)
        {
            ThemeSelectItemData itemData = new ThemeSelectItemData(data[i]);
            items.Add(itemData);
        }
        return items;
    }

    public void itemClicked(object sender, ThemeSelectItemsAdapter.ItemArgs args)
    {
        TopTopicId = args.TopicId;
        TopTopicName = args.TopicName;

        AudioClickSound();
        AudioPageChange();

        LevelIntent leveIntent = new LevelIntent();
        leveIntent.NewPageName = "SecondTopicPagePrefab";
        leveIntent.AddParams("topic_id", TopTopicId);
        leveIntent.AddParams("topic_name", TopTopicName);
        StartPage(leveIntent);
    }
    public void onBtnBackClicked()
    {
        AudioClickSound();

        this.onBackKeyDown();
    }
    public override void onBackKeyDown()
    {
        if (GlobalMessageBridge.dialogStatus != -1)
        {
            GlobalMessageBridge.dialogStatus = -1;
            return;
        }

        LevelIntent leveIntent = null;
        if (string.IsNullOrEmpty(TopTopicName))
        {
            SetResult(leveIntent);
        }
        else
        {
            leveIntent = new LevelIntent();
            leveIntent.AddParams("top_topic_id", TopTopicId);
            leveIntent.AddParams("top_topic_name", TopTopicName);
            SetResult(leveIntent);
        }

        base.onBackKeyDown();
    }

}
