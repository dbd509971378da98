using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using LitJson;

public class ThemeSelectItemsAdapter : BaseAdapter
{
    public class ItemArgs : EventArgs
    {
        public long TopicId { get; set; }
        public string TopicName { get; set; }
    }

    private ArrayList itemList;
    private GameObject itemPrefab;
    public event EventHandler<ItemArgs> ItemClicked;

    public ThemeSelectItemsAdapter(MonoBehaviour behaviour, GameObject itemObject)
        : base(behaviour)
    {
        itemPrefab = itemObject;
    }

    public override FentevanGameObject getView(int index, FentevanGameObject itemObject)
    {
        ThemeSelectItemHolder holder;
        ThemeSelectItemData itemData = (ThemeSelectItemData)itemList[index];
        if (itemObject == null)
        {
            itemObject = new FentevanGameObject();
            itemObject.setGameObject((GameObject)UnityEngine.Object.Instantiate(itemPrefab));
            holder = new ThemeSelectItemHolder(itemObject.getGameObject());
            itemObject.setTag(holder);
        }
        else
        {
            holder = (ThemeSelectItemHolder)itemObject.getTag();
        }

        setViewContent(itemData, holder, index);

        return itemObject;
    }

    private class ThemeSelectItemHolder
    {
        public Button responseArea;
        public Text topicName;
        public RawImage topicPhoto;
        public Image noticeSpot;

        public ThemeSelectItemHolder(GameObject gameObject)
        {
            responseArea = gameObject.transform.Find("TopicContent").GetComponent<Button>();
            if(null == responseArea)
            {
                responseArea = gameObject.transform.Find("TopicContent").gameObject.AddComponent<Button>();
            }
            topicName = gameObject.transform.Find("TopicContent/TopicName").GetComponent<Text>();
            Transform tf = gameObject.transform.Find("TopicContent/TopicIcon");
            if (tf != null)
            {
                topicPhoto = tf.GetComponent<RawImage>();
            }
        }
    }

    private void setViewContent(ThemeSelectItemData data, ThemeSelectItemHolder holder, int position)
    {
        ItemArgs args = new ItemArgs();
        args.TopicId = data.TopicId;
        args.TopicName = data.TopicName;
        UnityAction eventCallback = () => { ItemClicked(this, args); };
        holder.responseArea.onClick.RemoveAllListeners();
        holder.responseArea.onClick.AddListener(eventCallback);
        holder.topicName.text = data.TopicName;
        if (holder.topicPhoto != null)
        {
            behaviour.StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(data.TopicImageUrl, holder.topicPhoto));
        }
    }

    public override int getCount()
    {
        if (itemList == null)
        {
            return 0;
        }

        return itemList.Count;
    }

    public void setData(ArrayList dataList)
    {
        if (dataList != null && dataList.Count > 0)
        {
            this.itemList = dataList;
            this.notifyDataSetChanged();
        }
    }
}
