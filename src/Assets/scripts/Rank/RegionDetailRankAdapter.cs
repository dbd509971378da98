/*
 * Supplies the rows of a scrolling rank list. getView reuses a row object when one is passed in;
 * otherwise it instantiates the row prefab and stores an AreaRankHolder of the row's parts as the
 * row's tag. setViewContent then fills the row from the RankItemData at that index: it starts an
 * avatar download on the owning MonoBehaviour, highlights the local player's row and rebinds the
 * profile button. setData swaps in a new list, and getCount reports its size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;

public class RegionDetailRankAdapter : BaseAdapter
{
    ArrayList RegionRankDatas = null;
    GameObject RankItemObject = null;

    public Action<long, string> PlayerCenterClickAction;

    /// <summary>
    /// Owner that runs the avatar-download coroutines started in setViewContent.
    /// </summary>
    MonoBehaviour mBehaviour;

     Sprite manSprite;
     Sprite womanSprite;

    Texture default_Image;
    public RegionDetailRankAdapter(MonoBehaviour behaviour, GameObject itemObject)
    {
        mBehaviour = behaviour;

        RankItemObject = itemObject;
        RegionRankDatas = new ArrayList();

        default_Image = AssetsManager.LoadTexture2D("default_IMG");

        manSprite = AssetsManager.LoadSprite("odoko");
        womanSprite = AssetsManager.LoadSprite("ona");
    }
    public override FentevanGameObject getView(int index, FentevanGameObject itemObject)
    {

        RankItemData MyData = (RankItemData)RegionRankDatas[index];

        AreaRankHolder MyHolder;
        if (itemObject == null)
        {
            itemObject = new FentevanGameObject();
            GameObject gameObject = GameObject.Instantiate(RankItemObject) as GameObject;
            itemObject.setGameObject(gameObject);

            MyHolder = new AreaRankHolder(itemObject.getGameObject());
            itemObject.setTag(MyHolder);
        }
        else
        {
            MyHolder = (AreaRankHolder)itemObject.getTag();

            if (MyHolder != null)
            {
                // A recycled row still shows its last player's avatar, and clearing it stops that
                // face from showing until the new download or the default texture replaces it.
                MyHolder.HeadIcon.texture = null;
            }
        }

        setViewContent(MyData, MyHolder, index);

        return itemObject;
    }

    void setViewContent(RankItemData data, AreaRankHolder holder, int position)
    {

        // Rows with no URL, or with a URL that Methods.isLegalHeadUrl rejects, get default_Image
        // instead of a download.
        if (data.PlayerHeadUrl != null && Methods.isLegalHeadUrl(data.PlayerHeadUrl))
        {
            mBehaviour.StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(data.PlayerHeadUrl, holder.HeadIcon));
        }
        else
        {
            holder.HeadIcon.texture = default_Image;
        }

        // The local player's row gets every text wrapped in the same highlight colour; while
        // UserInfo is null, no row is highlighted.
        if (Variables.UserInfo != null && data.PlayerId == Variables.UserInfo.userId)
        {
            holder.ItemOrder.text = "<color=#fca22a>"+data.PlayerRank.ToString()+"</color>";
            holder.Name.text = "<color=#fca22a>"+data.PlayerName + "</color>";
            holder.HighestScore.text = "<color=#fca22a>综合分：" + data.PlayerScore.ToString()+ "</color>";
            holder.Level.text = "<color=#fca22a>" + data.PlayerLevel + "</color>";
        }
        else
        {
            holder.ItemOrder.text = data.PlayerRank.ToString();
            holder.Name.text = data.PlayerName;
            holder.HighestScore.text = "综合分：" + data.PlayerScore.ToString();
        holder.Level.text = data.PlayerLevel;
        }

        // Gender values other than Man or Woman hide the icon, which matters for recycled rows
        // that showed an icon before.
        if(data.playerGender == PublicDataType.Man)
        {
            holder.SexIcon.gameObject.SetActive(true);
            holder.SexIcon.sprite = manSprite;
        }
        else if (data.playerGender == PublicDataType.Woman)
        {
            holder.SexIcon.gameObject.SetActive(true);
            holder.SexIcon.sprite = womanSprite;
        }
        else
        {
            holder.SexIcon.gameObject.SetActive(false);
        }

        // Buttons are reused along with their rows, so old listeners are removed first; without
        // this, one click would fire once for every player the row has shown. The lambda captures
        // this row's data.
        holder.PlayerCenterBtn.onClick.RemoveAllListeners();
        holder.PlayerCenterBtn.onClick.AddListener(() =>
        {
            PlayerCenterClickAction(data.PlayerId, data.PlayerName);
        });
    }

    public override int getCount()
    {
        if (RegionRankDatas == null)
        {
            return 0;
        }
        return RegionRankDatas.Count;
    }

    /// <summary>
    /// Keeps the caller's list by reference, so later changes to that list show up on the next
    /// getView.
    /// </summary>
    public void setData(ArrayList dataList)
    {
        RegionRankDatas = dataList;
        notifyDataSetChanged();
    }

    class AreaRankHolder
    {

        public Text ItemOrder;

        public RawImage HeadIcon;
        public Image SexIcon;

        public Text Name;
        public Text Level;
        public Text HighestScore;

        public Button PlayerCenterBtn;
    
        /// <summary>
        /// Finds the row's parts by the tag of each child returned from Methods.getChildGameObject.
        /// Children with other tags are ignored, and a part whose tag never appears stays null.
        /// </summary>
        public AreaRankHolder(GameObject gameObject)
        {
 
            List<GameObject> childList = Methods.getChildGameObject(gameObject);

            for (int i = 0; i < childList.Count; i++)
            {
                GameObject child = childList[i];

                switch (child.tag)
                {
                    case "ListOrder":
                      ItemOrder = child.GetComponent<Text>();
                    break;
                    case "HeadImage":
                        HeadIcon= child.GetComponentInChildren<RawImage>();
                        PlayerCenterBtn = child.GetComponent<Button>();
                        // Requires a child named FriendSex under the head image object.
                        SexIcon = child.transform.Find("FriendSex").GetComponent<Image>();
                        break;
                    case "RankAreaShort":
                     child.SetActive(false);
                    break;
                    case "InfoArea":
                    // Relies on the info area holding at least three Text components in hierarchy
                    // order: name, level, then score.
                    Text[] feildtextArray = child.GetComponentsInChildren<Text>();
                    Name = feildtextArray[0];
                    Level = feildtextArray[1];
                    HighestScore = feildtextArray[2];
                    break;
                }
            }
        }
    }
}
