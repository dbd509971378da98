/*
 * Feeds campaign entries into a list view that reuses row objects. getView builds a row from the
 * item prefab on first use, caches the row's widgets in a holder stored as the row's tag, and on
 * reuse clears the old picture before refilling it. Row content comes from the ArrayList passed to
 * setData. Images load through a coroutine run on the controller. Button clicks go out through
 * CampaionButtonClickAction, which the controller must assign.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameCampaionAdapter: BaseAdapter
{
    private ArrayList DataList;
    private GameCampaionController mController;
    private GameObject GameCampaionItemObject;
    public GameCampaionAdapter(GameCampaionController controller, GameObject itemObject)
    {
        mController = controller;
        GameCampaionItemObject = itemObject;
    }

    public override FentevanGameObject getView(int index, FentevanGameObject itemObject){
        GameCampaionHolder holder;
        // Index must lie in 0..getCount()-1, and DataList must already be set; getCount reports 0
        // until setData has been called.
        CampaionItemData data = (CampaionItemData)DataList [index];
        if(itemObject == null){
            itemObject = new FentevanGameObject ();
            itemObject.setGameObject (Object.Instantiate (GameCampaionItemObject) as GameObject);
            holder = new GameCampaionHolder(itemObject.getGameObject ());
            itemObject.setTag (holder);
        }else{
            holder = (GameCampaionHolder)itemObject.getTag();
            // Clearing the texture keeps a reused row from showing the previous entry's picture
            // while the new download runs.
            holder.CampaionRawImage.texture = null;
        }
        setViewContent (data, holder, index);
        return itemObject;
    }

    void setViewContent(CampaionItemData data, GameCampaionHolder holder, int position){


		// The red spot shows only for campaigns whose id has not been saved; clicking the button
		// hides it at once.
		if(LightDataRefrence.isActivityIdSaved(data.ActivityId)){
			holder.RedSpot.gameObject.SetActive(false);
		}else{
			holder.RedSpot.gameObject.SetActive(true);
		}

        mController.StartCoroutine(AsyncImageDownload.SetAsyncImageWithoutLocalCache(data.ImageUrl, holder.CampaionRawImage));
        // Old listeners are removed first, or a reused row would also fire the handler of the
        // entry it showed before.
        holder.CampaionButton.onClick.RemoveAllListeners();
		holder.CampaionButton.onClick.AddListener(()=> {
            CampaionButtonClickAction(data.CampaionHtmlUrl, data.ActivityName, data.ActivityId);
			holder.RedSpot.gameObject.SetActive (false);
		});
    }

    public override int getCount(){
        if (DataList == null) {
			return 0;
		}else{
			return DataList.Count;
		}
    }

    public void setData(ArrayList idataList){
        // A null list is ignored, so the previous data and count stay in place.
        if (idataList != null) {
            DataList = idataList;
            notifyDataSetChanged ();
        }
    }

    private class GameCampaionHolder{

        public RawImage CampaionRawImage;
        public Button CampaionButton;
		public Image RedSpot;

        public GameCampaionHolder(GameObject gameObject){
            // Each widget is the first matching component in the prefab hierarchy, root included,
            // so the prefab's child order decides which RawImage, Button and Image get bound.
            CampaionRawImage = gameObject.GetComponentsInChildren<RawImage> ()[0];
            CampaionButton = gameObject.GetComponentsInChildren<Button> ()[0];
			RedSpot = gameObject.GetComponentsInChildren<Image> ()[0];
        }
    }

    public System.Action<string,string,int> CampaionButtonClickAction;

}
