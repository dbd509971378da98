/*
 * Runs one shop page in three modes chosen by the "type" start parameter: 0 sells strength for
 * gold, 1 sells gold and VIP cards for money through a payment channel, and anything else is the
 * tool shop, which sells tools for gold from fixed handlers. Start requests the store list,
 * onResponse parses it into ShopItemData rows for ShopListAdapter, and a row click, VIP handler or
 * tool handler fills argsInfo with product id, count and price. The confirmation, payment and
 * result methods all read argsInfo back, so a selection must be made before any of them runs.
 * Balances in Variables.UserInfo are changed locally once a purchase reports success.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopController : BaseLevelBehaviour
{
	/// <summary>
	/// Price threshold for showPayRmbPnl: at or above this price the second button in the payment
	/// panel is made non-interactable.
	/// </summary>
	private const int MAX_PAY_RMB_VALUE = 25;
	public GameObject ensureToBuyStrengthPnl;
	public GameObject ensureToBuyGoldPnl;
	public GameObject ensureToBuyVipPnl;
	public GameObject ensureToBuyToolPnl;
	public GameObject successGoToBag;
	public GameObject myTotalMoneyText;
	public GameObject goldCountText;
	public GameObject goldPriceText;
	public GameObject payRmbPnl;

	public GameObject ItemPrefab;
	public GameObject goldItemPrefab;
	public GameObject lackOfGoldPnl;

	public GameObject MonthVipBtn, QuaterVipBtn, YearVipBtn;
	public GameObject MonthVipDis, QuaterVipDis, YearVipDis;
	public GameObject MonthVipGotton, QuaterVipGotton, YearVipGotton;
	ShopVipController ToBuyShopVip;
	public Text titleText;
	public Text goldCount;
	public Text goldPrice;
	public Text vipName, vipAmount, vipTime, vipMoney;
	public Text toolMoney, toolType, toolTime;
	public Text bagToolType, bagToolTime;
	public Sprite discount_5,discount_6,discount_7 ,discount_8 ,discount_9;
	public Sprite[] addMoreGold;

    public Button Alipay,ChinaMobile,ChinaUnicom,ChinaTelecom,PowerShopBtn,GoldShopBtn,ToolShopBtn;
    public Sprite PowerShopBg,GoldShopBg,ToolShopBg;
	public Image TabPanelImage;
		
	private ShopListAdapter adapter;
	private ListView shopListView;
	private Text myTotalMoney;
	private Text strengthCount;
	private Text strengthPrice;
	/// <summary>
	/// Current selection: [0] product id, [1] count, [2] price, all as strings. Row clicks and the
	/// VIP and tool handlers overwrite it; the confirm, pay and callback methods read it back.
	/// </summary>
	private string[] argsInfo;
	/// <summary>
	/// 0 is the strength shop, 1 the gold shop, and any other value is handled as the tool shop.
	/// </summary>
	private int shopType;
	/// <summary>
	/// Set from the server's first_pay flag; when true, the next non-card gold purchase credits
	/// double and clears it.
	/// </summary>
	private bool isFirstPay = false;
	/// <summary>
	/// Payment channel of the last PayForGold call; onOperatorPaySuccess uses it to decide whether
	/// the server must confirm before gold is credited.
	/// </summary>
	private int mPayType;
	
	private bool EnableNetWorkStatus = true;

	public override void onBackKeyDown()
	{
		AudioClickSound ();
		// A dialogStatus other than -1 means another dialog owns the back key; resetting it
		// consumes this press.
		if (GlobalMessageBridge.dialogStatus != -1) {
			GlobalMessageBridge.dialogStatus = -1;
			return;
		}
		// Only the first open panel in this order is closed, so repeated presses close panels one
		// at a time; the page itself is left only when none is open.
		if (lackOfGoldPnl != null && lackOfGoldPnl.activeSelf)
		{
			lackOfGoldPnl.SetActive(false);
		}else
		if(ensureToBuyStrengthPnl != null && ensureToBuyStrengthPnl.activeSelf)
		{
			ensureToBuyStrengthPnl.SetActive(false);
		}else
		if(ensureToBuyGoldPnl != null && ensureToBuyGoldPnl.activeSelf)
		{
			ensureToBuyGoldPnl.SetActive(false);
		}else
		if(ensureToBuyVipPnl != null && ensureToBuyVipPnl.activeSelf)
		{
			ensureToBuyVipPnl.SetActive(false);
		}else
		if(ensureToBuyToolPnl != null && ensureToBuyToolPnl.activeSelf)
		{
			ensureToBuyToolPnl.SetActive(false);
		}else
			if(payRmbPnl != null && payRmbPnl.activeSelf)
		{
			hidePayRmbPnl();
		}else
			if(successGoToBag != null && successGoToBag.activeSelf)
		{
			successGoToBag.SetActive(false);
		}else
		{
			base.onBackKeyDown();
		}

	}

	void Start ()
	{
		base.Start ();
		// Without a start intent shopType stays 0, the strength shop.
		if (mStartIntent != null) {
			shopType = (int)mStartIntent.GetParams ("type");
			}

		if (shopType == 0) {
			TabPanelImage.sprite = PowerShopBg;
		} else if (shopType == 1) {
			TabPanelImage.sprite = GoldShopBg;
		} else {
			TabPanelImage.sprite = ToolShopBg;
		}
		myTotalMoney = myTotalMoneyText.GetComponent<Text> ();
		strengthCount = goldCountText.GetComponent<Text> ();
		strengthPrice = goldPriceText.GetComponent<Text> ();

		setMyTotalMoney ();

		shopListView = GetComponentInChildren<ListView>();
		// Only the gold shop's list header carries the VIP card buttons; their callbacks are
		// routed to onMonthBuy, onQuaterBuy and onYearBuy.
		if(shopType == 1){
			ToBuyShopVip = shopListView.GetListViewHeadObject().GetComponent<ShopVipController>();
			ToBuyShopVip.ToBuyMonthVipAction = onMonthBuy;
			ToBuyShopVip.ToBuyQuaterVipAction = onQuaterBuy;
			ToBuyShopVip.ToBuyYearVipAction = onYearBuy;
		}
		if(shopType == 0){
			adapter = new ShopListAdapter(ItemPrefab,shopType,this);
		}else if(shopType == 1){
			adapter = new ShopListAdapter(goldItemPrefab,shopType,this);
		}
		else{

		}
		// The tool shop gets no adapter, so list setup and click wiring are skipped for type 2.
		if (shopType != 2) {
			shopListView.setAdapter (adapter);
		}
		// With no network the store list is never requested and the list stays empty.
		if (!DeviceUtils.IsNetworkAvailable())
		{
			NetWorkAttention.Create().Show();
		}
		else if (shopType == 0) {
			StartCoroutine(ServiceProvider.GetStrengthStoreList(onResponse));
		}
		else if(shopType == 1)
		{
			StartCoroutine(ServiceProvider.GetGoldStoreList(onResponse));
		}
		else{

		}
		if (shopType != 2) {
			adapter.ItemClicked += EnsureToBuy;
		}


		// Placeholder selection until a product is chosen.
		argsInfo = new string[]{"0","0","0"};
	}

	public void setMyTotalMoney()
	{
		myTotalMoney.text = Methods.FormatMoneyText (Variables.UserInfo.money);
	}

	public void SetData(ArrayList dataList)
	{
		// The gold shop hides the last three entries of the server list; for example nine entries
		// become six. Removal is by element from the end and expects at least three entries.
		if (shopType == 1) {
			int c = dataList.Count;
			dataList.Remove(dataList[c - 1]);
			dataList.Remove(dataList[c - 2]);
			dataList.Remove(dataList[c - 3]);
		}
		adapter.setData(dataList);
	}

	public void onResponse(JsonData jsonData)
	{
	
		// -999 is handled as a network failure, 0 as success, and any other code as a failure
		// toast.
		int errorCode = int.Parse(jsonData["errorCode"].ToString());
		string errorMsg  =  jsonData["errorMsg"].ToString ();
		if (errorCode == -999) {
			NetWorkAttention.Create().Show();
		} else if (errorCode == 0) {
			// A first_pay of 0 means no payment yet, which turns on the adapter's first-buy marker
			// and isFirstPay. The update is skipped while a VIP card (26, 27, 28) is the current
			// selection.
			if(jsonData.Keys.Contains("first_pay")&&jsonData["first_pay"] != null&&(argsInfo[0] != "26")&&(argsInfo[0] != "27")&&(argsInfo [0] != "28")){
				adapter.setFirstBuy(int.Parse(jsonData["first_pay"].ToString())== 0);
				isFirstPay = int.Parse(jsonData["first_pay"].ToString())== 0;
			}
			if (jsonData.Keys.Contains ("shop")) {
				JsonData arrViewList = jsonData ["shop"];
				ParseListDatas (arrViewList);
			}
			// cardId reports an owned VIP card, which locks the card header.
			if(jsonData.Keys.Contains ("cardId")){
				int cardID = int.Parse(jsonData["cardId"].ToString());
				setCardChange(cardID);
			}
		} else {
			Toast.Show("购买失败");
		}
	}

	public void setCardChange(int cardId){
		// 0 means no card; 26 and 27 are the month and quarter cards, and any other nonzero id is
		// treated as the year card.
		if(cardId == 0){
			return;
		}
		if(cardId == 26){
			ToBuyShopVip.MonthGotton();
		}else if(cardId == 27){
			ToBuyShopVip.QuaterGotton();
		}else{
			ToBuyShopVip.YearGotton();
		}
	}

	private void ParseListDatas(JsonData shopList){
		ArrayList dataList = ParseItemList (shopList);
		// An empty shop array yields null, so the adapter keeps its previous rows.
		if (dataList == null) {
			return;
		}
		SetData (dataList);
	}
	
	private ArrayList ParseItemList(JsonData data)
	{
		if (data.Count <= 0) {
			return null;			
		}
		ArrayList itemDataList = new ArrayList ();
		for (int i = 0; i < data.Count; i++) {
			// On iPhone the gold shop drops the first server entry.
			if(!(i == 0 && shopType == 1 && Application.platform==RuntimePlatform.IPhonePlayer)){
				ShopItemData shopItemData = new ShopItemData ();
				shopItemData.countNum = data [i] ["count"].ToString ();
				shopItemData.productIdNum = data [i] ["product_id"].ToString ();
				shopItemData.priceNum = data [i] ["total_price"].ToString ();
				// Only strength items carry a discount, which the adapter uses to pick a badge.
				if(shopType == 0)
					shopItemData.attachNum = data [i] ["discount"].ToString ();
				itemDataList.Add (shopItemData);
			}
		}
		return itemDataList;
	}
	public void Reload() {
		// Any shop type other than 1 reloads the strength list.
		StartCoroutine (shopType == 1 ? ServiceProvider.GetGoldStoreList (onResponse) : ServiceProvider.GetStrengthStoreList (onResponse));
	}

	public void EnsureToBuy(System.Object sender, ShopListAdapter.ShopItemTiggerArgs args)
	{
		AudioClickSound ();
		argsInfo[0] = args.itemId;
		argsInfo[1] = args.itemCount;
		argsInfo[2] = args.itemPrice;
		if (shopType == 0) {
			// Strength is paid in gold, so the balance is checked before confirming; the analytics
			// event fires either way.
			if(Variables.UserInfo.money < int.Parse(argsInfo[2])){
				showLackOfGoldPnl();
			}else{
				showEnsureToBuyStrengthPnl(args.itemId,args.itemCount,args.itemPrice);
			}

			switch (args.itemId)
			{
			case "1":Umeng.Analytics.Event("buySOneTapped");break;
			case "2":Umeng.Analytics.Event("buySFiveTapped");break;
			case "3":Umeng.Analytics.Event("buySTenTapped");break;
			case "4":Umeng.Analytics.Event("buySTwentyTapped");break;
			case "5":Umeng.Analytics.Event("buySFiftyTapped");break;
			case "6":Umeng.Analytics.Event("buySHundredTapped");break;
			default:break;
			}
		}else if(shopType == 1)
		{
			// Card ids are bought from the header buttons, so they don't open the gold
			// confirmation here.
			if(args.itemId != "26" && args.itemId != "27" && args.itemId != "28"){
				showEnsureToBuyGoldPnl(args.itemId,args.itemCount,args.itemPrice);
			}

			switch (args.itemId)
			{
			case "7":Umeng.Analytics.Event("buyGold20Tapped");break;
			case "8":Umeng.Analytics.Event("buyGold130Tapped");break;
			case "9":Umeng.Analytics.Event("buyGold270Tapped");break;
			case "10":Umeng.Analytics.Event("buyGold620Tapped");break;
			case "11":Umeng.Analytics.Event("buyGold1500Tapped");break;
			case "12":Umeng.Analytics.Event("buyGold4160Tapped");break;
			default:break;
			}
		}
		else
		{
		}
	}

	public void showEnsureToBuyStrengthPnl(string product_id, string count, string price)
	{
		AudioClickSound ();
		AudioShowDialog();
		strengthCount.text = count;
		strengthPrice.text = price;

		ensureToBuyStrengthPnl.SetActive(true);
	}
	
	public void showEnsureToBuyGoldPnl(string product_id, string count, string price)
	{
		goldCount.text = count;
		goldPrice.text = price;

		ensureToBuyGoldPnl.SetActive(true);
	}

	public string[] getArgsInfo()
	{
		return argsInfo;
	}

	public void hideEnsureToBuyStrengthPnl()
	{
		ensureToBuyStrengthPnl.SetActive(false);
	}
	
	public void hideEnsureToBuyGoldPnl()
	{
		ensureToBuyGoldPnl.SetActive(false);
	}

	public void showPayRmbPnl()
	{
		payRmbPnl.SetActive(true);
		// Example: the month card's price "28" is at least 25, so the second payment button stays
		// disabled until hidePayRmbPnl re-enables it.
		if (int.Parse (argsInfo [2]) >= MAX_PAY_RMB_VALUE) {
			payRmbPnl.gameObject.GetComponentsInChildren<Button>()[1].interactable = false;
		}
		// The Unicom button is usable only when the device's provider is China Unicom.
		if(DeviceUtils.getProvidersName() != PublicDataType.CHINA_UNICOM)
		{
			ChinaUnicom.interactable = false;
		}

	}

	public void PayForGold(int type)
	{
		// Stored before the request so onOperatorPaySuccess knows which channel completed.
		mPayType = type;
		AudioClickSound ();
		StartCoroutine(ServiceProvider.GetPayParam(type,argsInfo[0],
		    (data) => {
				int errorCode = int.Parse(data["errorCode"].ToString());
				string errorMsg  =  data["errorMsg"].ToString ();
				if (errorCode == 0) {
                    // The payment call is given this object's name and the callback method name
                    // for reporting the result; on a nonzero errorCode nothing happens.
                    PayUtils.pay(""+type,data["payPara"].ToString(),gameObject.name,"onOperatorPaySuccess");
				}
        }));
	}

	public void onOperatorPaySuccess(string result){

		string[] args = getArgsInfo ();
		// Type 4 (the Alipay source) credits gold at once; other channels credit only after the
		// server accepts the coin notice with errorCode 0.
		if (mPayType == 4) {
			Umeng.GA.Pay(double.Parse(args[2]),Umeng.GA.PaySource.支付宝,args[0],1,int.Parse(args[1]));
			Umeng.Analytics.Event("buyGoldWithAilpay");
			isFirstPayAndSetTotalMoney(args);
		} else {
			//服务器通知
			StartCoroutine (ServiceProvider.NotifyServerAboutCoin (args [0],args [1] ,
		   (data) => {
					int errorCode = int.Parse(data["errorCode"].ToString());
					if (errorCode == 0) {
						isFirstPayAndSetTotalMoney(args);
					}
		    }));
			Umeng.GA.Pay(double.Parse(args[2]),Umeng.GA.PaySource.联通,args[0],1,int.Parse(args[1]));
			Umeng.Analytics.Event("buyGoldwithUnicom");
		}
		// Reloading the list also refreshes first_pay and the owned card from the server.
		if (shopType == 0) {
			StartCoroutine(ServiceProvider.GetStrengthStoreList(onResponse));
		}
		else if (shopType == 1) {
			// A bought card locks the header immediately, before the refreshed list arrives.
			if(args[0] == "26"){
				ToBuyShopVip.MonthGotton();
			}
			if(args[0] == "27"){
				ToBuyShopVip.QuaterGotton();
			}
			if(args[0] == "28"){
				ToBuyShopVip.YearGotton();
			}
			StartCoroutine (ServiceProvider.GetGoldStoreList (onResponse));
		}
		else{
			
		}
	}

	public void isFirstPayAndSetTotalMoney(string[] args){
		// The first non-card purchase credits double the count: buying 130 gold with isFirstPay
		// set adds 260. Cards and later purchases add the count once.
		if(isFirstPay && (args [0] != "26")&&(args [0] != "27")&&(args [0] != "28")){
			isFirstPay = false;
			Variables.UserInfo.money += 2 * long.Parse(args[1]);
		} else {
			Variables.UserInfo.money += long.Parse(args[1]);
		}
		setMyTotalMoney ();
	}

	public void hidePayRmbPnl()
	{
		// Re-enables the button that showPayRmbPnl may have disabled for prices of 25 or more.
		payRmbPnl.gameObject.GetComponentsInChildren<Button>()[1].interactable = true;
		payRmbPnl.SetActive(false);
	}

	public void showLackOfGoldPnl()
	{
		AudioShowDialog();
		lackOfGoldPnl.SetActive(true);
	}
	public void hideLackOfGoldPnl()
	{
		lackOfGoldPnl.SetActive(false);
	}

	public void onBuyStrengthClick()
	{
		AudioClickSound ();
		string[] args = getArgsInfo ();
		Debug.Log (args[0]+" "+args[1]+" "+args[2]);
		if (!DeviceUtils.IsNetworkAvailable())
		{
			NetWorkAttention.Create().Show();
			return;
		}
		// The confirmation closes at once; the balance changes only when the response has
		// errorCode 0, subtracting the price from gold and adding the count to strength.
		StartCoroutine(ServiceProvider.BuyStrength(args[0],
          (result) => {
				int errorCode = int.Parse(result["errorCode"].ToString());
				if (errorCode == 0) {
					Variables.UserInfo.money-= int.Parse(args[2]);
					Variables.UserInfo.physical +=int.Parse(args[1]);
					setMyTotalMoney ();
					Umeng.GA.Buy(args[0],1,int.Parse(args[2]));
		        }else  {
					Toast.Show("体力购买失败");
				}
        }));
		hideEnsureToBuyStrengthPnl();
		Umeng.Analytics.Event("buyStrengthButtonTapped");
	}

	public void onBuyGoldClick()
	{
		AudioClickSound ();
		string[] args = getArgsInfo ();
		Debug.Log (args [0] + " " + args [1] + " " + args [2]);
		hideEnsureToBuyGoldPnl ();
		hideEnsureToBuyVipPnl();
		// Gold and VIP confirmations both lead here, so both are hidden before the payment panel
		// opens.
		showPayRmbPnl ();
		Umeng.Analytics.Event("buyGoldSureBtnTapped");
	}
	
	public void onBuyToolClick()
	{
		AudioClickSound ();
		string[] args = getArgsInfo ();
		Debug.Log (args[0]+" "+args[1]+" "+args[2]);
		if (!DeviceUtils.IsNetworkAvailable())
		{
			NetWorkAttention.Create().Show();
			return;
		}
		StartCoroutine(ServiceProvider.BuyTools(args[0],
		    (result) => {
				int errorCode = int.Parse(result["errorCode"].ToString());
				if (errorCode == 0) {
					Variables.UserInfo.money-= int.Parse(args[2]);
					// An owned tool gains one count; a new tool gets an entry whose name joins the
					// tool labels and whose type is experience for the three experience ids and
					// radar otherwise.
					if(Variables.userItemTable != null && Variables.userItemTable.ContainsKey (long.Parse (args [0]))) {
						((UseItemInfo)Variables.userItemTable[long.Parse (args [0])]).count ++;
					}else{
						int count = 1;
						string name = toolType.text+toolTime.text;
						long product_id = long.Parse(args[0]);
						int itemType = product_id == PublicDataType.expWith1p2_Id || product_id == PublicDataType.expWith1p5_Id || product_id == PublicDataType.expWith2_Id ? PublicDataType.type_experience : PublicDataType.type_radar;
						int itemStatus = 0;
						int itemTimes = 0;
						// status and times default to 0 when the response omits them.
						if(result.Keys.Contains("status")){
							itemStatus = int.Parse(result["status"].ToString());
						}
						if(result.Keys.Contains("times")){
							itemTimes = int.Parse(result["times"].ToString());
						}
						UseItemInfo usetool =  new UseItemInfo(count,name,product_id,itemType,itemStatus,itemTimes);
						Variables.userItemTable.Add (usetool.product_id, usetool);
					}
					setMyTotalMoney ();
					// The success panel copies the tool labels, so they must still hold this
					// purchase's text.
					showSuccessGoToBag();
					Umeng.GA.Buy(args[0],1,int.Parse(args[2]));
				} else {
					Toast.Show("道具购买失败");
				}
        }));
		hideEnsureToBuyToolPnl();

	}

	public void onCallbackBuyGold(string msg)
	{

	}

	public void onStrengthCancelButtonClick()
	{
		AudioClickSound ();
		hideEnsureToBuyStrengthPnl();
	}
	
	public void onGoldCancelButtonClick()
	{
		AudioClickSound ();
		hideEnsureToBuyGoldPnl();
		Umeng.Analytics.Event("buyGoldCancelBtn");
	}

	public void onPayRmbCloseClick()
	{
		hidePayRmbPnl();
	}

	public void onBuyBtnClickInLackOfGoldPnl() {
		AudioClickSound ();
		AudioPageChange ();
		hideLackOfGoldPnl ();
		// Reopens the page as the gold shop (type 1) and closes this one.
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "GoldShopPage";
		intent.AddParams("type",1);
		StartPageAndFinishSelf(intent);

		Umeng.Analytics.Event("buyGoldNotEnough");
	}

	public void onCancelLackOfGoldPnl() {
		AudioClickSound ();
		hideLackOfGoldPnl ();
	}

	public void returnToStart() {
		AudioClickSound ();
		AudioPageChange ();
		Finish ();
	}

	public void onGoToBagePageClick()
	{
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "ItemBagPage";
		StartPageAndFinishSelf(intent);
	}

	public void onMonthBuy()
	{
		// Each card handler sets all three argsInfo slots: argsInfo[1] is the gold credited on
		// payment and argsInfo[2] the money price shown to the payment panel.
		vipName.text = "金牌月卡";
		vipAmount.text = "560";
		vipTime.text = "30";
		vipMoney.text = "160";
		argsInfo[0] = "26";
		argsInfo[1] = "560";
		argsInfo[2] = "28";
		showEnsureToBuyVipPnl ();
	}

	public void onQuaterBuy()
	{
		vipName.text = "钻石季卡";
		vipAmount.text = "1380";
		vipTime.text = "90";
		vipMoney.text = "200";
		argsInfo[0] = "27";
		argsInfo[1] = "1380";
		argsInfo[2] = "68";
		showEnsureToBuyVipPnl ();
	}

	public void onYearBuy()
	{
		vipName.text = "至尊年卡";
		vipAmount.text = "3960";
		vipTime.text = "365";
		vipMoney.text = "240";
		argsInfo[0] = "28";
		argsInfo[1] = "3960";
		argsInfo[2] = "198";
		showEnsureToBuyVipPnl ();
	}

	public void onExp120perBuy()
	{
		// Tool handlers set the product id and gold price; the labels set here are read back by
		// onBuyToolClick and showSuccessGoToBag.
		string strGold = "50";
		argsInfo[0] = "13";
		argsInfo[2] = strGold;
		toolMoney.text = strGold;
		toolType.text = "经验";
		toolTime.text = "x1.2";
		showLackOfGoldOrBuyTool (strGold);
	}

	public void onExp150perBuy()
	{
		string strGold = "100";
		argsInfo[0] = "14";
		argsInfo[2] = strGold;
		toolMoney.text = strGold;
		toolType.text = "经验";
		toolTime.text = "x1.5";
		showLackOfGoldOrBuyTool (strGold);
	}

	public void onExp200perBuy()
	{
		string strGold = "200";
		argsInfo[0] = "15";
		argsInfo[2] = strGold;
		toolMoney.text = strGold;
		toolType.text = "经验";
		toolTime.text = "x2.0";
		showLackOfGoldOrBuyTool (strGold);
	}

	public void onRadar120perBuy()
	{
		string strGold = "100";
		argsInfo[0] = "16";
		argsInfo[2] = "100";
		toolMoney.text = strGold;
		toolType.text = "雷达卡";
		toolTime.text = "x1.2";
		showLackOfGoldOrBuyTool (strGold);
	}
	
	public void onRadar150perBuy()
	{
		string strGold = "200";
		argsInfo[0] = "17";
		argsInfo[2] = "200";
		toolMoney.text = strGold;
		toolType.text = "雷达卡";
		toolTime.text = "x1.5";
		showLackOfGoldOrBuyTool (strGold);
	}
	
	public void onRadar200perBuy()
	{
		string strGold = "500";
		argsInfo[0] = "18";
		argsInfo[2] = "500";
		toolMoney.text = strGold;
		toolType.text = "雷达卡";
		toolTime.text = "x2.0";
		showLackOfGoldOrBuyTool (strGold);
	}

	public void showLackOfGoldOrBuyTool(string gold)
	{
		// Example: with 80 gold, onExp150perBuy (100) opens the lack-of-gold panel while
		// onExp120perBuy (50) opens the tool confirmation.
		if(Variables.UserInfo.money < int.Parse(gold)){
			showLackOfGoldPnl();
		}else{
			showEnsureToBuyToolPnl();
		}
	}

	public void showEnsureToBuyVipPnl()
	{
		AudioClickSound ();
		AudioPageChange ();
		ensureToBuyVipPnl.SetActive (true);


	}

	public void hideEnsureToBuyVipPnl()
	{
		AudioClickSound ();
		ensureToBuyVipPnl.SetActive (false);
	}

	public void showEnsureToBuyToolPnl()
	{
		AudioClickSound ();
		AudioPageChange ();
		ensureToBuyToolPnl.SetActive (true);
	}

	public void hideEnsureToBuyToolPnl()
	{
		AudioClickSound ();
		ensureToBuyToolPnl.SetActive (false);
	}

	public void showSuccessGoToBag()
	{

		AudioClickSound ();
		AudioPageChange ();
		Variables.isShopBuyTools = true;
		bagToolType.text = toolType.text;
		bagToolTime.text = toolTime.text;
		successGoToBag.SetActive (true);
	}

	public void hideSuccessGoToBag()
	{
		AudioClickSound ();
		successGoToBag.SetActive (false);
	}

    public void onPowerShopTabChoose() 
    {
        // Switching tabs reloads the whole page with the new type; choosing the current tab does
        // nothing.
        if (this.shopType != 0)
        {
            this.shopType = 0;
            ShopChange();
        }
    }

    public void onGoldShopTabChoose() 
    {
        if (this.shopType != 1)
        {
            this.shopType = 1;
            ShopChange();
        }
    }
    
    public void onToolShopTabChoose() 
    {
        if (this.shopType != 2)
        {
            this.shopType = 2;
            ShopChange();
        }
    }

	public void ShopChange() {
		LevelIntent intent = new LevelIntent();
		if (shopType == 0) {
			intent.NewPageName = "PowerShopPage";
		} else if (shopType == 1) {
			intent.NewPageName = "GoldShopPage";
		} else {
			intent.NewPageName = "ToolShopPage";
		}
		// The new page reads "type" in Start to pick its mode.
		intent.AddParams ("type",shopType);
		StartPageAndFinishSelf(intent);
	}
}
