using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using LitJson;

public class SecondTopicController : BaseLevelBehaviour {

    public GameObject ItemPrefab;
    private ThemeSelectItemsAdapter Adapter;
    private long TopTopicId;
    private string TopTopicName;
    public Text txtTopTopic;
    public ListView secondClassThemeListview;

	void Start () 
    {
        base.Start();
        TopTopicId = (long)mStartIntent.GetParams("topic_id");
        TopTopicName = mStartIntent.GetParams("topic_name") as string;
        txtTopTopic.text = TopTopicName;
        Adapter = new ThemeSelectItemsAdapter(this, ItemPrefab);
        Adapter.ItemClicked += itemClicked;
        secondClassThemeListview.setAdapter(Adapter);
        StartCoroutine(ServiceProvider.GetSecondClassTheme(TopTopicId, onResponse));
	}

    public void onResponse(JsonData jsonData)
    {
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        string errorMsg = jsonData["errorMsg"].ToString();

        if(errorCode == 0)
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
        AudioClickSound();
        AudioPageChange();

        LevelIntent leveIntent = new LevelIntent();
        leveIntent.AddParams("topic_id", args.TopicId);
        leveIntent.AddParams("topic_name", args.TopicName);
        SetResult(leveIntent);
        Finish();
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
        SetResult(null);
        base.onBackKeyDown();
    }
}
