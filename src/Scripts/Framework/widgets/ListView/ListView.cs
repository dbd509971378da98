/*
 * A virtualized vertical list: the adapter supplies the item count and item views, and only rows
 * overlapping the visible area exist, while the rest are parked in RecylerBin for reuse. A data
 * change rebuilds from the top, fills the view and sizes the content rect for header, rows and
 * footer; scroll events then recycle rows that leave the view and obtain rows that enter it. All
 * rows share one height, read from the first view the adapter returns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

[AddComponentMenu("fentevan/ListView")]
public class ListView : MonoBehaviour,IDataSetObserver {
	
	public GameObject ListviewHeaderPrefab;
	public GameObject ListviewFooterPrefab;
	public GameObject ListviewContent;
	
	private GameObject ListviewHeader;

	private bool HasHeader;

	private float HeaderHeight;
	
	private RectTransform HeaderTransform;
	
	private GameObject ListviewFooter;
	
	private bool HasFooter;
	
	private float FooterHeight;
	
	private RectTransform FooterTransform;
	
	private int ItemCount;
	
	private float ListviewAreaHeight;

	private float ListItemHeight;
	
	private RectTransform ListTransform;

	private int FirstVisiblePosition;
	
	private int LastVisiblePosition;

	private BaseAdapter Adapter;
	
	private float ShowAreaHeight;

	private RectTransform ShowAreaTransform;
	
	private float WholeContentHeight;
	
	private float ScrollTotalHeight;

	public ScrollRect mScrollRect;

	private OnScrollListener mOnScrollListener;

	private RecylerBin mRecylerBin = new RecylerBin();

    /// <summary>
    /// Header and footer copies are created here but only parented into the content on the first
    /// data change; an unassigned ListviewContent throws.
    /// </summary>
    void Awake() {
		ListviewHeader = null;
        ListviewFooter = null;
		InitHeaderArea();
		InitListViewArea();
		InitFooterArea();
	}
	
	void Start () {
		mScrollRect.onValueChanged.AddListener (onScrollViewChange);
	}

    void OnDestroy() {
        mScrollRect.onValueChanged.RemoveAllListeners();
    }
	
	private void InitHeaderArea() {
		HasHeader = ListviewHeaderPrefab != null;
		if(HasHeader) {
			ListviewHeader = Instantiate(ListviewHeaderPrefab) as GameObject;
			HeaderTransform = ListviewHeader.GetComponent<RectTransform>();
			HeaderHeight = HeaderTransform.rect.height;
		}
	}

	public GameObject GetListViewHeadObject() {
		return ListviewHeader;
	}
	
	private void InitListViewArea()	{
		if(ListviewContent == null) {
			throw new ArgumentNullException("Listview Content");
		}
		ListTransform = ListviewContent.GetComponent<RectTransform>();
	}
	
	private void InitFooterArea() {
		HasFooter = ListviewFooterPrefab != null;
		if(HasFooter) {
			ListviewFooter = Instantiate(ListviewFooterPrefab) as GameObject;
			FooterTransform = ListviewFooter.GetComponent<RectTransform>();
			FooterHeight = FooterTransform.rect.height;
		}
	}

	public GameObject GetFooterObject() {
		return ListviewFooter;
	}

    /*设置listview的adapter*/
	public void setAdapter(BaseAdapter adapter) {
		// The list stays empty until the adapter calls notifyDataSetChanged; unregistering first
		// stops the previous adapter from driving this list.
		if(Adapter != null) {
			Adapter.unregisterDataSetObserver(this);
		}
		Adapter = adapter;
		Adapter.registerDataSetObserver(this);
		
	}

	private void updateContainerHeight() {
		// Jumps to the top (normalized y of 1) because rows are rebuilt from index 0; all active
		// rows are pooled below so the fill loop can reuse their objects.
		mScrollRect.normalizedPosition = new Vector2(0, 1);
		ShowAreaHeight = GetComponent<RectTransform>().rect.height;
		ListviewAreaHeight = ItemCount * ListItemHeight;
		int destroyCount = Methods.getChildGameObjectCount(ListviewContent);
		if(HasHeader) {
			destroyCount--;
		}
		if(HasFooter) {
			destroyCount--;
		}
		FirstVisiblePosition = 0;
		LastVisiblePosition = 0;
		float tempHeight = HeaderHeight;
		mRecylerBin.RecycleAll();
		// Fills rows until they pass the view's bottom: with header 100, view 500 and rows 80,
		// tempHeight goes 100, 180, 260, 340, 420, 500, so rows 0 to 4 are created.
		while(tempHeight < ShowAreaHeight && LastVisiblePosition < ItemCount) {
			obtainGameObject(LastVisiblePosition);
			LastVisiblePosition++;
			tempHeight += ListItemHeight;
		}
		// The loop leaves LastVisiblePosition one past the last row made; with no items it ends at
		// -1.
		LastVisiblePosition--;
		SetAreaPosition();
	}
	
	private void SetAreaPosition() {
		WholeContentHeight = HeaderHeight + ListviewAreaHeight + FooterHeight;
		ScrollTotalHeight = WholeContentHeight - ShowAreaHeight;
		SetHeaderPosition();
		SetListviewPosition();
		SetFooterPosition();
	}
	
	private void SetHeaderPosition() {
		if(!HasHeader)  return;
		HeaderTransform.SetParent(ListTransform.transform);
		HeaderTransform.localScale = new Vector3(1, 1, 1);
		HeaderTransform.offsetMax = new Vector2(0,0);
		HeaderTransform.offsetMin = new Vector2(0,-HeaderHeight);
	}
	
	/// <summary>
	/// Only when content is taller than the view, the bottom edge is lowered by ScrollTotalHeight:
	/// 1000 of content in a 500 view gives offsetMin.y of -500.
	/// </summary>
	private void SetListviewPosition() {
		if(WholeContentHeight <= ShowAreaHeight) return;
		ListTransform.offsetMax = new Vector2(ListTransform.offsetMax.x, 0);
		ListTransform.offsetMin = new Vector2(ListTransform.offsetMin.x, -WholeContentHeight + ShowAreaHeight);
	}
	
	private void SetFooterPosition() {
		if(!HasFooter)  return;
		FooterTransform.SetParent(ListTransform.transform);
		FooterTransform.localScale = new Vector3(1, 1, 1);
		FooterTransform.offsetMax = new Vector2(0,-(HeaderHeight + ListviewAreaHeight));
		FooterTransform.offsetMin = new Vector2(0,-WholeContentHeight);
	}

    /*在listview滚动的过程中，设置和更新listitem的数据*/
	void onScrollViewChange(Vector2 positionVector) {
		// Positions at or beyond either end are ignored, so the exact top and bottom events leave
		// the rows as they were.
		if(positionVector.y >= 1 || positionVector.y <= 0) return;
		if(ItemCount <= 0)  return;
		// offset is the pixel distance scrolled from the top: y of 0.75 with ScrollTotalHeight 400
		// gives 100, and with a 500 view bottomOffset is 600.
		float offset = (1 - positionVector.y) * ScrollTotalHeight;
		float bottomOffset = offset + ShowAreaHeight;
		// Recycles top rows whose bottom edge is at or above offset, then re-obtains rows above
		// FirstVisiblePosition that came back into view.
		while(offset >= getItemBottomHeight(FirstVisiblePosition)) {
			FentevanGameObject hideObject = mRecylerBin.PopActiveGameObject(FirstVisiblePosition);
			mRecylerBin.addRecycleGameObject(FirstVisiblePosition, hideObject);
			FirstVisiblePosition++;
		}
		while(offset < getItemBottomHeight(FirstVisiblePosition - 1) && FirstVisiblePosition != 0) {
			FirstVisiblePosition--;
			if(FirstVisiblePosition >= 0) obtainGameObject(FirstVisiblePosition);
			else FirstVisiblePosition = 0;
		}
			
		// Same for the bottom: with header 100 and rows 80, a bottomOffset of 600 keeps row 4 (top
		// 420) and adds rows 5 (top 500) and 6 (top 580), but not row 7 (top 660).
		while(bottomOffset <= getItemTopHeight(LastVisiblePosition)) {
			FentevanGameObject hideObject = mRecylerBin.PopActiveGameObject(LastVisiblePosition);
			mRecylerBin.addRecycleGameObject(LastVisiblePosition, hideObject);
			LastVisiblePosition--;
		}
		while(bottomOffset > getItemTopHeight(LastVisiblePosition + 1) && LastVisiblePosition + 1 < ItemCount)  {
			LastVisiblePosition++;
			if(LastVisiblePosition < ItemCount) obtainGameObject(LastVisiblePosition);
			else LastVisiblePosition = ItemCount - 1;
		}
		// The listener receives the inclusive range of rows now shown.
		if(mOnScrollListener != null) {
			mOnScrollListener.onScroll(FirstVisiblePosition, LastVisiblePosition);
		}
	}
	
	/// <summary>
	/// Distances are measured down from the content top and include the header: row 2 with header
	/// 100 and rows 80 spans 260 to 340.
	/// </summary>
	private float getItemTopHeight(int position) {
		float itemTopHeight = ListItemHeight * position + HeaderHeight;
		return itemTopHeight;
	}
	
	private float getItemBottomHeight(int position)	{
		float itemBottomHeight = ListItemHeight * (position + 1) + HeaderHeight;
		return itemBottomHeight;
	}

	public void setOnScrollListener(OnScrollListener listener)	{
		mOnScrollListener = listener;
	}
	
	public void onChange() {
		ItemCount = Adapter.getCount();
		updateContainerHeight();
	}
	
	/// <summary>
	/// Left and right offsets of 0 stretch the row across its anchors; top and bottom use the
	/// negated distances. The RectTransform is cached on the wrapper after the first lookup.
	/// </summary>
	private void setItemPosition(int position, FentevanGameObject gameObject) {
		RectTransform itemTransform = gameObject.getRectTransform();
		if(itemTransform == null) {
			itemTransform = gameObject.getGameObject().GetComponent<RectTransform>();
			gameObject.setRectTransform(itemTransform);
		}
		
			
		itemTransform.SetParent(ListTransform.transform);
		
		float leftPosition = 0;
		float topOffset = getItemTopHeight(position);
		itemTransform.offsetMax = new Vector2(leftPosition, -topOffset);
		
		float bottomOffset = getItemBottomHeight(position);
		itemTransform.offsetMin = new Vector2(leftPosition, -bottomOffset);
		itemTransform.localScale = new Vector3(1, 1 ,1);
	}

    /*根据当前item position的去获取不同的view*/
	private void obtainGameObject(int position) {
		// Prefers the row already active at this position, then a pooled object; pooled objects
		// were detached, so they are reparented to the content. The adapter may receive null and
		// returns the view to show.
		FentevanGameObject gameObject = mRecylerBin.getActiveGameObject(position);
		if(gameObject == null) {
			gameObject = mRecylerBin.getRecycleGameObject(position);
			if(gameObject != null) {
				gameObject.getRectTransform().SetParent(ListTransform.transform);
			}
		}
		
		FentevanGameObject itemObject = Adapter.getView(position, gameObject);
		// The first view sets the shared row height, and the rows' total height is recomputed
		// because it was first computed with a height of 0.
		if(ListItemHeight <= 0) {
			ListItemHeight = itemObject.getGameObject().GetComponent<RectTransform>().rect.height;
			ListviewAreaHeight = ItemCount * ListItemHeight;
		}
		mRecylerBin.addActiveGameObject(position, itemObject);

		setItemPosition(position, itemObject);
	}

	/// <summary>
	/// Pools keyed by item position: active rows currently shown, and recycled rows detached from
	/// the layout, whose positions are kept in insertion order.
	/// </summary>
	private class RecylerBin {

		private int mFirstActivityPosition;

		private Hashtable mActivityGameObject = new Hashtable();
		
		private Hashtable mRecycleGameObject = new Hashtable();
		
		private ArrayList mReceycleKeyQueue = new ArrayList();
		
		public void addRecycleGameObject(int position, FentevanGameObject gameObject) {
			if(gameObject == null)
				return;
			gameObject.getGameObject().transform.parent = null;
			mReceycleKeyQueue.Add(position);
			mRecycleGameObject.Add(position, gameObject);
		}
		
		public void RecycleAll() {
			// Keys are copied first because PopActiveGameObject removes entries, and changing a
			// Hashtable while enumerating it throws.
			ArrayList keys = new ArrayList(mActivityGameObject.Keys);
			foreach(int key in keys) {
				addRecycleGameObject(key, PopActiveGameObject(key));
			}
		}
		
		public FentevanGameObject getRecycleGameObject(int position) {
			int recycleCount = mRecycleGameObject.Count;
			if(recycleCount > 0) {
				int key;
				// Reuses the object that last showed this position if it is pooled, otherwise the
				// oldest pooled one, and removes it from both the table and the queue.
				if(mReceycleKeyQueue.Contains(position)) {
					key = position;
				}else {
					key = (int)mReceycleKeyQueue[0];
				}
                var obj = (FentevanGameObject)mRecycleGameObject[key];
                mRecycleGameObject.Remove(key);
                mReceycleKeyQueue.Remove(key);
                return obj;
            }
			return null;
		}

		public FentevanGameObject getActiveGameObject(int position)
		{
			if (mActivityGameObject.Contains(position))
			{
				var gameObject = (FentevanGameObject)mActivityGameObject[position];
				return gameObject;
			}
			return null;
		}

		public FentevanGameObject PopActiveGameObject(int position)
		{
			if (mActivityGameObject.Contains(position))
			{
				var gameObject = (FentevanGameObject)mActivityGameObject[position];
				mActivityGameObject.Remove(position);
				return gameObject;
			}
			return null;
		}
		public void addActiveGameObject(int position, FentevanGameObject gameObject)
		{
			// Removing first lets a position be rebound, since Hashtable.Add throws on an existing
			// key.
			if (mActivityGameObject.Contains(position))
			{
				mActivityGameObject.Remove(position);
			}
			mActivityGameObject.Add(position, gameObject);
		}
	}
}
