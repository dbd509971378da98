/*
 * Fills a vertical scroll list with one clickable row per entry of a fixed list, then reports a
 * click to a controller. Start first calls addProvince to build both collections. It then sizes
 * this content panel to row height times row count and instantiates the prefab once per list
 * entry, stacking rows from the top down. Each row shows the list entry and the text the lookup
 * table pairs with it. Clicking a row joins the two with a bar and passes them to
 * setPlayerProvince via SendMessageUpwards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ProvinceListCreator : MonoBehaviour
{
    /// <summary>
    /// Lookup table from each list entry to its paired text. It is read when filling a row's second
    /// label and again when building the click message.
    /// </summary>
    Hashtable mProvinceNameMap;
    /// <summary>
    /// Gives the display order of the rows. Every entry is expected to be a key of
    /// mProvinceNameMap; otherwise the Hashtable indexer yields null for the second label and the
    /// message.
    /// </summary>
    ArrayList mProvinceList;

    public GameObject provinceItemPrefab;
    public GameObject controllerObject;

    int mProvinceCount;
	// Use this for initialization
	void Start () {
        // Must run before anything reads mProvinceList or mProvinceNameMap, since both are created
        // inside addProvince.
        addProvince();
        mProvinceCount = mProvinceList.Count;

        RectTransform childRectTransform = provinceItemPrefab.GetComponent<RectTransform>();
        RectTransform parentRectTransform = gameObject.GetComponent<RectTransform>();
        //get scroll area width
        
        float width = parentRectTransform.rect.width;
        float childHeight = childRectTransform.rect.height;

        // Total content height, e.g. 34 entries with 100-unit rows give 3400.
        float totalContentPanelHeidhtOffset = childHeight * mProvinceCount;
        //set scroll area height
        parentRectTransform.offsetMin = new Vector2(parentRectTransform.offsetMin.x, parentRectTransform.rect.height - totalContentPanelHeidhtOffset);        
        // Together with the line above, this pins the panel's top offset to 0 and moves its bottom
        // so the panel is tall enough for all rows; horizontal offsets keep their current values.
        parentRectTransform.offsetMax = new Vector2(parentRectTransform.offsetMax.x, 0);

        for (int i = 0; i < mProvinceCount; i++ ) {
            // Declared inside the loop body, so each click delegate below captures its own name
            // rather than the last one.
            string provinceName = (string)mProvinceList[i];
            //create province itim
            GameObject item = GameObject.Instantiate(provinceItemPrefab) as GameObject;
            //set item text
            Text[] texts = item.GetComponentsInChildren<Text>();
            // Assumes the prefab holds at least two Text components. GetComponentsInChildren
            // returns them in hierarchy order, so the first gets the entry and the second its
            // mapped text.
            texts[0].text = provinceName;
            texts[1].text = (string)mProvinceNameMap[provinceName];

            // After parenting, the offsets set below are measured within this panel's
            // RectTransform.
            item.transform.SetParent(gameObject.transform);
            RectTransform itemTransform = item.GetComponent<RectTransform>();
            float childBottom = 0;
            // Bottom edge of row i, counted down from the top. With 34 rows of height 100, row 0
            // gets 100 * 33 - 3400 = -100 and the last row gets 0 - 3400 = -3400.
            float childTop = childHeight * (mProvinceCount - (i + 1)) - totalContentPanelHeidhtOffset;
            itemTransform.offsetMin = new Vector2(childBottom, childTop);
            childBottom = 0;
            // The top edge sits one row height above the bottom, so row 0 spans -100 to 0 and rows
            // tile without gaps. The x offsets of 0 make each row span its anchors horizontally.
            childTop += childHeight;
            itemTransform.offsetMax = new Vector2(childBottom, childTop);
            // Reset after SetParent, which keeps the world scale and so can leave a local scale
            // other than 1 under a scaled parent.
            itemTransform.localScale = new Vector3(1, 1, 1);
			//set click listener
			OnClickListner.get(item).onClick = delegate(){
				// Sends the entry and its mapped text joined by "|" to setPlayerProvince on
				// controllerObject and its ancestors.
				controllerObject.SendMessageUpwards("setPlayerProvince",string.Format("{0}|{1}", provinceName, (string)mProvinceNameMap[provinceName]));
			} ;
           
        }
	}

    void addProvince()
    {
        // Rebuilt on each call. Hashtable.Add throws on a duplicate key, so each key may appear
        // only once below.
        mProvinceNameMap = new Hashtable();

        
        mProvinceNameMap.Add("北京市","京");
        mProvinceNameMap.Add("天津市", "津");
        mProvinceNameMap.Add("河北省", "冀");
        mProvinceNameMap.Add("山西省", "晋");
        mProvinceNameMap.Add("内蒙古自治区", "蒙");
        mProvinceNameMap.Add("辽宁省", "辽");
        mProvinceNameMap.Add("吉林省", "吉");
        mProvinceNameMap.Add("黑龙江省", "黑");
        mProvinceNameMap.Add("上海市", "沪");
        mProvinceNameMap.Add("江苏省", "苏");
        mProvinceNameMap.Add("浙江省", "浙");
        mProvinceNameMap.Add("安徽省", "皖");
        mProvinceNameMap.Add("福建省", "闽");
        mProvinceNameMap.Add("江西省", "赣");
        mProvinceNameMap.Add("山东省", "鲁");
        mProvinceNameMap.Add("河南省", "豫");
        mProvinceNameMap.Add("湖北省", "鄂");
        mProvinceNameMap.Add("湖南省", "湘");
        mProvinceNameMap.Add("广东省", "粤");
        mProvinceNameMap.Add("广西壮族自治区", "桂");
        mProvinceNameMap.Add("海南省", "琼");
        mProvinceNameMap.Add("重庆市", "渝");
        mProvinceNameMap.Add("四川省", "川");
        mProvinceNameMap.Add("贵州省", "黔");
        mProvinceNameMap.Add("云南省", "滇");
        mProvinceNameMap.Add("西藏自治区", "藏");
        mProvinceNameMap.Add("陕西省", "秦");
        mProvinceNameMap.Add("甘肃省", "甘");
        mProvinceNameMap.Add("青海省", "青");
        mProvinceNameMap.Add("宁夏回族自治区", "宁");
        mProvinceNameMap.Add("新疆维吾尔自治区", "新");
        mProvinceNameMap.Add("香港特别行政区", "港");
        mProvinceNameMap.Add("澳门特别行政区", "澳");
        mProvinceNameMap.Add("台湾省", "台");



        // Row order comes from this list and not from the table, because Hashtable does not
        // guarantee an enumeration order.
        mProvinceList = new ArrayList();

		mProvinceList.Add("北京市");
		mProvinceList.Add("上海市");
		mProvinceList.Add("广东省");
		mProvinceList.Add("安徽省");
		mProvinceList.Add("澳门特别行政区");
		mProvinceList.Add("重庆市");
		mProvinceList.Add("福建省");
		mProvinceList.Add("甘肃省");
		mProvinceList.Add("广西壮族自治区");
		mProvinceList.Add("贵州省");
		mProvinceList.Add("海南省");
		mProvinceList.Add("河北省");
		mProvinceList.Add("河南省");
		mProvinceList.Add("黑龙江省");
		mProvinceList.Add("湖北省");
		mProvinceList.Add("湖南省");
		mProvinceList.Add("吉林省");
		mProvinceList.Add("江苏省");
		mProvinceList.Add("江西省");
		mProvinceList.Add("辽宁省");
		mProvinceList.Add("内蒙古自治区");
		mProvinceList.Add("宁夏回族自治区");
		mProvinceList.Add("青海省");
		mProvinceList.Add("山东省");
		mProvinceList.Add("山西省");
		mProvinceList.Add("陕西省");
		mProvinceList.Add("四川省");
		mProvinceList.Add("台湾省");
		mProvinceList.Add("天津市");
		mProvinceList.Add("西藏自治区");
		mProvinceList.Add("新疆维吾尔自治区");
		mProvinceList.Add("香港特别行政区");
		mProvinceList.Add("云南省");
		mProvinceList.Add("浙江省");
    }
}
