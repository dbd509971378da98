/*
 * Runs the campaign list page. On start it binds a GameCampaionAdapter to the child ListView. It
 * then shows a network notice, or requests the campaign list, whose result array becomes the
 * adapter's data. Clicking a row marks the campaign id as seen and opens the detail page with its
 * URL and name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class GameCampaionController : BaseLevelBehaviour , OnScrollListener{

    public GameObject ItemPrefab;
    private ListView GameCampaionListview;
    public GameCampaionAdapter CampaionAdapter;

	void Start () {
        base.Start();
        GameCampaionListview = GetComponentInChildren<ListView>();
        CampaionAdapter = new GameCampaionAdapter(this, ItemPrefab);
        GameCampaionListview.setAdapter(CampaionAdapter);
        // The handler is assigned before any data arrives, so every row's button has a target.
        CampaionAdapter.CampaionButtonClickAction = DetailButtonClicked;
		if (!DeviceUtils.IsNetworkAvailable())
        {
            NetWorkAttention.Create().Show();
        }
        else
        {
            StartCoroutine(ServiceProvider.getActivity(onResponse));
        }
    }

	public void onResponse(JsonData jsonData){

        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        string errorMsg = jsonData["errorMsg"].ToString();

        // The list is parsed only when a non-null result key is present; otherwise the list stays
        // empty.
        if (jsonData.Keys.Contains("result") && jsonData["result"] != null)
        {
            JsonData result = jsonData["result"];
            ParseItemList(result);
        }
    }

    private void ParseItemList(JsonData data)
    {
        ArrayList loadList = new ArrayList();
        // Each element of the result array becomes one CampaionItemData, kept in response order.
        for (int i = 0, count = data.Count; i < count; i++)
        {
            CampaionItemData mitem = new CampaionItemData(data[i]);
            loadList.Add(mitem);
        }
        CampaionAdapter.setData(loadList);
    }

    public void onBackBtnClicked(){
        Finish();
    }

    public void onScroll(int firstVisiblePosition, int lastVisiblePosition){
    }
    

    public void DetailButtonClicked(string url,string name, int id){
        
		// Saving the id is what makes the adapter hide this campaign's red spot on later views.
		LightDataRefrence.saveActivityId (id);

		LevelIntent mIntent = new LevelIntent();
        // The detail page reads these params under the keys htmlUrl and name, so the keys here
        // must match those.
        mIntent.NewPageName = "gameCampaionDeatailPage";
        mIntent.AddParams("htmlUrl", url);

        mIntent.AddParams("name",name);
        StartPage(mIntent);
    }
}
