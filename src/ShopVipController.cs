/*
 * Forwards the three VIP card buttons to Action callbacks that ShopController assigns, and shows
 * card ownership: each Gotton method marks one card owned, shows the limit marker on the other two
 * and hides all three buy buttons.
 */
using UnityEngine;
using System;

public class ShopVipController : MonoBehaviour {

	public Action ToBuyMonthVipAction;
	public Action ToBuyQuaterVipAction;
	public Action ToBuyYearVipAction;
	public GameObject monthVipLimit;
	public GameObject quaterVipLimit;
	public GameObject yearVipLimit;
	public GameObject monthGotton;
	public GameObject quaterGotton;
	public GameObject yearGotton;

	public GameObject monthBtn;
	public GameObject quaterBtn;
	public GameObject yearBtn;

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// The matching action must be assigned before a click, since it is invoked without a check.
	/// </summary>
	public void onMonthBuy()
	{
		ToBuyMonthVipAction();
	}

	public void onQuater()
	{
		ToBuyQuaterVipAction();
	}

	public void onYearBuy()
	{
		ToBuyYearVipAction();
	}

	public void MonthGotton(){
		monthGotton.SetActive (true);
		quaterVipLimit.SetActive (true);
		yearVipLimit.SetActive (true);
		LimitBuyBtn ();
	}

	public void QuaterGotton(){
		monthVipLimit.SetActive (true);
		quaterGotton.SetActive (true);
		yearVipLimit.SetActive (true);
		LimitBuyBtn ();
	}

	public void YearGotton(){
		monthVipLimit.SetActive (true);
		quaterVipLimit.SetActive (true);
		yearGotton.SetActive (true);
		LimitBuyBtn ();
	}

	public void LimitBuyBtn(){
		monthBtn.SetActive (false);
		quaterBtn.SetActive (false);
		yearBtn.SetActive (false);
	}

	public void test(){
		monthVipLimit.SetActive (true);
	}
}
