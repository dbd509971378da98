/*
 * Fills the rows of a team battle detail ranking list. The list view asks getView for a row, and
 * getView builds or reuses a prefab instance, stores a FriendRankHolder of its UI references as
 * the row's tag, and passes the data item to setViewContent. Data arrives through SetData as an
 * ArrayList of TeamBattleDetailRankData. The controller given to the constructor runs the avatar
 * download coroutines and supplies the gender sprites. Clicks on an avatar go out through
 * PlayerCenterClickAction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class DetailFriendRankAdapter : BaseAdapter {
	
	private ArrayList BattleDataList;
	private GameObject BattleItemPrefab;


	/// <summary>
	/// Avatar download coroutines are started on this controller, and its manSprite and womanSprite
	/// are used for each row's gender icon.
	/// </summary>
	private BattleDetailPageController controller;


	#region [Life cycle]

	/// <summary>
	/// Initializes a new instance of the <see cref="DetailFriendRankAdapter"/> class.
	/// </summary>
	/// <param name="itemObject">Item object.</param>
	public DetailFriendRankAdapter(GameObject itemObject,BattleDetailPageController control) 
	{
		this.BattleItemPrefab = itemObject;

		this.controller = control;
	}
	
	#endregion

	#region [Overrides]
	/// <summary>
	/// get and return item view.
	/// </summary>
	/// <param name="index">item view index.</param>
	/// <param name="itemObject">item old view object to be reused.</param>
	/// <returns>New item view or reuse old item view.</returns>
	public override FentevanGameObject getView(int index, FentevanGameObject itemObject)
	{
		FriendRankHolder holder;

		// The index must lie between 0 and getCount() - 1, and the item is cast to
		// TeamBattleDetailRankData, so SetData must receive only that type.
		TeamBattleDetailRankData battleData = (TeamBattleDetailRankData)(this.BattleDataList[index]);
		
		if(itemObject == null) {
			itemObject = new FentevanGameObject();
			itemObject.setGameObject(GameObject.Instantiate(BattleItemPrefab) as GameObject);

			holder = new FriendRankHolder(itemObject.getGameObject());
			itemObject.setTag(holder);
		}else {
			holder = (FriendRankHolder)itemObject.getTag();
			// Clears the avatar left by the row's previous player so that it is not shown until
			// the new image is applied.
			holder.PlayerHead.texture = null;
		}
		
		this.setViewContent(battleData,holder,index);
		
		return itemObject;
	}

	/// <summary>
	/// Gets the count.
	/// </summary>
	/// <returns>The count.</returns>
	public override int getCount()
	{
		return BattleDataList == null ? 0 : this.BattleDataList.Count;
	}

	#endregion

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="dataList">Data list.</param>
	public void SetData(ArrayList dataList) {
		
		// A null or empty list is ignored: the previous data stays and notifyDataSetChanged is not
		// called, so SetData cannot empty this adapter.
		if(dataList != null && dataList.Count > 0) {
			this.BattleDataList = dataList;
			this.notifyDataSetChanged();
		}
	}

	/// <summary>
	/// Receives the player id and name when a row's avatar is clicked; it is invoked without a null
	/// check, so the owner must assign it before rows can be clicked.
	/// </summary>
	public System.Action<long,string> PlayerCenterClickAction;
	

	#region [Inner class]
	/// <summary>
	/// Small holder class represents reference of UI elements in the item object.
	/// </summary>
	private class FriendRankHolder {

		public Text ItemOrder;
		public RawImage PlayerHead;
		public Image PlayerSexIcon;
		public Image PlayerMaskIcon;
		public Text PlayerName;
		public Text PlayerLevel;
		public Text PlayerScore;
		public Button headClickArea;
		
		public FriendRankHolder(GameObject gameObject) {

		// Each field is matched by the tag of a returned child; a field stays null if no child
		// carries its tag, and setViewContent then fails on it.
		List<GameObject> childList = Methods.getChildGameObject(gameObject);
			
		for(int i = 0;i < childList.Count;i++) {
			GameObject child = childList[i];
			
			switch(child.tag) {

			case "TeamBattleDetailOrder":
				this.ItemOrder = child.GetComponent<Text>();
				break;
			case "TeamBattleDetailHeadArea":
				this.headClickArea = child.GetComponent<Button>();
				// The avatar image, mask icon and gender icon are found by fixed paths below the
				// head area, so renaming those prefab children breaks this lookup.
				this.PlayerHead = child.transform.Find("FriendHeadMask/RawImage").GetComponent<RawImage>();
				this.PlayerMaskIcon = child.transform.Find("FriendHeadMask/FriendHead").GetComponent<Image>();
				this.PlayerSexIcon = child.transform.Find("FriendSex").GetComponent<Image>();
				break;
			case "TeamBattleDetailName":
				this.PlayerName = child.GetComponent<Text>();
				break;
			case "TeamBattleDetailLevel":
				this.PlayerLevel = child.GetComponent<Text>();
				break;
			case "TeamBattleDetailScore":
				this.PlayerScore = child.GetComponent<Text>();
				break;
			}
		}
		}
	}
	#endregion

	/// <summary>
	/// Sets the view content.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="holder">Holder.</param>
	/// <param name="position">Position.</param>
	private void setViewContent(TeamBattleDetailRankData data,FriendRankHolder holder,int position) {

		controller.StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(data.PlayerHeadUrl, holder.PlayerHead, holder.PlayerMaskIcon));
		
		// The current user's row wraps all four texts in a rich-text colour tag; the rank is
		// position + 1, so index 0 shows 1.
		if(Variables.UserInfo != null && data.PlayerId == Variables.UserInfo.userId) {
			holder.ItemOrder.text = System.String.Format("<color=#fca22a>{0}</color>",(position + 1));
			holder.PlayerName.text = System.String.Format("<color=#fca22a>{0}</color>",data.PlayerName);
			holder.PlayerLevel.text = System.String.Format("<color=#fca22a>{0}</color>",data.PlayerLevel);
			holder.PlayerScore.text = System.String.Format("<color=#fca22a>{0}</color>",data.PlayerScore);

		}else {
			holder.PlayerName.text = data.PlayerName;
			holder.ItemOrder.text = (position + 1).ToString();
			holder.PlayerLevel.text = data.PlayerLevel;
			holder.PlayerScore.text = data.PlayerScore.ToString();
		}
		


		// Any gender other than PublicDataType.Man gets the woman sprite.
		if(data.PlayerGender == PublicDataType.Man) {
			holder.PlayerSexIcon.sprite = this.controller.manSprite;
		}else {
			holder.PlayerSexIcon.sprite = this.controller.womanSprite;
		}



		// Rows are reused, so old listeners are removed first; otherwise a click would also fire
		// for every player the row showed before.
		holder.headClickArea.onClick.RemoveAllListeners();
		holder.headClickArea.onClick.AddListener(()=>
		                                         {
			PlayerCenterClickAction(data.PlayerId,data.PlayerName);
		});
	}
	
}
