/*
 * Fills the rows of the list of running team battles. getView creates or reuses a prefab row,
 * keeps its UI references in a BattleItemHolder tagged onto the row, and then calls
 * setViewContent. setViewContent writes the icon, name, remaining time and start time for a
 * BattleUnderwayData item. A click on a row raises ItemClicked with a BattleUnderwayEventArgs that
 * was built when the row was bound. The four type icons are loaded once in the constructor and
 * shared by all rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleUnderwayAdapter : BaseAdapter {
	
	/// <summary>
	/// Small holder class represents reference of UI elements in the item object.
	/// </summary>
	private class BattleItemHolder {
		public Image BattleHeadImage;
		public Text BattleName;
		public Text BattleRestTime;
		public Text BattleCreateTime;
		public Button ClickArea;
		
		public BattleItemHolder(GameObject gameObject) {
			// The click target is the Button on the row's root object; the other fields come from
			// tagged children and stay null if no tag matches.
			this.ClickArea = gameObject.GetComponent<Button>();
			List<GameObject> childList = Methods.getChildGameObject(gameObject);
			
			for(int i = 0;i < childList.Count;i++) {
				GameObject child = childList[i];
				switch(child.tag){
				case "TeamBattleUnderwayHead":
					this.BattleHeadImage = child.GetComponent<Image>();
					break;
				case "TeamBattleUnderwayName":
					this.BattleName = child.GetComponent<Text>();
					break;
				case "TeamBattleUnderwayRestTime":
					this.BattleRestTime = child.GetComponent<Text>();
					break;
				case "TeamBattleUnderwayCreateTime":
					this.BattleCreateTime = child.GetComponent<Text>();
					break;
				}
			}
		}
	}

	private ArrayList BattleDataList;
	private GameObject BattleItemPrefab;

	/// <summary>
	/// Raised when a row is clicked; it is invoked without a null check, so a handler must be
	/// subscribed before the list can be clicked.
	/// </summary>
	public event System.EventHandler<BattleUnderwayEventArgs> ItemClicked;
	public class BattleUnderwayEventArgs : System.EventArgs {
		public long ExamineId{get;set;}
		public int  Status{get;set;}
		public int  Battletype{get;set;}
		public string BattleName{get;set;}
		public bool IsWaitOpponent{get;set;}
		public BattleUnderwayEventArgs() {
			
		}
	}

	
	/// <summary>
	/// Initializes a new instance of the <see cref="BattleUnderwayAdapter"/> class.
	/// </summary>
	/// <param name="itemObject">item prefab.</param>
	public BattleUnderwayAdapter(GameObject itemObject)
	{
		this.BattleItemPrefab = itemObject;

		this.SuperScholarIcon = AssetsManager.LoadSprite("TeamBattle_UnderwayFresh");
		this.LearnGodIcon = AssetsManager.LoadSprite("TeamBattle_UnderwayDoctor");
		this.ProfessorIcon = AssetsManager.LoadSprite("TeamBattle_UnderwayProfessor");
		this.FriendChallengeIcon = AssetsManager.LoadSprite("team_battle_tofriend");
	}

	/// <summary>
	/// get and return item view.
	/// </summary>
	/// <param name="index">item view index.</param>
	/// <param name="itemObject">item old view object to be reused.</param>
	/// <returns>New item view or reuse old item view.</returns>
	public override FentevanGameObject getView(int index, FentevanGameObject itemObject)
	{
		BattleItemHolder holder;
		
		// The item is cast to BattleUnderwayData, so SetData must receive only that type, and the
		// index must be below getCount().
		BattleUnderwayData battleData = (BattleUnderwayData)(this.BattleDataList[index]);
		if(itemObject == null) {
			itemObject = new FentevanGameObject();
			itemObject.setGameObject(GameObject.Instantiate(BattleItemPrefab) as GameObject);
			holder = new BattleItemHolder(itemObject.getGameObject());
			itemObject.setTag(holder);
		}else {
			holder = (BattleItemHolder)itemObject.getTag();
		}
		
		this.setViewContent(battleData,holder,index);
		return itemObject;
	}

	private Sprite SuperScholarIcon;
	private Sprite LearnGodIcon;
	private Sprite ProfessorIcon;
	private Sprite FriendChallengeIcon;

	private void setViewContent(BattleUnderwayData data,BattleItemHolder holder,int position) {
		
		string battleName = string.Empty;
		// An ExamineType outside the four cases leaves the name empty and keeps whatever sprite a
		// reused row already had.
		switch(data.ExamineType) {

		case PublicDataType.SUPER_SCHOLAR_TYPE:
			holder.BattleHeadImage.sprite = SuperScholarIcon;
			battleName = "学霸场";
			break;
			
		case PublicDataType.LEARN_GOD_TYPE:
			holder.BattleHeadImage.sprite = LearnGodIcon;
			battleName = "学神场";
			break;

		case PublicDataType.PROFESSOR_TYPE:
			holder.BattleHeadImage.sprite = ProfessorIcon;
			battleName = "叫兽场";
			break;
		case PublicDataType.FRIEND_CHALLENGE_TYPE:
			holder.BattleHeadImage.sprite = FriendChallengeIcon;
			battleName = "挑战好友";
			break;
		}

		holder.BattleName.text = battleName;

		//计算剩余时间
		long restTime = Methods.GetRestMinutes(data.CreateTime);

		// Minutes are derived from CreateTime. For example, 12 shows the remaining-time text with
		// 12, while 0 or less shows the waiting text instead and marks the row as waiting for its
		// opponent.
		if(restTime > 0) {
			holder.BattleRestTime.text = string.Format("剩余时间：{0}分钟",restTime);
		}else {
			holder.BattleRestTime.text = "等待答题中的小伙伴";
		}


		holder.BattleCreateTime.text = "开始时间:" + Methods.FormatTimeByMillisecond(data.CreateTime) ;

		// The arguments are built when the row is bound, not when it is clicked, so IsWaitOpponent
		// reflects the remaining time at the row's last redraw.
		BattleUnderwayEventArgs args = new BattleUnderwayEventArgs();
		args.ExamineId = data.ExamineId;
		args.Status = data.Status;
		args.BattleName = battleName;
		args.Battletype = data.ExamineType;
		args.IsWaitOpponent = restTime <= 0;
		// Clearing listeners keeps a reused row from also raising ItemClicked with the arguments
		// of earlier items.
		holder.ClickArea.onClick.RemoveAllListeners();
		holder.ClickArea.onClick.AddListener(() => 
		                                     {
			ItemClicked(this,args);
		});
	}

	public override int getCount()
	{
		return BattleDataList == null ? 0 : this.BattleDataList.Count;
	}

	/// <summary>
	/// Null is stored as it is, which makes getCount return 0 and empties the list.
	/// </summary>
	public void SetData(ArrayList dataList) {
		this.BattleDataList = dataList;
		this.notifyDataSetChanged();
	}



}
