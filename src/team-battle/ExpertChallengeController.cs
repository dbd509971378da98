/*
 * Runs the expert challenge menu. Picking one of three battle types first sends an empty short
 * connection. On error code 0 it compares the stored physical power with that type's cost, then
 * either opens the match page or shows the power purchase dialog. Power and regain-time text
 * arrive through updatePower and UpdateTimer, which Start registers on mPowerController and
 * OnDestroy removes. A banner is shown through an AdvertController found on a parent. The back key
 * closes an open dialog or the rule panel before it leaves the page.
 */
using System;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class ExpertChallengeController : BaseLevelBehaviour {
	
	#region [Field]
	/// <summary>
	/// 查看规则的面板.
	/// </summary>
	public GameObject RulePanelObject;
	/// <summary>
	/// 购买体力的面板.
	/// </summary>
	public GameObject PowerBuyDialog;

	public Text RestPower;

	public Text RestRegainTime;

	/// <summary>
	/// 判断广告条是否被关闭
	/// </summary>
	private bool isBannerClosed;

	private AdvertController mAdverController;
	#endregion

	/// <summary>
	/// 规则面板否显示，控制返回按键的操作.
	/// </summary>
	private bool isRuleShow ;
	// Use this for initialization
	void Start () {
		base.Start();
		this.isRuleShow = false;
		// The search covers this object and its parents; all banner calls are skipped when no
		// AdvertController is found.
		mAdverController = this.GetComponentInParent<AdvertController>();
		mPowerController.SetPowerAndTimerDelegate(this.updatePower,this.UpdateTimer);
		mPowerController.SetPower(Variables.UserInfo.physical);
		if(mAdverController != null) {
			// The listener is passed by object name and method name string, so these must keep
			// matching this object and onBannerStateChanged.
			mAdverController.SetBannerListener(this.gameObject.name,"onBannerStateChanged");
			mAdverController.ShowBanner();
		}
		

		RestPower.text = "X " + Methods.getPhysicPowerShort(Variables.UserInfo.physical);
	}


	public void adViewDidGotNotifyEvent(string str) {
		Debug.Log("expertChallenge controller: banner did got notify event :" + str);
		this.onBannerStateChanged(str);
	}

	/// <summary>
	/// The power arrives as a string. The parsed value is also written to
	/// Variables.UserInfo.physical, which the cost checks read later. A non-numeric string throws
	/// before either value is set.
	/// </summary>
	public void updatePower(string Power) {
		RestPower.text = "X " + Methods.getPhysicPowerShort(Int32.Parse(Power));
		Variables.UserInfo.physical = Int32.Parse(Power);
	}
	
	public void UpdateTimer(string Timer){
		RestRegainTime.text = Timer;
	}

	void OnEnable() {
		base.onEnable();
		// OnEnable runs before Start on first activation, so mAdverController is still null then
		// and only Start shows the banner; later enables show it again unless it was closed.
		if(this.mAdverController != null) {
			mAdverController.SetBannerListener(this.gameObject.name,"onBannerStateChanged");
			if(!this.isBannerClosed) {
				this.mAdverController.ShowBanner();
			}
		}

		if(this.mPowerController != null) {
			mPowerController.SetPower(Variables.UserInfo.physical);
		}

		Variables.IsPlayingGame = false;

		GlobalMessageBridge.isInQuiz = false;

	}

	public void onBannerStateChanged(string state) {
		// Only state 1 changes anything; other states, and unknown ones, are ignored.
		switch(state) {
		case "0":
			break;
		case "1":
			Debug.Log("banner Close");
			//点击关闭条幅
			isBannerClosed = true;
			break;
		case "2":
			break;
		}
		return;
	}

	public void onInstlStateChanged(string state) {
		switch(state) {
		case "0":
			break;
		case "1":
			break;
		case "2":
			break;
		case "3":
			break;
		case "4":
			break;
		}
		return;
	}


	
	void OnDisable() {

		if(mAdverController != null) { 
			this.mAdverController.HideBanner();
		}
		// Resetting isRuleShow means that after a re-enable, the back key leaves the page instead
		// of closing the rule panel.
		this.isRuleShow = false;
	}

	void OnDestroy() {
		mPowerController.RemoveAction(this.updatePower,this.UpdateTimer);
	}


	#region UIAction
	//Examine Rules operation.
	public void OnShowRuleClicked() {
		AudioClickSound();
		AudioShowDialog();
		// The rule panel is shown without waiting for this request's response.
		base.StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));

		//set Active true.
		this.RulePanelObject.SetActive(true);
		this.isRuleShow = true;
	}

	public void OnRuleClosed() {
		AudioClickSound();
		this.RulePanelObject.SetActive(false);
		this.isRuleShow = false;
	}

	/// <summary>
	/// Ons the super scholar choosed.
	/// </summary>
	public void OnSuperScholarChoosed() {
		AudioClickSound();

		// The choice is acted on only in the response callback, not here.
		base.StartCoroutine(ServiceProvider.EmptyShortConnection(new OnReceiveJson(this.onEmptySuperScholarResponse)));
	}

	public void onEmptySuperScholarResponse(JsonData resultData) {
		int ErrorCode = int.Parse(resultData["errorCode"].ToString());

		// Any non-zero error code leaves the page unchanged. With code 0, power below
		// SUPER_SCHOLAR_COST shows the dialog, while power exactly equal to the cost is enough to
		// start.
		if(ErrorCode == 0) {
			if(Variables.UserInfo.physical < PublicDataType.SUPER_SCHOLAR_COST) {
				//弹对话框
				this.ShowPowerBuyDialog();
			}else {
				AudioPageChange();

				this.StartBattle(PublicDataType.SUPER_SCHOLAR_TYPE,"学霸场");
			}
		}
	}

	/// <summary>
	/// Ons the learn god choosed.
	/// </summary>
	public void OnLearnGodChoosed() {
		AudioClickSound();
		base.StartCoroutine(ServiceProvider.EmptyShortConnection(new OnReceiveJson(this.onEmptyShortLearnGodResponse)));
	}

	public void onEmptyShortLearnGodResponse(JsonData resultData) {
		int ErrorCode = int.Parse(resultData["errorCode"].ToString());
		
		if(ErrorCode == 0) {
			if(Variables.UserInfo.physical < PublicDataType.LEARN_GOD_COST) {
				//弹对话框
				this.ShowPowerBuyDialog();
			}else {
				AudioPageChange();
				
				this.StartBattle(PublicDataType.LEARN_GOD_TYPE,"学神场");
			}
		}
	}


	/// <summary>
	/// Ons the professor choosed.
	/// </summary>
	public void OnProfessorChoosed() {
		AudioClickSound();
		base.StartCoroutine(ServiceProvider.EmptyShortConnection(new OnReceiveJson(this.onEmptyShortProfessorResponse)));
	}
	

	public void onEmptyShortProfessorResponse(JsonData resultData) {
		int ErrorCode = int.Parse(resultData["errorCode"].ToString());
		
		if(ErrorCode == 0) {
			if(Variables.UserInfo.physical < PublicDataType.PROFESSOR_COST) {
				//弹对话框
				this.ShowPowerBuyDialog();
			}else {
				AudioPageChange();
				
				this.StartBattle(PublicDataType.PROFESSOR_TYPE,"教授场");
			}
		}
	}
	
	/// <summary>
	/// The type goes out as examine_status and the display name as examine_name for the match page.
	/// </summary>
	private void StartBattle(int type,string name) {
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "TeamBattleMatchPage";
		intent.AddParams("examine_status", type);
		intent.AddParams("examine_name",name);
		this.StartPage(intent);
	}

	/// <summary>
	/// Opens the powerBuyDialog.
	/// </summary>
	private void ShowPowerBuyDialog() {
		AudioShowDialog();
		this.PowerBuyDialog.SetActive(true);
	}

	/// <summary>
	/// Ons the dialog sure.
	/// 
	/// </summary>
	public void onDialogSure() {
		// The dialog is not hidden here, so it stays active when the shop page opens.
		this.AddPowers();
	}

	/// <summary>
	/// Ons the dialog cancel.
	/// </summary>
	public void onDialogCancel() {
		this.PowerBuyDialog.SetActive(false);
	}

	public void AddPowers() {
		AudioClickSound();
		AudioPageChange();

		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "PowerShopPage";
		intent.AddParams("type", 0);
		this.StartPage(intent);
	}
	#endregion

	public override void onBackKeyDown(){
		AudioClickSound();

		// A dialogStatus other than -1 means a dialog is open; the back key then only resets it
		// and does nothing else.
		if(GlobalMessageBridge.dialogStatus != -1) {
			GlobalMessageBridge.dialogStatus = -1;
			return;
		}
		
		if(this.isRuleShow) {
			this.OnRuleClosed();
			this.isRuleShow = false;
		}else {
			base.onBackKeyDown();
		}
	}

	/// <summary>
	/// This calls the base onBackKeyDown directly, so the on-screen back button skips the dialog
	/// and rule panel checks that the back key makes.
	/// </summary>
	public void OnBackClicked(){
		AudioClickSound();

		base.onBackKeyDown();
	}
}
