/*
 * Drives the page that lists running team battles. Start binds a BattleUnderwayAdapter to the
 * ListView and requests the list. OnEnable requests it again and starts a repeating one-minute
 * refresh, which OnDisable and OnDestroy cancel. Each response is parsed into BattleUnderwayData
 * items and handed to the adapter, or else shows the empty hint. A row click opens the battle
 * detail page with the row's values as intent parameters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;

public class BattleUnderwayController : BaseLevelBehaviour {

	/// <summary>
	/// The item prefab.
	/// </summary>
	public GameObject ItemPrefab;
	/// <summary>
	/// The battle list object contains listview of record items.
	/// </summary>
	public GameObject BattleListObject;
	/// <summary>
	/// show when no record.
	/// </summary>
	public GameObject NoExamHint;
	
	/// <summary>
	/// Reference of the listview component.
	/// </summary>
	private ListView BattleListview;
	
	/// <summary>
	/// item Adapter class instance referance.
	/// </summary>
	private BattleUnderwayAdapter Adapter;

	public ScrollRect scrollRect;


	#region 双击滚动

	private int mRestTime = -1;
	public bool isDoubleClicked;

	private DateTime exitTime;
	/// <summary>
	/// Two calls within 500 ms scroll to the top. If the first call records the time, a second call
	/// at 300 ms sets the position and resets the flag, while a second call at 800 ms becomes the
	/// new first tap.
	/// </summary>
	public void setRectToTop() {
		if(!this.isDoubleClicked) {
			this.isDoubleClicked = true;
			exitTime = DateTime.Now;
		}else if(this.isDoubleClicked){
			mRestTime = (int) (DateTime.Now - exitTime).TotalMilliseconds;
			if(mRestTime < 500) {
				if(scrollRect != null) {
					// In a ScrollRect, a vertical normalized position of 1 is the top.
					scrollRect.verticalNormalizedPosition = 1.0f;
					this.Adapter.notifyDataSetChanged();
				}
				this.isDoubleClicked = false;
			}else{
				exitTime = DateTime.Now;
			}
		}

	}

	#endregion

	// Use this for initialization
	private void Start () {
		base.Start();
		NoExamHint.SetActive(false);
		this.BattleListview = this.BattleListObject.GetComponent<ListView>();
		//create item adapter
		
		this.Adapter = new BattleUnderwayAdapter(this.ItemPrefab);
		//bind item click event to trigger OnItemClicked handler
		this.Adapter.ItemClicked += this.onItemClicked;
		//set adapter of listview to display list items.
		this.BattleListview.setAdapter(this.Adapter);

		//update view data 
		this.RequestUnderwayDataList();
	}
	
	private void onItemClicked(object sender, BattleUnderwayAdapter.BattleUnderwayEventArgs args) {
		Debug.Log("展示对战详情页 " + args.ExamineId);
		AudioClickSound();
		AudioPageChange();

		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "TeamBattleDetailPage";
		intent.AddParams("examine_id",args.ExamineId);
		// The examine_status parameter carries the battle type, not args.Status.
		intent.AddParams("examine_status",args.Battletype);
		intent.AddParams("record_type",PublicDataType.BATTLE_RUNNING);
		intent.AddParams("battle_name",args.BattleName);
		intent.AddParams("is_waitting",args.IsWaitOpponent);
		this.StartPage(intent);
	}



	private void OnEnable() {
		// On first activation Unity runs OnEnable before Start, so the first load issues both this
		// request and the one in Start.
		this.RequestUnderwayDataList();

		// The check keeps repeated enables from starting a second timer.
		if (!IsInvoking("RepeatGetNewRecord"))
		{
			// 间隔为1分钟的计时器
			InvokeRepeating("RepeatGetNewRecord", 60.0f, 60.0f);
		}

	}

	private void OnDisable() {
		if (IsInvoking("RepeatGetNewRecord"))
		{
			// 取消计时器,暂停请求
			CancelInvoke("RepeatGetNewRecord");
		}
	}

	private void RepeatGetNewRecord()
	{
		Debug.Log("ReConnection");
		RequestUnderwayDataList();
	}

	private void OnDestroy() {
		base.StopAllCoroutines();

		if (IsInvoking("RepeatGetNewRecord"))
		{
			// 取消计时器
			CancelInvoke("RepeatGetNewRecord");
		}
	}

	#region 请求对战数据

	//get battle list
	private void RequestUnderwayDataList(){
		base.StartCoroutine(ServiceProvider.GetUnderwayBattleDatas(
			new OnReceiveJson(this.onResponse)));
	}

	//parse Examine list.
	public void onResponse(JsonData jsonData){
		int errCode = int.Parse(jsonData["errorCode"].ToString());
		
		if(errCode == 0) {
			// The hint is hidden before parsing because ParseItemDatas shows it again for an empty
			// array; error codes other than 0 and -1 leave the page unchanged.
			this.NoExamHint.SetActive(false);
			ArrayList beginList = this.ParseItemDatas(jsonData["exam"]);
			this.Adapter.SetData(beginList);
		}else if(errCode == -1) {
			this.NoExamHint.SetActive(true);
			this.Adapter.SetData(null);
		}
		
	}
	
	//cache array data to arraylist.
	private ArrayList ParseItemDatas(JsonData data){
		// An empty array returns null, which SetData stores, so the list shows zero rows with the
		// hint visible.
		if(data.Count <= 0) {
			this.NoExamHint.SetActive(true);
			return null;
		}
		ArrayList dataArray = new ArrayList();
		for(int i = 0;i < data.Count;i++){
			BattleUnderwayData Examine = new BattleUnderwayData();
			// Each field is parsed from its string form, so a missing or non-numeric value throws
			// before any data is handed to the adapter.
			Examine.CreateTime = long.Parse(data[i]["create_time"].ToString());
			Examine.ExamineId = long.Parse(data[i]["exam_id"].ToString());
			Examine.ExamineType = int.Parse(data[i]["exam_type"].ToString());
			Examine.Status = int.Parse(data[i]["status"].ToString());
			dataArray.Add(Examine);
		}

		return dataArray;
	}
	
	#endregion

	public void onBack() {
		AudioClickSound();
		base.onBackKeyDown();
	}

}
