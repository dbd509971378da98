/*
 * Fills the rows of the friend invitation list and limits the chosen friends to
 * PublicDataType.iMaxChallengFriend. getView creates or reuses a prefab row with a
 * ChallengeFriendHolder, and setViewContent binds a FriendItemData item and its click handlers to
 * it. Per-position selection lives in the controller's chooseArrayList, which setData resets. The
 * chosen ids live in the controller's InviteFriendIdList, which the ItemClicked subscriber keeps
 * up to date. When the chosen count reaches the limit, unchosen rows become non-interactive, and
 * they are enabled again when the count drops below it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class InviteFriendsAdapter : BaseAdapter
{
    /// <summary>
    /// Small holder class represents reference of UI elements in the item object.
    /// </summary>
    private class ChallengeFriendHolder
    {
        /// <summary>
        /// Friend id of the item currently bound to this row; it tells chosen rows from unchosen
        /// ones when interaction is switched.
        /// </summary>
        public long registID;

        public RawImage FriendHead;
        public Image FriendSexIcon;
        public Image PlayerMaskIcon;
        public Text FriendName;
        public Text FriendId;
        public Button FriendStateBtn;
        public Image FriendStateIsOn;
        public Button ClickArea;
        public Button headClickArea;

        public bool isReUse = false;

        public ChallengeFriendHolder(GameObject gameObject)
        {
            this.ClickArea = gameObject.GetComponent<Button>();
            List<GameObject> childList = Methods.getChildGameObject(gameObject);

            for (int i = 0; i < childList.Count; i++)
            {
                GameObject child = childList[i];
                switch (child.tag)
                {
                    case "TeamBattleChallengeHeadArea":
                        this.headClickArea = child.GetComponent<Button>();
                        this.FriendHead = child.transform.Find("FriendHeadBg/FriendHeadMask/RawImage").GetComponent<RawImage>();
                        this.PlayerMaskIcon = child.transform.Find("FriendHeadBg/FriendHeadMask/FriendHead").GetComponent<Image>();
                        this.FriendSexIcon = child.transform.Find("FriendSex").GetComponent<Image>();
                        break;
                    case "TeamBattleChallengeInfoArea":
                        this.FriendName = child.transform.Find("InviteFriendName").GetComponent<Text>();
                        this.FriendId = child.transform.Find("InviteFriendId").GetComponent<Text>();
                        break;
                    case "TeamBattleChallengeState":
                        this.FriendStateBtn = child.GetComponent<Button>();
                        this.FriendStateIsOn = child.transform.Find("Background/Checkmark").GetComponent<Image>();
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the state of the item.
        /// </summary>
        /// <param name="isOn">If set to <c>true</c> is on.</param>
        public void setIsClicked(bool isOn)
        {
            // Rows without a checkmark child are skipped instead of failing.
            if (this.FriendStateIsOn != null)
            {
                this.FriendStateIsOn.gameObject.SetActive(isOn);
            }
        }
    }

    public event System.EventHandler<ChallengeItemArgs> ItemClicked;
    public class ChallengeItemArgs : System.EventArgs
    {
        public long FriendId { get; set; }
        /// <summary>
        /// The selection state after the toggle, so true means the friend was just chosen.
        /// </summary>
        public bool isChoose;

        public ChallengeItemArgs()
        {

        }
    }

    private ArrayList ChallengeFriendList;
    private GameObject FriendPrefab;

    private InviteFriendsController controller;
    public System.Action<long, string> PlayerCenterClickAction;
    /// <summary>
    /// Every holder ever created is kept here, so setActiveAllHolder reaches all rows, including
    /// those bound to other positions.
    /// </summary>
    List<ChallengeFriendHolder> HoldList = new List<ChallengeFriendHolder>();

    /// <summary>
    /// Initializes a new instance of the <see cref="InviteFriendsAdapter"/> class.
    /// </summary>
    /// <param name="itemObject">item prefab.</param>
    public InviteFriendsAdapter(GameObject itemObject, InviteFriendsController Controller)
    {
        this.FriendPrefab = itemObject;

        this.controller = Controller;

    }

    /// <summary>
    /// get and return item view.
    /// </summary>
    /// <param name="index">item view index.</param>
    /// <param name="itemObject">item old view object to be reused.</param>
    /// <returns>New item view or reuse old item view.</returns>
    public override FentevanGameObject getView(int index, FentevanGameObject itemObject)
    {
        ChallengeFriendHolder holder;

        // The item is cast to FriendItemData, and the same index is used in chooseArrayList, so
        // both lists must have matching lengths.
        FriendItemData friendData = (FriendItemData)this.ChallengeFriendList[index];

        if (itemObject == null)
        {
            itemObject = new FentevanGameObject();
            itemObject.setGameObject(GameObject.Instantiate(FriendPrefab) as GameObject);

            holder = new ChallengeFriendHolder(itemObject.getGameObject());
            itemObject.setTag(holder);
            HoldList.Add(holder);
            holder.isReUse = false;
        }
        else
        {
            holder = (ChallengeFriendHolder)itemObject.getTag();
            // Reused rows get their checkmark, avatar and mask icon reset before rebinding so the
            // previous friend's state does not show.
            holder.setIsClicked(this.controller.chooseArrayList[index]);

            holder.FriendHead.texture = null;
            holder.PlayerMaskIcon.gameObject.SetActive(false);
        }

        this.setViewContent(friendData, holder, index);
        return itemObject;
    }

    private void setViewContent(FriendItemData data, ChallengeFriendHolder holder, int position)
    {
        controller.StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(data.headUrl, holder.FriendHead));

        // friendId must be a numeric string, because long.Parse throws otherwise here and again in
        // the click handlers.
        holder.registID = long.Parse(data.friendId);
        holder.FriendName.text = data.friendName;

        holder.FriendId.text = "ID:" + data.friendId;

        holder.setIsClicked(this.controller.chooseArrayList[position]);

        // Gender is compared as a string against the text form of PublicDataType.Man; anything
        // else gets the woman sprite.
        if (data.friendGender == PublicDataType.Man.ToString())
        {
            holder.FriendSexIcon.sprite = this.controller.manSprite;
        }
        else
        {
            holder.FriendSexIcon.sprite = this.controller.womanSprite;
        }

        holder.ClickArea.onClick.RemoveAllListeners();
        holder.ClickArea.onClick.AddListener(() =>
        {
            // The count is read before and after ItemClicked, so the subscriber must add or remove
            // the id in InviteFriendIdList for the limit logic to see the change.
            int lastcount = controller.InviteFriendIdList.Count;
            this.controller.chooseArrayList[position] = !this.controller.chooseArrayList[position];
            holder.setIsClicked(this.controller.chooseArrayList[position]);
            ChallengeItemArgs args = new ChallengeItemArgs();
            args.FriendId = long.Parse(data.friendId);
            args.isChoose = this.controller.chooseArrayList[position];
            ItemClicked(this, args);
            int NewCount = controller.InviteFriendIdList.Count;

            // Rows are toggled only when the count crosses the limit. With a limit of 3, going
            // from 2 to 3 chosen disables the unchosen rows, going from 3 to 2 enables them, and
            // going from 1 to 2 changes nothing.
            if (NewCount == PublicDataType.iMaxChallengFriend && lastcount < PublicDataType.iMaxChallengFriend)
            {
                //change the state of all of the player which chosen.
                this.setActiveAllHolder(false);
            }
            else if (NewCount < PublicDataType.iMaxChallengFriend && lastcount == PublicDataType.iMaxChallengFriend)
            {
                this.setActiveAllHolder(true);
            }
        });

        holder.FriendStateBtn.onClick.RemoveAllListeners();
        // The checkbox button repeats the row click logic, so the two handlers must be changed
        // together.
        holder.FriendStateBtn.onClick.AddListener(() =>
        {
            int lastcount = controller.InviteFriendIdList.Count;
            this.controller.chooseArrayList[position] = !this.controller.chooseArrayList[position];
            holder.setIsClicked(this.controller.chooseArrayList[position]);
            ChallengeItemArgs args = new ChallengeItemArgs();
            args.FriendId = long.Parse(data.friendId);
            args.isChoose = this.controller.chooseArrayList[position];
            ItemClicked(this, args);

            int NewCount = controller.InviteFriendIdList.Count;
            UnityEngine.Debug.Log(controller.InviteFriendIdList.Count);

            if (NewCount == PublicDataType.iMaxChallengFriend && lastcount < PublicDataType.iMaxChallengFriend)
            {
                //change the state of all of the player which chosen.
                this.setActiveAllHolder(false);
            }
            else if (NewCount < PublicDataType.iMaxChallengFriend && lastcount == PublicDataType.iMaxChallengFriend)
            {
                this.setActiveAllHolder(true);
            }
        });

        // Rows bound after the limit is reached are disabled here unless their friend is already
        // chosen; chosen rows stay clickable so they can be deselected.
        if (controller.InviteFriendIdList.Count >= PublicDataType.iMaxChallengFriend && !controller.InviteFriendIdList.Contains(holder.registID))
        {
            holder.ClickArea.interactable = false;
            holder.FriendStateBtn.interactable = false;
        }
        else
        {
            holder.ClickArea.interactable = true;
            holder.FriendStateBtn.interactable = true;
        }

        holder.headClickArea.onClick.RemoveAllListeners();
        holder.headClickArea.onClick.AddListener(() =>
        {
            // Invoked without a null check, so the owner must assign PlayerCenterClickAction
            // before avatars can be clicked.
            PlayerCenterClickAction(long.Parse(data.friendId), data.friendName);
        });
    }

    public void setActiveAllHolder(bool changeflag)
    {
        foreach (ChallengeFriendHolder holder in HoldList)
        {
            // Chosen rows are left untouched so they can still be deselected; only unchosen rows
            // get the new interactable state.
            if (!controller.InviteFriendIdList.Contains(holder.registID))
            {
                holder.ClickArea.interactable = changeflag;
                holder.FriendStateBtn.interactable = changeflag;
            }
        }
    }

    /// <summary>
    /// Gets the count.
    /// </summary>
    /// <returns>The count.</returns>
    public override int getCount()
    {
        return this.ChallengeFriendList == null ? 0 : this.ChallengeFriendList.Count;
    }

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="dataList">Data list.</param>
    public void setData(ArrayList dataList)
    {
        // The controller's selection list is reset first, even for a null or empty list. In that
        // case count 0 is passed while the old rows and data stay in place.
        this.controller.SetChooseList(dataList == null ? 0 : dataList.Count);
        if (dataList != null && dataList.Count > 0)
        {
            this.ChallengeFriendList = dataList;
            this.notifyDataSetChanged();
        }
    }
}
