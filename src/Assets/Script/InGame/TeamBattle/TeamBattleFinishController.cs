/*
 * Lists the player's finished team battles and lets them open one or delete several. Start sets up
 * the list adapter and fetches the records; ParseItemDatas turns the "exam" array into
 * BattleFinishData kept in BattleItemList and given to the adapter, and an empty array or
 * errorCode -1 shows NoExamHint instead. Item clicks either toggle an id in TryDeleteExamineList
 * while in delete mode or mark the item reviewed and open TeamBattleDetailPage. onDelete enters
 * delete mode on the first press and, on the second, sends the chosen ids to the server and drops
 * them from the local list. setRectToTop scrolls to the top when called twice within 500 ms.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System;

public class TeamBattleFinishController : BaseLevelBehaviour {

    public GameObject ItemPrefab;
    public GameObject BattleListObject;
	public GameObject BackObject;
	public GameObject CancelObject;
    public GameObject NoExamHint;

    private ListView BattleListview;
    private BattleFinishAdapter Adapter;
    public Button DeleteBtn;
    //删除表结合
    private ArrayList TryDeleteExamineList;
    private bool isDeleteMode;

    private ArrayList BattleItemList;

    /// <summary>
    /// Milliseconds between the two calls of a double tap; -1 until the first check.
    /// </summary>
    private int mRestTime = -1;

    public ScrollRect scrollRect;

    public bool isDoubleClicked;

    private DateTime exitTime;
    


    /// <summary>
    /// Example: calls at 0 ms and 300 ms scroll to the top and reset the flag. Calls at 0 ms and
    /// 800 ms restart the window at 800 ms with the flag still set, so the next call is measured
    /// from there.
    /// </summary>
    public void setRectToTop() {
        if (!isDoubleClicked) {
            isDoubleClicked = true;
            exitTime = System.DateTime.Now;
        } else if (isDoubleClicked) {
            mRestTime = (int)(System.DateTime.Now - exitTime).TotalMilliseconds;
            if (mRestTime < 500) {
                if(scrollRect != null) {
                    scrollRect.verticalNormalizedPosition = 1;
                    Adapter.notifyDataSetChanged();
                }
                
                isDoubleClicked = false;
            } else {
                exitTime = System.DateTime.Now;
            }
        }
    }
    // Use this for initialization
    void Awake () {

        this.isDeleteMode = false;
    }

	void Start () {

        base.Start();

        
        NoExamHint.SetActive(false);
        BattleListview = BattleListObject.GetComponent<ListView>();
        Adapter = new BattleFinishAdapter(ItemPrefab, this);
        // Subscribed before data arrives so clicks on the first items shown are handled.
        Adapter.ItemClicked += new System.EventHandler<BattleFinishAdapter.BattleFinishEventArgs>(onItemClicked);

        BattleListview.setAdapter(Adapter);


        StartCoroutine(ServiceProvider.GetBattleFinishedDatas(delegate(JsonData result) {

            // Error codes other than 0 and -1 change nothing on screen.
            int errorCode = int.Parse(result["errorCode"].ToString());
            if (errorCode == 0) {

                ArrayList dataList = this.ParseItemDatas(result["exam"]);

                // ParseItemDatas returns null for an empty array after showing the hint itself, so
                // the adapter keeps no data.
                if (dataList != null) {
                    Adapter.SetData(dataList);
                }
            } else if (errorCode == -1) {
                NoExamHint.SetActive(true);
            }
        }));
    }

    private void onItemClicked(object sender, BattleFinishAdapter.BattleFinishEventArgs args) {
        AudioClickSound();

        // In delete mode the first pick enables the delete button. Clicking the same id twice
        // removes it again; ArrayList.Contains uses Equals, so boxed ids compare by value.
        if (args.IsDeleteMod == true) {
            if (DeleteBtn.interactable == false) {
                DeleteBtn.interactable = true;
            }
            if (TryDeleteExamineList == null) {
                TryDeleteExamineList = new ArrayList();
            }
            if (TryDeleteExamineList.Contains(args.ExamineId)) {
                TryDeleteExamineList.Remove(args.ExamineId);
            } else {
                TryDeleteExamineList.Add(args.ExamineId);
            }
        } else {
            ((BattleFinishData)BattleItemList[args.Position]).isFirstTimeShow=false;
            // Reports the item as reviewed with the value 1; the response is only logged.
            StartCoroutine(ServiceProvider.UpdateBattleRecived(args.ExamineId, 1, delegate(JsonData data) {
                int error = int.Parse(data["errorCode"].ToString());
                string errorMsg = data["errorMsg"].ToString();
                if (error == 0) {
                    Debug.Log("Success Update Award");
                }
            }));
            AudioPageChange();
            LevelIntent intent = new LevelIntent();
            intent.NewPageName = "TeamBattleDetailPage";
            intent.AddParams("examine_id", args.ExamineId);
            intent.AddParams("examine_status", args.Battletype);
            // This page passes 1 here, while the result page passes 0 when it opens the same
            // detail page.
            intent.AddParams("record_type", 1);
            intent.AddParams("battle_name", args.BattleName);
            this.StartPage(intent);
        }
    }

    private ArrayList ParseItemDatas(JsonData data) {

        // An empty array disables delete, shows the hint and returns null without touching
        // BattleItemList.
        if (data.Count <= 0) {
            DeleteBtn.interactable = false;
            NoExamHint.SetActive(true);
            return null;
        }

        DeleteBtn.interactable = true;

        // The list is rebuilt from scratch on each parse.
        this.BattleItemList = new ArrayList();

        for (int i = 0; i < data.Count; ++i) {
            BattleFinishData itemData = new BattleFinishData();
            itemData.CreateTime = long.Parse(data[i]["create_time"].ToString());
            itemData.ExamineId = long.Parse(data[i]["exam_id"].ToString());
            itemData.ExamineType = int.Parse(data[i]["exam_type"].ToString());
            itemData.Status = int.Parse(data[i]["status"].ToString());
            // A "reviewed" value of 0 marks the item as not yet seen.
            itemData.isFirstTimeShow = int.Parse(data[i]["reviewed"].ToString()) == 0 ? true : false;
            itemData.Rank = int.Parse(data[i]["user_rank"].ToString());
            itemData.TotalParticipant = int.Parse(data[i]["user_count"].ToString());
            itemData.end_time = long.Parse(data[i]["end_time"].ToString());

            BattleItemList.Add(itemData);
        }

        return BattleItemList;
    }

    public void onDelete() {

        this.AudioClickSound();

        // A second press while in delete mode leaves the mode and commits any selection.
        if (isDeleteMode == true) {
            isDeleteMode = false;
            BackObject.SetActive(true);
            CancelObject.SetActive(false);
            if (TryDeleteExamineList != null && TryDeleteExamineList.Count > 0) {
                // The server request is sent and its empty callback ignores the reply. The local
                // list is filtered straight away, whatever the outcome.
                StartCoroutine(ServiceProvider.DeleteBattleFinished(TryDeleteExamineList, delegate(JsonData result) {
					
                }));

                ArrayList newBattleItem = new ArrayList();

                foreach (BattleFinishData itemData in BattleItemList) {
                    if (TryDeleteExamineList.Contains(itemData.ExamineId) == false) {
                        newBattleItem.Add(itemData);
                    } else {
                        Debug.Log(itemData.ExamineId);
                    }
                }

				BattleItemList = newBattleItem;
				Adapter.SetData(BattleItemList);

                // Emptied after use so the next delete round starts with no selection.
                TryDeleteExamineList.Clear();

            }
        } else {
            isDeleteMode = true;
			BackObject.SetActive(false);
			CancelObject.SetActive(true);
            // Stays disabled until onItemClicked re-enables it on the first pick.
            DeleteBtn.interactable = false;
        }

        // Done last in both branches so the adapter matches the final mode.
        Adapter.IsDeleteMode = isDeleteMode;
    }

	/// <summary>
	/// Cancel leaves delete mode without sending anything. The IsChoosed flags are reset only if a
	/// selection list was ever created, that is, after at least one pick.
	/// </summary>
	public void onDeleteCancel(){
		
		AudioClickSound();
		
		BackObject.SetActive(true);
		CancelObject.SetActive(false);
		
		DeleteBtn.interactable = true;
		isDeleteMode = false;
		if (TryDeleteExamineList != null) {
			TryDeleteExamineList.Clear();
			foreach (BattleFinishData itemData in BattleItemList) itemData.IsChoosed = false;
		}
		
		Adapter.IsDeleteMode = isDeleteMode;
	}
	
}
