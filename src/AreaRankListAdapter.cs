/*
 * Binds AreaItemData rows to instantiated copies of a row prefab for a ListView. For each index,
 * getView either creates a row and caches its tagged child widgets in a holder stored as the
 * FentevanGameObject tag, or reuses a row and its holder. It then writes the rank, names and
 * score, and wires the row button to ItemClickAction with that row's region id and name. setData
 * replaces the list and asks the base adapter to refresh.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

public class AreaRankListAdapter : BaseAdapter
{
	class AreaRankHolder
	{
		public Text ItemOrder;
		public Text AreaShortName;
		public Text AreaName;
		public Text AreaScore;
		public Button AreaRankBtn;
		/// <summary>
		/// Finds widgets by tag. For "InfoArea", the first Text is the name and the second is the
		/// score. A tag that no child carries leaves its field null, and setViewContent would then
		/// throw.
		/// </summary>
		public AreaRankHolder(GameObject gameObject)
		{
			List<GameObject> objectList = Methods.getChildGameObject (gameObject);
			
			GameObject tmpGameObject;
			
			for(int i=0;i<objectList.Count;i++)
			{
				tmpGameObject = objectList[i];
				
				switch(tmpGameObject.tag)
				{
				case "ListOrder":
					
					ItemOrder = tmpGameObject.GetComponent<Text>();
					break;
				case "AreaFlag":
					
					AreaShortName = tmpGameObject.GetComponentsInChildren<Text>()[0];
					break;
				case "EntryButton":

					AreaRankBtn = tmpGameObject.GetComponent<Button>();
					break;
				case "InfoArea":
					Text[] texts = tmpGameObject.GetComponentsInChildren<Text>();
					AreaName = texts[0];
					AreaScore = texts[1];
					break;
				}
			}
		}
	}

	private ArrayList mAreaRankDataList;
	private GameObject mItemObject;

	public Action<string,string> ItemClickAction;

	public AreaRankListAdapter(GameObject areaRankItem)
	{
		mItemObject = areaRankItem;
	}

	public override FentevanGameObject getView(int index, FentevanGameObject itemObject) {

		AreaRankHolder viewHolder;

		AreaItemData itemData = (AreaItemData)mAreaRankDataList[index];

		// A null itemObject means no recycled row is available, so a new prefab copy and holder
		// are made. Otherwise the holder built earlier is read back from the tag.
		if (itemObject == null) {

			itemObject = new FentevanGameObject ();
			itemObject.setGameObject(GameObject.Instantiate(mItemObject) as GameObject);
			viewHolder = new AreaRankHolder(itemObject.getGameObject());
			itemObject.setTag(viewHolder);
		} else {
			viewHolder = (AreaRankHolder)itemObject.getTag();
		}

		setViewContent (itemData, viewHolder, index);

		return itemObject;
	}

	private void setViewContent(AreaItemData data,AreaRankHolder holder,int position)
	{
		// The displayed rank is the list position plus one, not a server rank: index 0 shows "1".
		holder.ItemOrder.text = (position+1).ToString ();
		holder.AreaShortName.text = data.AreaShortName;
		holder.AreaName.text = data.AreaName;
		// The score is truncated, not rounded: 1234.9 shows as 1234.
		holder.AreaScore.text = "综合分："+((int)data.AreaTotalScore).ToString ();

		// Rows are reused, so old listeners are removed first. Without this, one tap would fire
		// the click for every region the row has shown.
		holder.AreaRankBtn.onClick.RemoveAllListeners();
		holder.AreaRankBtn.onClick.AddListener(() => ItemClickAction(data.AreaId, data.AreaName));
	}

	/// <summary>
	/// Returns 0 before any data is set or after setData(null), so the list shows no rows.
	/// </summary>
	public override int getCount() {
		if (mAreaRankDataList == null) {
			return 0;
		}
		return mAreaRankDataList.Count;
	}

	public void setData(ArrayList dataList)
	{
		mAreaRankDataList = dataList;
		notifyDataSetChanged ();
	}
}
