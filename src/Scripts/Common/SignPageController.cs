/*
 * Builds a monthly sign-in calendar and handles daily sign-ins, make-up sign-ins and cumulative
 * gifts at 3, 7, 15 and 28 signed days. Start measures the layout and requests the sign-in state.
 * onResponse stores it, and getAndSetTime raises the ok flag so Update creates one SignItemHolder
 * cell per day on a four-column grid. Signed days travel as a bitmask in signDay, and
 * totalGiftIndex keeps one digit per claimed gift. A sign-in changes the local counters before the
 * server call, and onSendSignInfoResponse reverses them if the call fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;

/// <summary>
/// Wraps one calendar cell: it finds the cell's parts by child tag and redraws them for a given day
/// from the controller's state.
/// </summary>
public class SignItemHolder
{
	public Text day;
	public Text giftCount;
	public Button btn;
	public RawImage backgroundImage;
	public RawImage productImage;
	public RawImage countImage;

	public GameObject resignSymbol;
	public GameObject gottonImage;
	public SignPageController signPageController;
	public Animator aniController;

	public SignItemHolder(GameObject gameObject, SignPageController signPageControllertmp)
	{
		signPageController = signPageControllertmp;
		List<GameObject> list = Methods.getChildGameObject(gameObject);
		
		// Children tagged SignBtn, SignDay, HavingCount or GottonImage fill the matching fields.
		// Any other child becomes resignSymbol, so if there are several, the last one wins.
		for (int i = 0; i < list.Count; i++) {
			GameObject obj = list[i];
			if(obj.tag == "SignBtn")
			{
				aniController = obj.GetComponent<Animator>();
				backgroundImage = obj.GetComponent<RawImage>();
				btn = obj.GetComponent<Button>();
				// The product picture is the first child of the SignBtn object.
				productImage = Methods.getChildGameObject(obj)[0].GetComponent<RawImage>();
			}
			else if(obj.tag == "SignDay")
			{
				day = obj.GetComponent<Text>();
			}
			else if(obj.tag == "HavingCount")
			{
				giftCount = obj.GetComponentInChildren<Text>();
				countImage = obj.GetComponentInChildren<RawImage>();
			}
			else if(obj.tag =="GottonImage")
			{
				gottonImage = obj;
			}
			else
			{
				resignSymbol = obj;
			}
		}
	}

	public void setData(int today, bool btnActive, bool resignActive)
	{
		day.text = today.ToString() + "日";
		aniController.enabled = false;

		// Days with a configured gift show its picture, and days after today use the dimmed
		// picture and backgrounds. Days without a gift switch to dimmed gold only when they lie in
		// the future.
		if(PublicDataType.giftOfSignDay.ContainsKey(today))
		{
			long key = PublicDataType.giftOfSignDay[today];

			if(PublicDataType.getTexturePathWithId.ContainsKey(key))
			{
				if(today <= signPageController.day)
				{
					productImage.texture=AssetsManager.LoadTexture2D(PublicDataType.getTextureSignPathWithId[key]);
				}
				else
				{
					productImage.texture=AssetsManager.LoadTexture2D(PublicDataType.getTextureSignDisPathWithId[key]);
					backgroundImage.texture = AssetsManager.LoadTexture2D("@3xmis");
					countImage.texture = AssetsManager.LoadTexture2D("@3xcountBar_mis");
				}
			}
		}
		else
		{
			if(today > signPageController.day)
			{
				productImage.texture=AssetsManager.LoadTexture2D("@3x金币_mis");
				backgroundImage.texture = AssetsManager.LoadTexture2D("@3xmis");
				countImage.texture = AssetsManager.LoadTexture2D("@3xcountBar_mis");
			}
		}

		if(PublicDataType.giftCountOfSignDay.ContainsKey(today))
		{
			giftCount.text = PublicDataType.giftCountOfSignDay[today].ToString();
		}

		// today must already be a key of isGottonOfDay; Update adds it before calling this.
		bool gottonActive = signPageController.isGottonOfDay[today];

		// A past day that is still unsigned shows the make-up mark. Today and future days hide it.
		if(today < signPageController.day)
		{
			if(gottonActive)
			{
				resignSymbol.SetActive(false);
				gottonImage.SetActive(true);
			}
			else
			{
				resignSymbol.SetActive(true);
			}
		}
		else
		{
			if(gottonActive)
			{
				gottonImage.SetActive(true);
			}
			resignSymbol.SetActive(false);
		}

		// Only today and unsigned past days are clickable. With day 10, both day 12 and an
		// already-signed day 5 are disabled.
		btn.interactable=(today <= signPageController.day && !gottonActive);

		// Old handlers are removed first, so redrawing a cell through resetResginDayToFalse leaves
		// exactly one click handler.
		btn.onClick.RemoveAllListeners();

		btn.onClick.AddListener(
			() => {
				// A click on an earlier day opens the confirm panel in make-up mode.
				signPageController.showEnsureToSignPnl(today, today < signPageController.day);
			}
		);

		// Only today's unsigned cell animates, because the animator was switched off at the top.
		if(today == signPageController.day && !gottonActive)
		{
			aniController.enabled=true;
		}
	}
}

/// <summary>
/// day is the server's current day of the month; every cell and panel compares against it to tell
/// past, today and future apart.
/// </summary>
public class SignPageController : BaseLevelBehaviour,OnScrollListener
{
	public Text Month;
	public Text ResignCount;
	public Text TotalCount;
	public Text signOrResign;
	public Text giftTimes;

	public GameObject signPreb;
	public GameObject ScrollRect;
	public GameObject ensureToSign;
	public GameObject ensureToGetGift;
	public GameObject threeDayGift;
	public GameObject sevenDayGift;
	public GameObject fifteenDayGift;
	public GameObject twentyEightDayGift;
	public GameObject threeDayGetBtnDis;
	public GameObject sevenDayGetBtnDis;
	public GameObject fifteenDayGetBtnDis;
	public GameObject twentyEightDayGetBtnDis;
	public GameObject signPnl;
	public GameObject ThreeDayGiftPnl;
	public GameObject SevenDayGiftPnl;
	public GameObject FifteenDayGiftPnl;
	public GameObject TwentyEightDayGiftPnl;
	public GameObject sureBtn;
	public GameObject BackGround;
	public GameObject signItemList;

	private float scrollRectHeight;
	private float scrollRectWidth;
	private float signPrebHeight;
	private float signPrebWidth;
	private float signPrebSpacing;
	/// <summary>
	/// The content size after Update resizes the list; getPosition uses it to centre the grid.
	/// </summary>
	private float scrollRectChangeHeight;
	private float scrollRectchangeWidth;
	private float leftBorderWidth;
	private float upBoderHeight;
	
	/// <summary>
	/// Number of days in the current month, from 28 to 31, set by getAndSetTime.
	/// </summary>
	private int signDaysCount;

	private int colCount;
	private int rowCount;

	/// <summary>
	/// Holds one digit per cumulative gift: '1' for 3 days, '2' for 7, '3' for 15 and '4' for 28.
	/// Opening a gift panel appends its digit and closing it removes the last character, so the
	/// final character names the open panel.
	/// </summary>
	private string totalGiftIndex;

	public int year;
	public int month;
	public int day;
	/// <summary>
	/// Bitmask of signed days, where bit n means day n+1 is signed; 5 means days 1 and 3. The value
	/// stays -1 until the server answers.
	/// </summary>
	private int signDay;
	private int resignDayCount;
	private int sumSignDay;

	/// <summary>
	/// The day and mode picked in the confirm panel, read later by ensureToSignDay and its response
	/// handler.
	/// </summary>
	private int ensureSignDay;
	private bool isResgin;

	public RectTransform rectTrans;
	public RectTransform prebTrans;

	private ScrollRect signScroll;

	public RawImage BtnImg;

	/// <summary>
	/// Set by getAndSetTime and cleared by Update, which then builds the calendar once.
	/// </summary>
	public bool ok;
	public Hashtable signItemHolderList;

	/// <summary>
	/// Records for each day from 1 to signDaysCount whether it is signed, decoded from the bits of
	/// signDay.
	/// </summary>
	public Dictionary<int, bool> isGottonOfDay;

	public Animator Sign3Days;
	public Animator Sign7Days;
	public Animator Sign15Days;
	public Animator Sign28Days;

	public StartSceneController startSceneCtl;

	/// <summary>
	/// Lays the cells out in four columns, so index 5 lands in row 1, column 1. Coordinates start
	/// from the top-left with borders and spacing, then shift by half the content size. offsetMin
	/// is offsetMax minus one cell, so every cell keeps the prefab's size. Update must set the
	/// content width and height before this runs.
	/// </summary>
	public void getPosition(RectTransform trans, int index)
	{
		int row = index / 4;
		int col = index % 4;
		
		trans.offsetMax = new Vector2(leftBorderWidth + (signPrebWidth + signPrebSpacing) * col + signPrebWidth - scrollRectchangeWidth/2,upBoderHeight +
		                              (scrollRectChangeHeight/2 - (signPrebHeight + signPrebSpacing) * row - signPrebHeight));
		trans.offsetMin = new Vector2(trans.offsetMax.x - signPrebWidth,trans.offsetMax.y - signPrebHeight);
	}
	
	// Use this for initialization
	void Start () {

		base.Start ();

		Sign3Days.enabled = false;
		Sign7Days.enabled = false;
		Sign15Days.enabled = false;
		Sign28Days.enabled = false;

		// Clears state left from an earlier visit before fresh data is requested.
		if(signItemHolderList != null)
		{
			signItemHolderList.Clear();
		}
		if(isGottonOfDay != null)
		{
			isGottonOfDay.Clear();
		}


		BackGround.SetActive(true);
		signPrebSpacing = 12.0f;

		rectTrans = ScrollRect.GetComponent<RectTransform>();
		prebTrans = signPreb.GetComponent<RectTransform>();
		signScroll = signItemList.GetComponent<ScrollRect>();

		scrollRectHeight = rectTrans.rect.height;
		scrollRectWidth = rectTrans.rect.width;
		signPrebHeight = prebTrans.rect.height;
		signPrebWidth = prebTrans.rect.width;

		// Centres four columns with three gaps. With a width of 700, cells of 160 and spacing of
		// 12, each border is (700-640-36)/2 = 12.
		leftBorderWidth = (scrollRectWidth - 4*signPrebWidth - 3*signPrebSpacing)/2;
		upBoderHeight = 50;
		signDay = -1;
		resignDayCount = -1;
		sumSignDay = 0;

		// The reply arrives in onResponse; the cells are built later, in Update.
		StartCoroutine(ServiceProvider.getSignInfo(onResponse));

		startSceneCtl = transform.parent.GetComponent<StartSceneController>();
	}
	
	// Update is called once per frame
	void Update () {

		if(ok)
		{
			ok = false;
			// Works on a copy so one bit can be shifted off per day without changing signDay.
			long tmpSignDay = signDay;
			rectTrans.offsetMax = new Vector2(rectTrans.offsetMax.x,0f);
			// 28 days fill exactly 7 rows of four, while 29 to 31 days need an eighth row. The
			// content height is the row count times cell height plus spacing, plus 10.
			int addCount = signDaysCount==28 ? 7 : 8;
			float contentHeight = addCount*(signPrebHeight + signPrebSpacing)+10;
			rectTrans.offsetMin = new Vector2(rectTrans.offsetMin.x,-contentHeight);
			scrollRectChangeHeight = rectTrans.rect.height;
			scrollRectchangeWidth = rectTrans.rect.width;

			signItemHolderList = new Hashtable();
			isGottonOfDay = new Dictionary<int, bool>();
			for(int i=0;i<signDaysCount;i++)
			{
				GameObject signItem = (GameObject)Instantiate(signPreb);
				signItem.transform.SetParent(ScrollRect.transform);
				getPosition(signItem.GetComponent<RectTransform>(),i);
				SignItemHolder signItemHolder=new SignItemHolder(signItem,this);
				bool btnActive = i+1 == day;
				bool resignActive = i+1 < day && (tmpSignDay % 2 == 0) && resignDayCount > 0;
				// The lowest bit belongs to the current day, and halving moves to the next. For
				// signDay 6 (binary 110), day 1 is unsigned and days 2 and 3 are signed.
				if((tmpSignDay % 2) == 1)
				{
					sumSignDay++;
					isGottonOfDay.Add(i+1,true);
				}
				else
				{
					isGottonOfDay.Add(i+1,false);
				}
				tmpSignDay /= 2;
				signItemHolderList.Add(i+1,signItemHolder);
				signItemHolder.setData(i+1,btnActive,resignActive);
			}
			setSignPageInfo();
			// After day 12 the list scrolls so that today is in view. (day - 9) / 4 uses integer
			// division, so day 17 gives 2 and the position drops by 2 * 1.95 cell heights relative
			// to the content height.
			if(day>12)
			{
				signScroll.vertical = true;
				signScroll.verticalNormalizedPosition = 1 - (day - 9) / 4 * 1.95f * (signPrebHeight + signPrebSpacing) / contentHeight;
			}
		}

	}

	/// <summary>
	/// 获得年月对应的天数
	/// </summary>
	/// <returns>The month days.</returns>
	/// <param name="year">Year.</param>
	/// <param name="Month">Month.</param>
	public int getMonthDays(int year, int Month)
	{
		// February follows the Gregorian leap rule, so 2000 gives 29 and 1900 gives 28. Months
		// outside 1 to 12 count as 31 days.
		switch(Month)
		{
		case 1: return 31;
		case 2: return  year%400==0 || (year%4==0 && year%100!=0) ? 29 : 28;
		case 3: return 31;
		case 4: return 30;
		case 5: return 31;
		case 6: return 30;
		case 7: return 31;
		case 8: return 31;
		case 9: return 30;
		case 10: return 31;
		case 11: return 30;
		case 12: return 31;
		default: return 31;
		}
	}

	/// <summary>
	/// Called by a cell's click with the day and whether it is in the past; it fills the confirm
	/// panel's gift picture and count. Days without a configured gift show 100 gold, the same
	/// amount onSendSignInfoResponse adds.
	/// </summary>
	public void showEnsureToSignPnl(int daytmp, bool resignActive)
	{
		AudioClickSound ();
		ensureSignDay = daytmp;
		isResgin = resignActive;

		List<GameObject> list = Methods.getChildGameObject(ensureToSign);
		RawImage giftImage;
		// The gift image is the first child if that child is tagged GiftRawImage, and the second
		// child otherwise.
		if(list[0].tag == "GiftRawImage")
		{
			giftImage = list[0].GetComponent<RawImage>();
		}
		else
		{
			giftImage = list[1].GetComponent<RawImage>();
		}

		BtnImg = sureBtn.GetComponent<RawImage>();

		if (PublicDataType.giftOfSignDay.ContainsKey(daytmp)) {
			long key = PublicDataType.giftOfSignDay [daytmp];
			
			if (PublicDataType.getTexturePathWithId.ContainsKey (key)) {
				giftImage.texture = AssetsManager.LoadTexture2D (PublicDataType.getTexturePathWithId [key]);
			}

			if(PublicDataType.giftCountOfSignDay.ContainsKey(daytmp))
			{
				giftTimes.text = "x"+PublicDataType.giftCountOfSignDay[daytmp].ToString();
			}
		} else {
			giftImage.texture = AssetsManager.LoadTexture2D ("Goldx100");
			giftTimes.text = "x100";	
		}

		if(isResgin)
		{
			signOrResign.text = "补签";
			if(resignDayCount <= 0)
			{
				sureBtn.GetComponent<Button>().interactable=false;
				BtnImg.texture = AssetsManager.LoadTexture2D("ResignBtnDis");
			}
			else
			{
				sureBtn.GetComponent<Button>().interactable=true;
				BtnImg.texture = AssetsManager.LoadTexture2D("ResignBtn");
			}
		}
		else
		{
			signOrResign.text = "签到";
			BtnImg.texture = AssetsManager.LoadTexture2D("SignBtn");
		}

		// This check runs after the make-up branch and sets interactable last, so it decides the
		// result. The button is off only when no make-up count remains and the chosen day is not
		// today.
		if(resignDayCount <= 0 && ensureSignDay != day)
		{
			sureBtn.GetComponent<Button>().interactable=false;
		}
		else
		{
			sureBtn.GetComponent<Button>().interactable=true;
		}

		ensureToSign.SetActive(true);
	}

	public void hideEnsureToSignPnl()
	{
		AudioClickSound ();
		ensureToSign.SetActive(false);
	}

	public void showEnsureToGetGiftPnl()
	{
		AudioClickSound ();
		ensureToGetGift.SetActive(true);
	}
	
	public void hideEnsureToGetGiftPnl()
	{
		AudioClickSound ();
		ensureToGetGift.SetActive(false);
	}

	public void showSignPnl()
	{
		AudioClickSound ();
		BackGround.SetActive(true);
		signPnl.SetActive(true);
	}

	public void hideSignPnl()
	{
		AudioClickSound ();
		BackGround.SetActive(false);
		signPnl.SetActive(false);
	}

	public void showThreeDayGiftPnl()
	{
		AudioClickSound ();
		totalGiftIndex += "1";
		ThreeDayGiftPnl.SetActive(true);
	}
	
	public void showSevenDayGiftPnl()
	{
		AudioClickSound ();
		totalGiftIndex += "2";
		SevenDayGiftPnl.SetActive(true);
	}
	
	public void showFifteenDayGiftPnl()
	{
		AudioClickSound ();
		totalGiftIndex += "3";
		FifteenDayGiftPnl.SetActive(true);
	}
	
	public void showTwentyEightDayGiftPnl()
	{
		AudioClickSound ();
		totalGiftIndex += "4";
		TwentyEightDayGiftPnl.SetActive(true);
	}
	
	/// <summary>
	/// Removes the digit that was appended when this panel opened.
	/// </summary>
	public void hideThreeDayGiftPnl()
	{
		AudioClickSound ();
		totalGiftIndex = totalGiftIndex.Substring (0, totalGiftIndex.Length-1);

		ThreeDayGiftPnl.SetActive(false);
	}
	
	public void hideSevenDayGiftPnl()
	{
		AudioClickSound ();
		totalGiftIndex = totalGiftIndex.Substring (0, totalGiftIndex.Length-1);
		
		SevenDayGiftPnl.SetActive(false);
	}
	
	public void hideFifteenDayGiftPnl()
	{
		AudioClickSound ();
		totalGiftIndex = totalGiftIndex.Substring (0, totalGiftIndex.Length-1);
		
		FifteenDayGiftPnl.SetActive(false);
	}
	
	public void hideTwentyEightDayGiftPnl()
	{
		AudioClickSound ();
		totalGiftIndex = totalGiftIndex.Substring (0, totalGiftIndex.Length-1);
		
		TwentyEightDayGiftPnl.SetActive(false);
	}

	/// <summary>
	/// Adds 2^(ensureSignDay-1) to the mask, so day 4 adds 8. The counters change before the server
	/// replies, and onSendSignInfoResponse reverses them on failure. The make-up flag sent to the
	/// server is recomputed from the day rather than taken from isResgin.
	/// </summary>
	public void ensureToSignDay()
	{
		int tmpDay = 1;
		for(int i=0;i<ensureSignDay-1;i++)
		{
			tmpDay*=2;
		}
		signDay += tmpDay;
		if(isResgin)
		{
			resignDayCount--;
		}
		sumSignDay++;
		int isResign = ensureSignDay<day ? 1 : 0;
		StartCoroutine(ServiceProvider.sendSignInfo(ensureSignDay, 0, isResign, signDay, 0, onSendSignInfoResponse));
		hideEnsureToSignPnl();
	}

	public void ensureToGetTotalGift()
	{
		AudioClickSound ();
		int totalType = 0;
		// The last digit names the open gift panel and picks the type code to send. bonus_index -
		// 48 turns the digit character into its number, so '3' becomes 3.
		char bonus_index = totalGiftIndex[totalGiftIndex.Length-1];
		if(bonus_index == '1')
		{
			totalType = 103;
		}
		else if(bonus_index == '2')
		{
			totalType = 107;
		}
		else if(bonus_index == '3')
		{
			totalType = 115;
		}
		else
		{
			totalType = 128;
		}

		StartCoroutine (ServiceProvider.sendSignInfo(totalType, 2, 0, signDay, bonus_index - 48, onSendTotalGiftResponse));

		// Stops the hint animation of whichever gift panel is open.
		if(ThreeDayGiftPnl.activeSelf)
		{
			Sign3Days.enabled = false;
		}
		if(SevenDayGiftPnl.activeSelf)
		{
			Sign7Days.enabled = false;
		}
		if(FifteenDayGiftPnl.activeSelf)
		{
			Sign15Days.enabled = false;
		}
		if(TwentyEightDayGiftPnl.activeSelf)
		{
			Sign28Days.enabled = false;
		}
	}

	/// <summary>
	/// Redraws one day's cell from the current state and is used after sign-ins.
	/// </summary>
	public void resetResginDayToFalse(int day)
	{
		SignItemHolder signHolder = (SignItemHolder)signItemHolderList[day];
		signHolder.setData(day,false,true);
	}
	
	/// <summary>
	/// On success, closing the panel removes the pending digit, and the same digit is then appended
	/// again. That way setSignPageInfo treats the gift as claimed. Gold of 100, 200, 300 or 500 is
	/// added locally.
	/// </summary>
	public void onSendTotalGiftResponse(JsonData jsonData)
	{
		int errorCode = int.Parse (jsonData ["errorCode"].ToString ());
		
		if(errorCode == 0)
		{
			GameObject gameObjectG, gameObjectButton;
			int total_days = 0;
			char bonus_index = totalGiftIndex[totalGiftIndex.Length-1];
			if(bonus_index == '1')
			{
				gameObjectG = threeDayGift;
				gameObjectButton = threeDayGetBtnDis;
				hideThreeDayGiftPnl();
				total_days = 3;
				Sign3Days.enabled = false;
				setGoldAmount(100);
			}
			else if(bonus_index == '2')
			{
				gameObjectG = sevenDayGift;
				gameObjectButton = sevenDayGetBtnDis;
				hideSevenDayGiftPnl();
				total_days = 7;
				Sign7Days.enabled = false;
				setGoldAmount(200);
			}
			else if(bonus_index == '3')
			{
				gameObjectG = fifteenDayGift;
				gameObjectButton = fifteenDayGetBtnDis;
				hideFifteenDayGiftPnl();
				total_days = 15;
				Sign15Days.enabled = false;
				setGoldAmount(300);
			}
			else
			{
				gameObjectG = twentyEightDayGift;
				gameObjectButton = twentyEightDayGetBtnDis;
				hideTwentyEightDayGiftPnl();
				total_days = 28;
				Sign28Days.enabled = false;
				setGoldAmount(500);
			}
			
			totalGiftIndex += (bonus_index - 48).ToString();
			
			setTotalGiftArea(gameObjectG, gameObjectButton, true, total_days);
			
			Variables.isShopBuyTools = true;
			
			startSceneCtl.ani_BagButton.enabled = true;
			startSceneCtl.ani_BagButton.SetBool("isStart", true);
		}
		else
		{
			Toast.Show("网络请求异常请重试");
		}
	}

	public void onResponse(JsonData jsonData)
	{
		int errorCode = int.Parse(jsonData["errorCode"].ToString());
		
		if(errorCode == 0)
		{
			// Reads the server time in milliseconds, the signed-day mask, the make-up count and
			// the claimed-gift string.
			long nowtimeMil = long.Parse(jsonData["now"].ToString());
			JsonData message = jsonData["usersignin"];
			signDay = int.Parse(message["signin_date"].ToString());
			resignDayCount = int.Parse (message["retroactive"].ToString());
			totalGiftIndex = message["total_type"].ToString();
			getAndSetTime(nowtimeMil);
		} else {
			Toast.Show("网络请求异常请重试");
		}
	}
	
	public void onSendSignInfoResponse(JsonData jsonData)
	{
		int errorCode = int.Parse (jsonData ["errorCode"].ToString ());

		if(errorCode == 0)
		{
			Debug.Log ("Send Sign Info Success");

			setSignPageInfo();

			// The entry must be updated before the cell is redrawn so that setData sees the day as
			// signed.
			isGottonOfDay[ensureSignDay] = true;
			resetResginDayToFalse(ensureSignDay);

			// Once the make-up count is used up, every other past day's cell is redrawn too.
			if(resignDayCount<=0)
			{
				for(int i=1;i<day;i++)
				{
					if(i == ensureSignDay) continue;
					resetResginDayToFalse(i);
				}
			}

			if(!PublicDataType.giftOfSignDay.ContainsKey(ensureSignDay))
			{
				setGoldAmount(100);
			}

			// These are exact matches, so each milestone lights up only on the sign-in that
			// reaches it.
			if(sumSignDay == 3)
			{
				setTotalGiftArea(threeDayGift, threeDayGetBtnDis, false, 3);
			}
			if(sumSignDay == 7)
			{
				setTotalGiftArea(sevenDayGift, sevenDayGetBtnDis, false, 7);
			}
			if(sumSignDay == 15)
			{
				setTotalGiftArea(fifteenDayGift, fifteenDayGetBtnDis, false, 15);
			}
			if(sumSignDay == 28)
			{
				setTotalGiftArea(twentyEightDayGift, twentyEightDayGetBtnDis, false, 28);
			}
			
			// Signing today stops the sign button animation on the start scene.
			if(ensureSignDay == day)
			{
				startSceneCtl.ani_SignButton.enabled = false;
				startSceneCtl.ani_SignButton.SetBool("isStart", false);
				Variables.isExitWithSign = false;
			}
			if(ensureSignDay != 1 && ensureSignDay != 7 && ensureSignDay != 13 && ensureSignDay != 19 && ensureSignDay != 25)
			{
				Variables.isShopBuyTools = true;

				startSceneCtl.ani_BagButton.enabled = true;
				startSceneCtl.ani_BagButton.SetBool("isStart", true);
			}
		}
		else
		{
			// Undoes ensureToSignDay: it removes the day's bit and restores the make-up and total
			// counters.
			int tmpDay = 1;
			for(int i=0;i<ensureSignDay-1;i++)
			{
				tmpDay*=2;
			}
			signDay -= tmpDay;
			if(isResgin)
			{
				resignDayCount++;
			}
			sumSignDay--;
			Toast.Show("网络请求异常请重试");
		}
	}
	
	public void setGoldAmount(int gold)
	{
		// Only the local balance and its label change. The path must match the start scene's
		// hierarchy.
		Text txtGold = startSceneCtl.transform.Find ("ContentScrollView/Content/InfoBody/UserInfo/Status/Gold/txtGoldCount").GetComponent<Text>();
		Variables.UserInfo.money += gold;
		txtGold.text =Methods.FormatMoneyText(Variables.UserInfo.money);
	}
	
	public void getAndSetTime(long millisecond)
	{
		// The server time passes through Methods' formatted string and DateTime.Parse, so the two
		// formats must agree. The resulting month length and day drive the layout.
		string dateTime = Methods.FormatTimeByMillisecond (millisecond);
		
		DateTime date = DateTime.Parse (dateTime);
		this.year = date.Year;
		this.month = date.Month;
		this.day = date.Day;

		signDaysCount = getMonthDays (this.year, this.month);

		ok = true;
	}
	
	public void setSignPageInfo()
	{
		Month.text = month.ToString();
		ResignCount.text = resignDayCount.ToString();
		TotalCount.text = sumSignDay.ToString();
		// A gift counts as claimed when its digit appears anywhere in totalGiftIndex.
		if(totalGiftIndex.IndexOf("1") == -1)
		{
			setTotalGiftArea(threeDayGift, threeDayGetBtnDis, false, 3);
		}
		else
		{
			setTotalGiftArea(threeDayGift, threeDayGetBtnDis, true, 3);
		}
		
		if(totalGiftIndex.IndexOf("2") == -1)
		{
			setTotalGiftArea(sevenDayGift, sevenDayGetBtnDis, false, 7);
		}
		else
		{
			setTotalGiftArea(sevenDayGift, sevenDayGetBtnDis, true, 7);
		}
		
		if(totalGiftIndex.IndexOf("3") == -1)
		{
			setTotalGiftArea(fifteenDayGift, fifteenDayGetBtnDis, false, 15);
		}
		else
		{
			setTotalGiftArea(fifteenDayGift, fifteenDayGetBtnDis, true, 15);
		}
		
		if(totalGiftIndex.IndexOf("4") == -1)
		{
			setTotalGiftArea(twentyEightDayGift, twentyEightDayGetBtnDis, false, 28);
		}
		else
		{
			setTotalGiftArea(twentyEightDayGift, twentyEightDayGetBtnDis, true, 28);
		}


	}

	/// <summary>
	/// The claimed mark is whichever of the first two children is not tagged GetGiftBtn; it shows
	/// when gotton. The disabled-button image covers the gift when it is claimed or when too few
	/// days are signed, so 5 signed days keep the 7-day gift disabled. A milestone's animator is
	/// switched on once it is reached and unclaimed; this method never switches one off.
	/// </summary>
	public void setTotalGiftArea(GameObject gameObject, GameObject imageDis, bool gotton, int TotalDayRequired)
	{
		GameObject tmpActive;
		List<GameObject> list = Methods.getChildGameObject(gameObject);
		if(list[0].tag == "GetGiftBtn")
		{
			tmpActive = list[1];
		}
		else
		{
			tmpActive = list[0];
		}

		tmpActive.SetActive(gotton);

		imageDis.SetActive(gotton || sumSignDay < TotalDayRequired);

		if(TotalDayRequired == 3 && sumSignDay >= 3 && !gotton)
		{
			Sign3Days.enabled = true;
		}
		if(TotalDayRequired == 7 && sumSignDay >= 7 && !gotton)
		{
			Sign7Days.enabled = true;
		}
		if(TotalDayRequired == 15 && sumSignDay >= 15 && !gotton)
		{
			Sign15Days.enabled = true;
		}
		if(TotalDayRequired == 28 && sumSignDay >= 28 && !gotton)
		{
			Sign28Days.enabled = true;
		}
	}

	public void onScroll(int firstVisiblePosition, int lastVisiblePosition)
	{

	}

	
}
