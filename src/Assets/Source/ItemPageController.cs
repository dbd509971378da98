/*
 * Builds the backpack page as a grid of item cells placed by hand inside a scroll area. Start
 * records which experience and radar boosts are active, measures the scroll area and prefab, and
 * requests the package list. onResponse fills itemList and sets isReady. The next Update then
 * creates one cell per item, positions it, binds an ItemHolder and stores it in the static
 * itemHolderList by item id. Each holder draws its cell from ItemData and the shared
 * Variables.userItemTable, and on tap asks the server to use the item. The reply updates that
 * table and, for boosts, disables every cell of the same family.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System;

/// <summary>
/// Binds one grid cell's widgets and keeps its item id; the static controller and id lists are
/// shared by all cells.
/// </summary>
public class ItemHolder
{
    public RawImage itemImage;
    public Text havingCount, restCount, itemName, itemNameAmount, itemNameTime, itemNameTmp;
    /// <summary>
    /// This is static, so it holds whichever controller built the most recent cell.
    /// </summary>
    public static ItemPageController itemPageController;
    public Button thisBtn;
    public GameObject havingObject;
    public long ItemId;
    /// <summary>
    /// These are the ids of the three experience boost variants; radarIdArray holds the radar ones.
    /// The static constructor fills both once, and they are used to update a whole family of cells
    /// together.
    /// </summary>
    public static List<long> experIdArray;
    public static List<long> radarIdArray;


    public ItemHolder(GameObject gameObject, ItemPageController controller)
    {
        itemPageController = controller;
        // Widgets are found by tag among the children that Methods.getChildGameObject returns. A
        // missing tag leaves its field null, and a later match overwrites an earlier one.
        List<GameObject> childGameobjects = Methods.getChildGameObject(gameObject);
        for (int i = 0; i < childGameobjects.Count; i++)
        {
            GameObject childGameobject = childGameobjects[i];
            switch (childGameobject.tag)
            {
                case "HavingCount":
                    // havingObject is the container that shows or hides the owned count; its Text
                    // is found beneath it.
                    havingObject = childGameobject;
                    havingCount = childGameobject.GetComponentInChildren<Text>();
                    break;
                case "RestCount":
                    restCount = childGameobject.GetComponent<Text>();
                    break;
                case "MyItemName":
                    itemName = childGameobject.GetComponent<Text>();
                    break;
                case "MyItemImage":
                    itemImage = childGameobject.GetComponent<RawImage>();
                    // The item image also serves as the cell's button.
                    thisBtn = childGameobject.GetComponent<Button>();
                    break;
                case "MyItemNameTime":
                    itemNameTime = childGameobject.GetComponent<Text>();
                    break;
                case "MyItemNameAmount":
                    itemNameAmount = childGameobject.GetComponent<Text>();
                    break;
                case "MyItemNameTmp":
                    itemNameTmp = childGameobject.GetComponent<Text>();
                    break;
            }
        }
    }

    static ItemHolder(){
        List<long> expList = new List<long>();
        expList.Add(PublicDataType.expWith1p2_Id);
        expList.Add(PublicDataType.expWith1p5_Id);
        expList.Add(PublicDataType.expWith2_Id);
        experIdArray = expList;
        List<long> radarList = new List<long>();
        radarList.Add(PublicDataType.radarWith1p2_Id);
        radarList.Add(PublicDataType.radarWith1p5_Id);
        radarList.Add(PublicDataType.radarWith2_Id);
        radarIdArray = radarList;
    }

    public void setItemData(ItemData itemData)
    {
        // With no image URL, the icon comes from getTextureSelPathWithId by id, the table also
        // used for cells that cannot be used, or else from the controller's fallback texture. When
        // a URL is present, the image downloads asynchronously instead.
        if (itemData.imageUrl == null || itemData.imageUrl == string.Empty)
        {
            if (PublicDataType.getTextureSelPathWithId.ContainsKey(itemData.itemId))
            {
                itemImage.texture = AssetsManager.LoadTexture2D(PublicDataType.getTextureSelPathWithId[itemData.itemId]);
            }
            else
            {
                itemImage.texture = itemPageController.testTexture;
            }
        }
        else {
            itemPageController.StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(itemData.imageUrl,itemImage));
        }

        string showName = itemData.itemName;
        // Names without '+' or 'x' go into itemName unchanged; other names are split into a prefix
        // and an amount shown in separate Text fields.
        if (showName.IndexOf("+") == -1 && showName.IndexOf("x") == -1)
        {
            itemName.text = showName;
        }
        else
        {
            bool hasPlusSign = (showName.IndexOf("+") != -1);
            // For an 'x' name, the last character is dropped and itemNameTime shows a fixed suffix
            // instead; for example, 'Radarx2Y' becomes 'Radarx2' and splits into 'Radar' and 'x2'.
            if (!hasPlusSign)
            {
                int length = showName.Length;
                if (length > 0)
                {
                    showName = showName.Substring(0, length - 1);
                }
                itemNameTime.text = "倍";
            }
            // '+' takes precedence when both signs occur, and the amount keeps its sign; for
            // example, 'Exp+50' splits into 'Exp' and '+50'.
            int index = hasPlusSign ? showName.IndexOf("+") : showName.IndexOf("x");
            itemNameTmp.text = showName.Substring(0, index);
            itemNameAmount.text = showName.Substring(index);
            // The labels are nudged by fixed offsets chosen by name family and amount length. Each
            // call shifts them from their current positions.
            if (showName.IndexOf("经验") != -1)
            {
                // For experience names, the time label always moves 8 left. With an amount of 3 or
                // more characters, it first moves 3 right, a net 5 left, while the prefix and
                // amount move 5 left.
                if (itemNameAmount.text.Length > 2)
                {
                    itemNameTmp.transform.position = new Vector2(itemNameTmp.transform.position.x - 5f, itemNameTmp.transform.position.y);
                    itemNameAmount.transform.position = new Vector2(itemNameAmount.transform.position.x - 5f, itemNameAmount.transform.position.y);
                    itemNameTime.transform.position = new Vector2(itemNameTime.transform.position.x + 3f, itemNameTime.transform.position.y);
                }
                itemNameTime.transform.position = new Vector2(itemNameTime.transform.position.x - 8f, itemNameTime.transform.position.y);
            }
            else if (showName.IndexOf("雷达") != -1)
            {
                // Radar names shift only when the amount is exactly two characters, such as 'x2'.
                if (itemNameAmount.text.Length == 2)
                {
                    itemNameTmp.transform.position = new Vector2(itemNameTmp.transform.position.x + 4f, itemNameTmp.transform.position.y);
                    itemNameAmount.transform.position = new Vector2(itemNameAmount.transform.position.x + 4f, itemNameAmount.transform.position.y);
                    itemNameTime.transform.position = new Vector2(itemNameTime.transform.position.x - 3f, itemNameTime.transform.position.y);
                }
            }
            else
            {
                // Other split names move the prefix and amount right by 7 for long amounts, or by
                // 10 for amounts of two characters or fewer.
                float tmpOffsetx = (itemNameAmount.text.Length > 2) ? 7f : 10f;
                itemNameTmp.transform.position = new Vector2(itemNameTmp.transform.position.x + tmpOffsetx, itemNameTmp.transform.position.y);
                itemNameAmount.transform.position = new Vector2(itemNameAmount.transform.position.x + tmpOffsetx, itemNameAmount.transform.position.y);
            }
        }
        ItemId = itemData.itemId;
        // A cell whose id is absent from userItemTable hides its owned count and keeps the
        // button's prefab defaults.
        if (Variables.userItemTable != null && Variables.userItemTable.ContainsKey(ItemId))
        {
            UseItemInfo useItemInfo = (UseItemInfo)Variables.userItemTable[ItemId];
            restCount.text = "剩余" + useItemInfo.times + "次";

            // Status 0 with stock enables the button. For typed products, a use handler and the
            // normal icon are set only when the condition below holds; otherwise the button stays
            // enabled with no handler added here.
            if (useItemInfo.status == 0 && useItemInfo.count > 0)
            {

                thisBtn.interactable = true;
                if (useItemInfo.product_type != PublicDataType.type_unused)
                {
                    // && binds tighter than ||, so this reads: an experience item while no
                    // experience boost is active, or a radar item while no radar boost is active,
                    // or any physical product.
                    if (!itemPageController.isExpUsed && useItemInfo.product_type == PublicDataType.type_experience || !itemPageController.isRadarUsed && useItemInfo.product_type == PublicDataType.type_radar || useItemInfo.product_type == PublicDataType.type_physical)
                    {
                        thisBtn.onClick.RemoveAllListeners();
                        thisBtn.onClick.AddListener(() =>
                        {
                            // This requests use of one unit; the reply goes to this holder's
                            // onUserResponse.
                            itemPageController.StartCoroutine(ServiceProvider.usePackgeItem(itemData.itemId, 1, onUserResponse));
                        });
                        if (PublicDataType.getTexturePathWithId.ContainsKey(itemData.itemId))
                        {
                            itemImage.texture = AssetsManager.LoadTexture2D(PublicDataType.getTexturePathWithId[itemData.itemId]);
                        }
                        else
                        {
                            itemImage.texture = itemPageController.testTexture;
                        }
                    }
                }
                else
                {
                    // type_unused products show the controller's timed notice instead of calling
                    // the server.
                    thisBtn.onClick.RemoveAllListeners();
                    thisBtn.onClick.AddListener(() =>
                    {
                        itemPageController.setAttention();
                    });

                    if (PublicDataType.getTexturePathWithId.ContainsKey(itemData.itemId))
                    {
                        itemImage.texture = AssetsManager.LoadTexture2D(PublicDataType.getTexturePathWithId[itemData.itemId]);
                    }
                    else
                    {
                        itemImage.texture = itemPageController.testTexture;
                    }
                }

            }
            else if (useItemInfo.status == 1)
            {
                // Status 1 on a typed product disables the button and shows the remaining-uses
                // label while times is non-zero.
                if (useItemInfo.product_type != PublicDataType.type_unused)
                {
                    thisBtn.interactable = false;
                    if (useItemInfo.times != 0)
                    {
                        restCount.gameObject.SetActive(true);
                    }
                }
            }

            // This check runs for every status, so zero stock disables the button even after a
            // branch above enabled it.
            if (useItemInfo.count > 0)
            {
                havingObject.SetActive(true);
                havingCount.text = useItemInfo.count.ToString();
            }
            else
            {
                thisBtn.interactable = false;
                havingObject.SetActive(false);
            }

        }
        else
        {
            havingObject.SetActive(false);
        }
    }

    public void onUserResponse(JsonData jsonData)
    {
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        string errorMsg = jsonData["errorMsg"].ToString();
        // Nothing changes unless errorCode is 0 and the item is still in userItemTable.
        if (errorCode == 0)
        {
            if (Variables.userItemTable != null && Variables.userItemTable.ContainsKey(ItemId))
            {
                UseItemInfo useItemInfo = (UseItemInfo)Variables.userItemTable[ItemId];
                //if the jsonData Keys has "count" key and value 
                if (jsonData.Keys.Contains("count") && jsonData["count"] != null)
                {
                    // The server's count replaces the stored one. At zero, the button is disabled,
                    // the icon switches to the unusable texture if one exists, and the count
                    // display is hidden.
                    int count = int.Parse(jsonData["count"].ToString());
                    if (useItemInfo != null)
                    {
                        useItemInfo.count = count;
                    }
                    havingCount.text = count.ToString();
                    if (count > 0)
                    {
                        havingObject.SetActive(true);
                    }
                    else
                    {
                        thisBtn.interactable = false;
                        if (PublicDataType.getTextureSelPathWithId.ContainsKey(ItemId))
                        {
                            itemImage.texture = AssetsManager.LoadTexture2D(PublicDataType.getTextureSelPathWithId[ItemId]);
                        }
                        havingObject.SetActive(false);
                    }
                }
                //if the jsonData Keys has "status" key and value 
                if (jsonData.Keys.Contains("status") && jsonData["status"] != null)
                {
                    int itemStatus = int.Parse(jsonData["status"].ToString());
					if(useItemInfo !=null){
						useItemInfo.status = itemStatus;
					}

                    //更新times值的情况，只要status有值 就重新获取times
                    if (jsonData.Keys.Contains("times") && jsonData["times"] != null)
                    {
                        int timesValue = int.Parse(jsonData["times"].ToString());
						if(useItemInfo !=null){
							useItemInfo.times = timesValue;
						}
                        restCount.text = "剩余" + useItemInfo.times + "次";
                        if (useItemInfo.status == 1 && useItemInfo.times != 0)
                        {
                            if (useItemInfo.product_type == PublicDataType.type_radar || useItemInfo.product_type == PublicDataType.type_experience)
                            {
                                restCount.gameObject.SetActive(true);
                            }
                        }
                        // Activating one boost disables every cell of its family on the page, this
                        // one included, and swaps in their unusable icons. It also sets the other
                        // members' stored status to 1, so Start's scan treats the family as
                        // active.
                        if (useItemInfo.product_type == PublicDataType.type_experience)
                        {
                            for (int index = 0; index < ItemHolder.experIdArray.Count; index++)
                            {
                                if (ItemPageController.itemHolderList.ContainsKey(ItemHolder.experIdArray[index]))
                                {
                                    ItemHolder itemHolderReferenceCurrently = (ItemHolder)ItemPageController.itemHolderList[ItemHolder.experIdArray[index]];
                                    itemHolderReferenceCurrently.thisBtn.interactable = false;
                                    if (PublicDataType.getTextureSelPathWithId.ContainsKey(ItemHolder.experIdArray[index]))
                                    {
                                        itemHolderReferenceCurrently.itemImage.texture = AssetsManager.LoadTexture2D(PublicDataType.getTextureSelPathWithId[ItemHolder.experIdArray[index]]);
                                    }
                                    else
                                    {
                                        itemHolderReferenceCurrently.itemImage.texture = itemPageController.testTexture;
                                    }
                                    // There is no ContainsKey check; Hashtable returns null for a
                                    // missing key, and the test below handles that null.
                                    UseItemInfo useItemInfoReferenceCurrently = (UseItemInfo)Variables.userItemTable[ItemHolder.experIdArray[index]];

                                    // Comparing against product_id lets the used item keep the
                                    // status the server returned.
                                    if (useItemInfoReferenceCurrently != null && ItemHolder.experIdArray[index] != useItemInfo.product_id)
                                    {
                                        useItemInfoReferenceCurrently.status = 1;
                                    }
                                }
                            }
                        }
                        else if (useItemInfo.product_type == PublicDataType.type_radar)
                        {
                            // The radar family gets the same treatment as the experience family
                            // above.
                            for (int index = 0; index < ItemHolder.radarIdArray.Count; index++)
                            {
                                if (ItemPageController.itemHolderList.ContainsKey(ItemHolder.radarIdArray[index]))
                                {
                                    ItemHolder itemHolderReferenceCurrently = (ItemHolder)ItemPageController.itemHolderList[ItemHolder.radarIdArray[index]];
                                    itemHolderReferenceCurrently.thisBtn.interactable = false;
                                    if (PublicDataType.getTextureSelPathWithId.ContainsKey(ItemHolder.radarIdArray[index]))
                                    {
                                        itemHolderReferenceCurrently.itemImage.texture = AssetsManager.LoadTexture2D(PublicDataType.getTextureSelPathWithId[ItemHolder.radarIdArray[index]]);
                                    }
                                    else
                                    {
                                        itemHolderReferenceCurrently.itemImage.texture = itemPageController.testTexture;
                                    }
                                    UseItemInfo useItemInfoReferenceCurrently = (UseItemInfo)Variables.userItemTable[ItemHolder.radarIdArray[index]];

                                    if (useItemInfoReferenceCurrently != null && ItemHolder.radarIdArray[index] != useItemInfo.product_id)
                                    {
                                        useItemInfoReferenceCurrently.status = 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// Reads one package entry; a missing or null field becomes an empty name, an empty image URL or id
/// -1.
/// </summary>
public class ItemData
{
    public string imageUrl;
    public int havingCount;
    public int restCount;
    public string itemName;
    public long itemId;

    public ItemData(JsonData data)
    {
        if (data.Keys.Contains("product_name") && data["product_name"] != null)
        {
            itemName = data["product_name"].ToString();
        }
        else
        {
            itemName = string.Empty;
        }

        if (data.Keys.Contains("image") && data["image"] != null)
        {
            imageUrl = data["image"].ToString();
        }
        else
        {
            imageUrl = string.Empty;
        }

        if (data.Keys.Contains("product_id") && data["product_id"] != null)
        {
            // long.Parse throws if product_id is not numeric text.
            itemId = long.Parse(data["product_id"].ToString());
        }
        else
        {
            itemId = -1;
        }
    }
}


public class ItemPageController : BaseLevelBehaviour
{
    public GameObject ItemPrefab, ItemScrollRect, ItemFooter, attention;
    /// <summary>
    /// These sizes are measured in Start. The two Changed values are re-read in Update, after the
    /// scroll area may have been stretched.
    /// </summary>
    private float ItemPrefabHeight,
    ItemPrefabWidth,
    ItemScrollRectHeight,
    ItemScrollRectWidth,
    ItemScrollRectChangedHeight,
    ItemScrollRectChangedWidth;

    /// <summary>
    /// Layout spacing in UI units: top margin, side margin, horizontal gap (recomputed in Start)
    /// and vertical gap.
    /// </summary>
    private float TopBarOffax = 25,
        leftBorderOffax = 20,
        ObjectwidthOffax = 13,
        ObjectHeightOffax = 30;

    private int ItemInOneLine = 3;

    /// <summary>
    /// The bottom reserve, replaced in Start by the footer height.
    /// </summary>
    private float ButtomOffax = 45;
    public Texture testTexture;
    public bool isReady;
    public List<ItemData> itemList;
    /// <summary>
    /// Static map from item id to ItemHolder, rebuilt on each grid build; holders use it to reach
    /// sibling cells.
    /// </summary>
    public static Hashtable itemHolderList;

    public RectTransform ListTransform;

    /// <summary>
    /// True when any experience or radar boost has status 1; computed once in Start.
    /// </summary>
    public bool isExpUsed, isRadarUsed;

	public void setAttention(){

        // Calls made while the notice is showing are ignored, so only one 2-second timer runs at a
        // time.
        if (attention.activeSelf)
        {
            return;
        }
		attention.SetActive(true);
		StartCoroutine ("disableAttention");
	}

	IEnumerator disableAttention () {
		yield return new WaitForSeconds(2);
		attention.SetActive (false);
	}


    public override void onBackKeyDown()
    {
        AudioClickSound();

        // While a dialog is open (status not -1), back only resets the status; otherwise it leaves
        // the page.
        if (GlobalMessageBridge.dialogStatus != -1)
        {
            GlobalMessageBridge.dialogStatus = -1;
        }
        else
        {
            base.onBackKeyDown();
        }

    }


    public void calculteObjectwidthOffaxWithleftBorderOffax()
    {
        // This gap makes three columns plus both side margins fill the width; for example, width
        // 600, margin 20, item 160: (600 - 40 - 480) / 2 = 40.
        ObjectwidthOffax = (ItemScrollRectWidth - leftBorderOffax * 2 - ItemInOneLine * ItemPrefabWidth) / (ItemInOneLine - 1);
    }

    public void calculteleftBorderOffaxWithObjectwidthOffax()
    {
        // The inverse computes the side margin for a fixed gap; for example, width 600, gap 40,
        // item 160: (600 - 80 - 480) / 2 = 20.
        leftBorderOffax = (ItemScrollRectWidth - ObjectwidthOffax * (ItemInOneLine - 1) - ItemInOneLine * ItemPrefabWidth) / 2;
    }

    public float calculteWithCount(int ItemCount)
    {
        // Rows round up, with at least one row even for zero items. For example, 7 items give 6 /
        // 3 + 1 = 3 rows, so the height is top + 2 gaps + 3 item heights + bottom.
        int line = (ItemCount > 0 ? ((ItemCount - 1) / ItemInOneLine + 1) : (1));
        return TopBarOffax + ObjectHeightOffax * (line - 1) + ItemPrefabHeight * line + ButtomOffax;
    }

    public void calcultePosition(RectTransform gameobject, int Index)
    {
        // Index 4 lands in row 1, column 1. The right edge is leftBorder + width + one column
        // step, and the top is TopBar + one row step down, both measured against half the
        // stretched size. offsetMin then subtracts one item size from each.
        int lineIndex = Index / ItemInOneLine;
        int posInLineIndex = Index % ItemInOneLine;
        gameobject.offsetMax = new Vector2(leftBorderOffax + ItemPrefabWidth + posInLineIndex * (ItemPrefabWidth + ObjectwidthOffax) - ItemScrollRectChangedWidth / 2, ItemScrollRectChangedHeight / 2 - (TopBarOffax + lineIndex * (ObjectHeightOffax + ItemPrefabHeight)));
        gameobject.offsetMin = new Vector2(gameobject.offsetMax.x - ItemPrefabWidth, gameobject.offsetMax.y - ItemPrefabHeight);
        // Scale is reset because reparenting with SetParent can leave the instance scaled.
        gameobject.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    void Start()
    {
        base.Start();

        Variables.isShopBuyTools = false;

        // userItemTable must be non-null here. Any family member with status 1 marks that whole
        // family active.
        for (int index = 0; index < ItemHolder.experIdArray.Count; index++)
        {
            if (Variables.userItemTable.ContainsKey(ItemHolder.experIdArray[index]))
            {
                UseItemInfo useItemInfo = (UseItemInfo)Variables.userItemTable[ItemHolder.experIdArray[index]];
                if (useItemInfo.status == 1)
                {
                    isExpUsed = true;
                    break;
                }
            }
        }

        for (int index = 0; index < ItemHolder.radarIdArray.Count; index++)
        {
            if (Variables.userItemTable.ContainsKey(ItemHolder.radarIdArray[index]))
            {
                UseItemInfo useItemInfo = (UseItemInfo)Variables.userItemTable[ItemHolder.radarIdArray[index]];
                if (useItemInfo.status == 1)
                {
                    isRadarUsed = true;
                    break;
                }
            }
        }

        isReady = false;
        // Holders from a previous visit are cleared; Update then replaces the table with a new
        // one.
        if (itemHolderList != null)
        {
            itemHolderList.Clear();
        }
        itemList = new List<ItemData>();
        ListTransform = ItemScrollRect.GetComponent<RectTransform>();
        ItemScrollRectHeight = (ListTransform.rect.height);
        ItemScrollRectWidth = (ListTransform.rect.width);
        ItemPrefabHeight = (ItemPrefab.GetComponent<RectTransform>().rect.height);
        ItemPrefabWidth = (ItemPrefab.GetComponent<RectTransform>().rect.width);
        ButtomOffax = (ItemFooter.GetComponent<RectTransform>().rect.height);
        // The side margin stays at 20, and the gap is derived from the measured widths.
        calculteObjectwidthOffaxWithleftBorderOffax();
        // The grid is built in Update only after this response sets isReady.
        StartCoroutine(ServiceProvider.getPackgeInfo(onResponse));
        ProgressBar.Show(this);
        // The progress bar is dismissed after a fixed half second, whether or not the response has
        // arrived.
        StartCoroutine("disableProgressBar");
    }
    IEnumerator disableProgressBar()
    {
        yield return new WaitForSeconds(0.5f);
        ProgressBar.Dismiss();
    }
    void Update()
    {
        base.Update();
        if (isReady)
        {
            // isReady is cleared first, so the build runs once per response.
            isReady = false;
            // A grid taller than the viewport stretches the content rect downward by the
            // difference; for example, content 1200 in a 900 viewport gives offsetMin.y = -300.
            if (calculteWithCount(itemList.Count) > ItemScrollRectHeight)
            {
                ListTransform.offsetMax = new Vector2(ListTransform.offsetMax.x, 0);
                ListTransform.offsetMin = new Vector2(ListTransform.offsetMin.x, -calculteWithCount(itemList.Count) + ItemScrollRectHeight);
            }

            // The size is re-measured after stretching, because calcultePosition places cells
            // against the new size.
            ItemScrollRectChangedWidth = (ListTransform.rect.width);
            ItemScrollRectChangedHeight = (ListTransform.rect.height);
            itemHolderList = new Hashtable();
            for (int index = 0; index < itemList.Count; index++)
            {
                GameObject itemGameobject = Instantiate(ItemPrefab) as GameObject;
                itemGameobject.transform.SetParent(ItemScrollRect.transform);
                calcultePosition(itemGameobject.GetComponent<RectTransform>(), index);
                ItemHolder itemHolder = new ItemHolder(itemGameobject, this);
                itemHolder.setItemData(itemList[index]);
                // Hashtable.Add throws on a duplicate key, so the package list must not repeat an
                // id, including -1.
                itemHolderList.Add(itemList[index].itemId, itemHolder);


            }
            // The footer spans the full width at the bottom and is ButtomOffax tall, matching the
            // reserve counted in calculteWithCount.
            GameObject itemFooterGameobject = Instantiate(ItemFooter) as GameObject;
            itemFooterGameobject.transform.SetParent(ItemScrollRect.transform);
            RectTransform itemFooterPosition = itemFooterGameobject.GetComponent<RectTransform>();
            itemFooterPosition.offsetMax = new Vector2(ItemScrollRectChangedWidth / 2f, -ItemScrollRectChangedHeight / 2 + ButtomOffax);
            itemFooterPosition.offsetMin = new Vector2(-ItemScrollRectChangedWidth / 2f, -ItemScrollRectChangedHeight / 2);

        }
    }
    public void onResponse(JsonData jsonData)
    {

        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        string errorMsg = jsonData["errorMsg"].ToString();

        // Items append to itemList; a non-zero errorCode or a missing packageList leaves the grid
        // unbuilt.
        if (errorCode == 0)
        {
            if (jsonData.Keys.Contains("packageList") && jsonData["packageList"] != null)
            {
                JsonData packageList = jsonData["packageList"];
                int count = packageList.Count;
                for (int i = 0; i < count; i++)
                {
                    ItemData itemData = new ItemData(packageList[i]);
                    itemList.Add(itemData);
                }
                isReady = true;
            }
        }
    }

    public void onBackBtnClicked()
    {
        Finish();
    }


    public void onScroll(int firstVisiblePosition, int lastVisiblePosition)
    {
    }
}
