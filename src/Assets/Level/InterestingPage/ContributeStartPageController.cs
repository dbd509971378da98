using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System;
using UnityEngine.UI;
using LitJson;
public class ContributeStartPageController : BaseLevelBehaviour {

    public GameObject ContributionNoticeImage;
    public GameObject ItemPrefab;
    private ContributeItemsAdapter Adapter;
    public ListView contributeItemsListView;
    public Sprite SubjectScienceSprite;
    public Sprite SubjectArtSprite;
    public Sprite SubjectHistorySprite;
    public Sprite SubjectEntertainmentSprite;
    public Sprite SubjectGeographySprite;
    public Sprite SubjectSportSprite;
    public Sprite SubjectNogameSprite;
    public  ScrollRect scrollRect;
    
    public bool isDoubleClicked = false;
    public void setRectToTop()
    {
        if (!isDoubleClicked)
        {
            isDoubleClicked = true;
            exitTime = System.DateTime.Now;
        }
        else if (isDoubleClicked)
        {

            mRestTime = (int)(System.DateTime.Now - exitTime).TotalMilliseconds;

            if (mRestTime < 500)
            {
                if (scrollRect != null)
                {
                    scrollRect.verticalNormalizedPosition = 1f;
                    if (Adapter != null) Adapter.notifyDataSetChanged();
                }

                isDoubleClicked = false;
            }
            else
            {
                exitTime = System.DateTime.Now;
            }

        }
    }
	void Start () 
    {
        base.Start();
        getContributedSubjectList();
	}
    private System.DateTime exitTime;
    private bool EnableNetWorkStatus = true;
    private int mRestTime = -1; // 单位 - ms
    private void OnEnable()
    {
        this.onEnable();

        if (mReturnIntent != null && (bool)mReturnIntent.GetParams("has_contribute_content"))
        {
            getContributedSubjectList();
        }
    }

    private void getContributedSubjectList()
    {
        StartCoroutine(ServiceProvider.GetUserContributedSubjects(result =>
        {
            int errorCode = int.Parse(result["errorCode"].ToString());
            string errorMsg = result["errorMsg"].ToString();
            if(errorCode == 0)
            {
                ContributionNoticeImage.SetActive(false);
                ArrayList subjectItemDatas = ParseItemDatas(result["question_details"]);
                if(subjectItemDatas != null)
                {
                    Adapter = new ContributeItemsAdapter(ItemPrefab, this);
                    Adapter.ItemClicked += itemClicked;
                    contributeItemsListView.setAdapter(Adapter);
                    Adapter.setData(subjectItemDatas);
                }
                else
                {
                    ContributionNoticeImage.SetActive(true);
                }
            }
        }));
    }

    public void itemClicked(object sender, ContributeItemsAdapter.ContributeItemArgs args)
    {
        AudioClickSound();
        AudioPageChange();

        LevelIntent leveIntent = new LevelIntent();
        leveIntent.AddParams("detailObject", args.detail);
        leveIntent.AddParams("pageTitle", args.pageTitle);
        leveIntent.AddParams("pageAduit", args.pageAduit);
        leveIntent.AddParams("pageContent", args.pageContent);
        leveIntent.NewPageName = "ContributeReviewPage";

        this.StartPage(leveIntent);
    }


    private ArrayList ParseItemDatas(JsonData data)
    {
        if(data.Count <= 0)
        {
            return null;
        }
        ArrayList items = new ArrayList();
        for (int i = 0; i < data.Count; i ++)
        {
            ContributeItemData itemData = new ContributeItemData(data[i]);
            items.Add(itemData);
        }
        return items;
    }

    public void OnBackClicked()
    {
        AudioClickSound();

        this.onBackKeyDown();
    }

    public void OnAddQuestionClicked()
    {
        AudioClickSound();
        AudioPageChange();

        LevelIntent leveIntent = new LevelIntent();
        leveIntent.NewPageName = "ContributeEditPage";
        this.StartPageAndFinishSelf(leveIntent);
        
        Umeng.Analytics.Event("addSubjectButtonTapped");
    }

}
