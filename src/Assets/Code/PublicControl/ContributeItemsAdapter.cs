using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Binds contribution records to recycled list item views.
/// </summary>
public class ContributeItemsAdapter : BaseAdapter {

	public event EventHandler<ContributeItemArgs> ItemClicked;

	public class ContributeItemArgs : EventArgs
	{
		public ContributeDetailObject detail { get; set; }
		public string pageTitle { get; set; }
		public int pageAduit { get; set; }
		public string pageContent { get; set; }
	}

	ArrayList itemList;
	GameObject itemPrefab;
	ContributeStartPageController mBehaviour;

	public ContributeItemsAdapter(GameObject itemObject, ContributeStartPageController behaviour){
		itemPrefab = itemObject;
		mBehaviour = behaviour;
	}

	/// <summary>
	/// A new view gets its holder stored in the tag, and a reused view reads it back from there.
	/// </summary>
	public override FentevanGameObject getView (int index, FentevanGameObject itemObject)
	{
		ContributeItemData data = (ContributeItemData)itemList [index];
		ContributeItemHolder holder;
		if (  itemObject == null){
			itemObject = new FentevanGameObject();
			itemObject.setGameObject(UnityEngine.Object.Instantiate(itemPrefab) as GameObject);

			holder = new ContributeItemHolder(itemObject.getGameObject());
			itemObject.setTag(holder);
		} else {
			holder = (ContributeItemHolder)itemObject.getTag();
		}
		setViewContent(data, holder, index);
		return itemObject;
	}

	private void setViewContent(ContributeItemData data, ContributeItemHolder holder, int position)
	{
		holder.submitTime.text = data.CreateTime;
		holder.subjectDescribe.text = Methods.GetCompressString (data.QuestionDetailInfo.Question);
		// A top topic that is not in the map falls back to the TopicNogame icon.
		SetSubjectIcon (holder.TopicImage, PublicDataType.getIdByTheme.ContainsKey (data.TopTopic) ? PublicDataType.getIdByTheme [data.TopTopic] : PublicDataType.TopicNogame);
		holder.noticeSpot.gameObject.SetActive (0 == data.ViewState);
		
		switch ( data.AuditState ){
			// Items still being audited never show the notice spot.
			case PublicDataType.Auditing: holder.audit.text = "审核中";
				holder.noticeSpot.gameObject.SetActive (false);
				break;
			case PublicDataType.AuditSuccess: holder.audit.text = "已通过";
				break;
			case PublicDataType.AuditFail: holder.audit.text = "未通过";
				break;
			default: holder.audit.text = "error";
				break;
		}
		
		ContributeItemArgs args = new ContributeItemArgs();
		
		args.detail = data.QuestionDetailInfo;
		args.pageTitle = data.TopTopic + ":" + data.SencondTopic;
		args.pageAduit = data.AuditState;
		args.pageContent = data.Content;
		// Views are reused, so old listeners must be removed or a click would also fire handlers
		// of earlier items.
		holder.responseArea.onClick.RemoveAllListeners();
		holder.responseArea.onClick.AddListener( () => {
			holder.noticeSpot.gameObject.SetActive(false);
			// For items not in auditing, a click also tells the server about the item. The result
			// is only logged.
			if (data.AuditState != PublicDataType.Auditing) {
				mBehaviour.StartCoroutine(ServiceProvider.ModifyContributionQuestion (data.QuestionId, (JsonData result) => {
					int errorCode = int.Parse(result["errorCode"].ToString());
					string errorMessage = result["errorMsg"].ToString();
					if (errorCode == 0) {
						Debug.Log("Modified");
					}
				}));
			}
			// Invoke throws when ItemClicked has no subscriber.
			ItemClicked.Invoke(this, args);
		});
	}

	private void SetSubjectIcon(Image icon, long type)
	{
		Sprite sprite = null;
		switch (type)
		{
		case PublicDataType.TopicArt:
			sprite = mBehaviour.SubjectArtSprite;
			break;
		case PublicDataType.TopicEntertainment:
			sprite = mBehaviour.SubjectEntertainmentSprite;
			break;
		case PublicDataType.TopicGeography:
			sprite = mBehaviour.SubjectGeographySprite;
			break;
		case PublicDataType.TopicHistory:
			sprite = mBehaviour.SubjectHistorySprite;
			break;
		case PublicDataType.TopicScience:
			sprite = mBehaviour.SubjectScienceSprite;
			break;
		case PublicDataType.TopicSport:
			sprite = mBehaviour.SubjectSportSprite;
			break;
		case PublicDataType.TopicNogame:
			sprite = mBehaviour.SubjectNogameSprite;
			break;
		}
		// A type with no matching sprite keeps the icon's current sprite.
		if (sprite != null)
		{
			icon.sprite = sprite;
		}
	}

	public override int getCount ()
	{
		if (itemList == null) return 0;
		return itemList.Count;
	}

	public void setData(ArrayList dataList){
		itemList = dataList;
		notifyDataSetChanged ();
	}


	private class ContributeItemHolder
	{
		public Button responseArea;
		public Text subjectDescribe;
		public Text submitTime;
		public Text audit;
		public Image noticeSpot;
		public Image TopicImage;

		/// <summary>
		/// The prefab must have a "Content" child. A Button is added to it if it has none.
		/// </summary>
		public ContributeItemHolder(GameObject gameObject)
		{
			responseArea = gameObject.transform.Find ("Content").GetComponent<Button> ();
			if (null == responseArea) {
				responseArea = gameObject.transform.Find ("Content").gameObject.AddComponent<Button>();
			}

			TopicImage = gameObject.transform.Find("Content/TopTopicArea").GetComponent<Image>();
			subjectDescribe = gameObject.transform.Find("Content/QuestionName").GetComponent<Text>();
			submitTime = gameObject.transform.Find("Content/CreateTime").GetComponent<Text>();
			audit = gameObject.transform.Find("Content/AuditState").GetComponent<Text>();
			noticeSpot = gameObject.transform.Find("Content/NoticeSpot").GetComponent<Image>();
		}
	}
}
