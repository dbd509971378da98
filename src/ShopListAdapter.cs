/*
 * Supplies shop rows to a ListView: it holds the parsed ShopItemData list, builds a row from the
 * prefab or reuses a recycled one through a holder stored as its tag, and fills count, price and
 * badge. Badge sprites come from the owning ShopController, and the first-buy flag toggles a
 * marker on gold rows. Each row's price button raises ItemClicked with that row's product id,
 * count and price, which ShopController subscribes to.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using System;

/// <summary>
/// One store row as strings; attachNum is filled only for strength items.
/// </summary>
public class ShopItemData
{
	public string productIdNum;
	public string attachNum;
	public string countNum;
	public string priceNum;
}


public class ShopListAdapter : BaseAdapter
{
	private ArrayList dataList;
	private GameObject ShopItemObject;
	private ShopController shopController;
	private int shopType;
	private bool isFirstBuy;
	class ShopListHolder
	{
		public Text  count;
		public Text  price;
		public Text  productId;
		public Image  strengthIcon;
		public Button priceButton;
		public Image FirstPhase;


		/// <summary>
		/// Components are found by order among the prefab's children: the sixth Image is the badge,
		/// the first and third Text are count and price, and the first Button buys. Gold rows also
		/// need a child named FirstParse.
		/// </summary>
		public ShopListHolder(GameObject gameObject,int shopType)
		{
			// 刚开始找到每个物件内部组件
			strengthIcon = gameObject.GetComponentsInChildren<Image> () [5];
			count = gameObject.GetComponentsInChildren<Text> () [0];

			price = gameObject.GetComponentsInChildren<Text> () [2];
			priceButton = gameObject.GetComponentsInChildren<Button>()[0];

			if(shopType == 1){
				FirstPhase = gameObject.transform.Find("FirstParse").GetComponent<Image>();	
			}
		}		
	}

	public ShopListAdapter(GameObject item,int type,ShopController controller)
	{
		ShopItemObject = item;
		shopType = type;
		shopController = controller;
	}

	public class ShopItemTiggerArgs : EventArgs
	{ 
		public string itemId { get; set; }
		public string itemCount { get; set; }
		public string itemPrice{get;set;}
	}

	public event EventHandler<ShopItemTiggerArgs> ItemClicked;
	
	public void setFirstBuy(bool first_pay){
		isFirstBuy = first_pay;
	}

	public override FentevanGameObject getView (int index, FentevanGameObject itemObject)
	{
		ShopItemData data = (ShopItemData)dataList[index];
		ShopListHolder holder;

		// A null view is built from the prefab with a new holder stored as its tag; a recycled
		// view reuses its holder.
		if (itemObject == null) {
			itemObject = new FentevanGameObject();
			itemObject.setGameObject(GameObject.Instantiate(ShopItemObject) as GameObject);
			holder = new ShopListHolder(itemObject.getGameObject (),shopType);
			itemObject.setTag(holder);
		} else {
			holder = (ShopListHolder)itemObject.getTag();
		}

		setViewContent (data, holder, index);
		return itemObject;
	}


	private void  setViewContent(ShopItemData data,ShopListHolder holder, int position) {
		//首充按钮是否显示
		if(isFirstBuy && shopType == 1){
			holder.FirstPhase.gameObject.SetActive(true);
		}else if (shopType == 1) {
			holder.FirstPhase.gameObject.SetActive(false);
		}

		// Re-enabled on every bind since a recycled row may have hidden it; values with no case
		// keep the previous sprite.
		holder.strengthIcon.enabled = true;
		if (shopType == 0) {
			switch (data.attachNum) {
			case "0":holder.strengthIcon.enabled = false;break;
			case "5":holder.strengthIcon.sprite = shopController.discount_5;break;
			case "6":holder.strengthIcon.sprite = shopController.discount_6;break;
			case "7":holder.strengthIcon.sprite = shopController.discount_7;break;
			case "8":holder.strengthIcon.sprite = shopController.discount_8;break;
			case "9":holder.strengthIcon.sprite = shopController.discount_9;break;
			default:break;
			}
		} else {
			// Gold rows pick the badge by price string, for example "25" uses addMoreGold[2] and
			// "1" hides it.
			switch (data.priceNum) {
			case "1":holder.strengthIcon.enabled = false;break;
			case "6":holder.strengthIcon.sprite = shopController.addMoreGold[0];break;
			case "12":holder.strengthIcon.sprite = shopController.addMoreGold[1];break;
			case "25":holder.strengthIcon.sprite = shopController.addMoreGold[2];break;
			case "50":holder.strengthIcon.sprite = shopController.addMoreGold[3];break;
			case "108":holder.strengthIcon.sprite = shopController.addMoreGold[4];break;
			default:break;
			}
		}
		holder.count.text = "X  " + data.countNum;
		holder.price.text = data.priceNum.ToString();


		// Recycled rows would otherwise keep the old listener and also raise clicks for the
		// previous item.
		holder.priceButton.onClick.RemoveAllListeners();
		holder.priceButton.onClick.AddListener(
						 delegate() {
							ShopItemTiggerArgs eventArgs = new ShopItemTiggerArgs();
							eventArgs.itemId = data.productIdNum;
							eventArgs.itemCount = data.countNum;
							eventArgs.itemPrice = data.priceNum;
							ItemClicked(this,eventArgs);
							}
						);

	}

	public override int getCount()
	{
		if (dataList == null) {
			return 0;
		}
		return dataList.Count;
	}
	
	public void setData(ArrayList idataList)
	{
		// Null or empty lists are ignored, so the previous rows stay.
		if (idataList != null && idataList.Count > 0) {
			dataList = idataList;
			notifyDataSetChanged();
		}
	}


}
