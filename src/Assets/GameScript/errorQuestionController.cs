/*
 * Shows a user's wrongly answered questions as a horizontally paged, one-card-per-screen scroll
 * list, and lets the user delete a card or step to the next one. Start measures the layout, asks
 * the server for the list and starts a timeout coroutine; onResponse fills errorDataList and
 * setGameItem builds one prefab card per entry. Each card is wrapped in an ItemHolder that fills
 * its texts. onScroll keeps currentIndex in step with the scroll position. onDelete animates a
 * card away and, when that animation ends, objectDelete and resetGameItem remove the entry and
 * rebuild every card.
 */
using System;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class errorQuestionController : BaseLevelBehaviour,OnScrollListener {

	public GameObject ItemPrefab;
	public GameObject ItemScrollRect;
	public GameObject ScreenRect;
	public GameObject ItemFooter;

    public ScrollRect sRect;
	public Sprite spriteRight;

	//该页面的布局参数
	private float ItemPrefabWidth;
	private float ItemPrefabHeight;
	private float ItemScrollRectWidth;
	private float ItemScrollRectHeight;
	private float ScreenWidth;
	private float ScreenHeight;

	private float FooterWidth;
	private float FooterHeight;

	private float TopBarOffax;
	private float ButtonPlaneOffax;

	private float leftOffax;
	private float rightOffax;

	/// <summary>
	/// Half of one card's share of the normalized scroll range, set with the content width;
	/// onScroll adds it so the index flips near the midpoint between two cards.
	/// </summary>
	private float anItemOffax;
	private float lastNormalizePos;

	/// <summary>
	/// Kept parallel to errorDataList: entry i of each list describes the same card, and indexes
	/// into both assume the order matches.
	/// </summary>
	public List<ItemHolder> errorHolderList; 
	public List<ErrorQuestionInfo> errorDataList;
	/// <summary>
	/// The neighbouring card that onDelete slides into the deleted card's place; resetGameItem
	/// destroys it once the rebuilt list exists.
	/// </summary>
	public GameObject replaceObject;
    private RectTransform ListTransform;
    /// <summary>
    /// Index of the card now in view, taken from the scroll position in onScroll and read by the
    /// delete and next actions.
    /// </summary>
    private int currentIndex;
	private float LastWidth;

    /// <summary>
    /// Card count used for scroll-position maths, kept in step with errorDataList.Count when the
    /// list is built or rebuilt.
    /// </summary>
    public int LastLength;

    public Button deleteButton;
    public Button nextButton;

    /// <summary>
    /// Raised by onResponse on a failed reply and read by DisMissProssBar to show the error dialog.
    /// </summary>
    private Boolean isNetWorkError;

    public GameObject noQuestionAttion;

    /// <summary>
    /// Fraction of the scroll range at which a card starts, e.g. index 2 of 8 gives 0.25.
    /// </summary>
    public float calculateitemOffaxInScroll(int index, int size){
        return (float)index/(float)size;
    }
    /***
     * 计算页面上下距离，以适应两档不同的屏幕
     */
     
    public void calculateTopAndButton(){
        // Free vertical space split equally above and below the card, e.g. screen 1280, card 900
        // and footer 180 leave 100 for each.
        TopBarOffax = (ScreenHeight - ItemPrefabHeight - FooterHeight)/2;
        ButtonPlaneOffax = (ScreenHeight - ItemPrefabHeight - FooterHeight)/2;
    }
    /***
     * 计算页面左右距离，以适应两档不同的屏幕
     */
    public void calculateLeftAndRight(){
        // Free horizontal space split to both sides, e.g. screen 720 and card 600 give 60 each, so
        // card plus both margins equals one screen width.
        leftOffax = (ScreenWidth -ItemPrefabWidth)/2;
        rightOffax = (ScreenWidth -ItemPrefabWidth)/2;
    }
    /***
     *设置Content的大小
     */
    public void setWidthOfContent(int count){
        if(count > 1){
            ListTransform.offsetMax = new Vector2(ItemScrollRectWidth*(count -1),ListTransform.offsetMax.y);
            ListTransform.offsetMin = new Vector2(ListTransform.offsetMin.x,ListTransform.offsetMin.y);
            anItemOffax = (float)0.5/((float)count);
        }else{
            ListTransform.offsetMax = new Vector2(0,ListTransform.offsetMax.y);
            ListTransform.offsetMin = new Vector2(ListTransform.offsetMin.x,ListTransform.offsetMin.y);
            anItemOffax = (float)0.0;
        }
    	LastWidth = ListTransform.rect.width;
	}

    /// <summary>
    /// Same sizing as setWidthOfContent, but also zeroes offsetMin so content that has been
    /// scrolled or resized during a rebuild starts again from its left edge.
    /// </summary>
    public void resetContent(int count)
    {
        if (count > 1)
        {
            ListTransform.offsetMax = new Vector2(ItemScrollRectWidth * (count - 1), ListTransform.offsetMax.y);
            ListTransform.offsetMin = new Vector2( 0, 0);
            anItemOffax = (float)0.5 / ((float)count);
        }
        else
        {
            ListTransform.offsetMax = new Vector2(0, ListTransform.offsetMax.y);
            ListTransform.offsetMin = new Vector2(0, 0);
            anItemOffax = (float)0.0;
        }
        LastWidth = ListTransform.rect.width;
    }

	/***
	 *排版当列表总数为奇数时Item的布局
	 **/
    public void calcultePositionIfOdd(RectTransform gameobject, int Index, int MaxCount) {
		// Reset the scale because re-parenting can leave the card with a scale other than 1 to
		// keep its world size.
		gameobject.localScale = new Vector3(1,1,1);

		if (Index < MaxCount/2){
            gameobject.offsetMax = new Vector2((float)(Index-MaxCount/2)*(leftOffax+rightOffax)-(float)(MaxCount/2- Index -1)*ItemPrefabWidth-ItemPrefabWidth/2,
                ItemScrollRectHeight/2-TopBarOffax);
		}else if (Index > MaxCount/2){
            gameobject.offsetMax = new Vector2((float)(Index-MaxCount/2)*(leftOffax+rightOffax+ItemPrefabWidth)+ItemPrefabWidth/2,
                ItemScrollRectHeight/2-TopBarOffax);
		}else{
            gameobject.offsetMax = new Vector2(ItemPrefabWidth/2,
                ItemScrollRectHeight/2-TopBarOffax);
		}
        // The card's size is fixed by deriving the lower-left corner from the upper-right one.
        gameobject.offsetMin = new Vector2(gameobject.offsetMax.x-ItemPrefabWidth, 
            gameobject.offsetMax.y-ItemPrefabHeight);
	}

	/***
	 *排版当列表总数为偶数时Item的布局
	 **/
    public void calcultePositionIfEven(RectTransform gameobject, int Index, int MaxCount) {
		gameobject.localScale = new Vector3(1,1,1);

		if (Index == MaxCount/2){
            gameobject.offsetMax = new Vector2(ItemPrefabWidth+leftOffax, ItemScrollRectHeight/2-TopBarOffax);
		}else if (Index == MaxCount/2 -1){
            gameobject.offsetMax = new Vector2(-rightOffax, ItemScrollRectHeight/2-TopBarOffax);
		}else if (Index < (MaxCount/2 -1) ){
            gameobject.offsetMax = new Vector2((Index - (MaxCount/2 -1))*(leftOffax+rightOffax+ItemPrefabWidth)-rightOffax,
                ItemScrollRectHeight/2-TopBarOffax);
		}else{
            gameobject.offsetMax = new Vector2((Index - MaxCount/2)*(leftOffax+rightOffax+ItemPrefabWidth)+leftOffax+ItemPrefabWidth,
                ItemScrollRectHeight/2-TopBarOffax);
		}
		gameobject.offsetMin = new Vector2(gameobject.offsetMax.x-ItemPrefabWidth, gameobject.offsetMax.y-ItemPrefabHeight);
	}

    /// <summary>
    /// Fills errorDataList with size placeholder questions; a size of zero or less sets the list to
    /// null, so nothing is added.
    /// </summary>
    public void fakeGameData(int size)
    {
        if (size <= 0) {
            errorDataList = null;
        }
        if (errorDataList != null)
        {
            for (int i = 0; i < size; i++) {
                // Placeholder rows cycle the right answer through 0..3 and mark every even row as
                // an image question.
                ErrorQuestionInfo info = new ErrorQuestionInfo("科学", "数学", i.ToString(), "1", "2", "3", "4", i % 4, "fake", (i % 2 == 0), "", 110);
                errorDataList.Add(info);
            }
        }
    }

    /// <summary>
    /// Timeout guard for the first load: after 5 seconds the progress bar is hidden, then the
    /// coroutine waits frame by frame until a failed reply is flagged and shows a retry dialog
    /// once. onResponse stops it by name on success.
    /// </summary>
    IEnumerator DisMissProssBar() {
        yield return new WaitForSeconds(5);
        ProgressBar.Dismiss();
        while (!isNetWorkError) yield return null;
        if (isNetWorkError) {
            isNetWorkError = false;
            Dialog.Create(this).setDialogActionType(false).SetContent("和服务器的联系断开了，请重试").Show();
        }
    }

    /// <summary>
    /// Sizes must be read before calculateTopAndButton and calculateLeftAndRight, which depend on
    /// them; the request and the timeout start last.
    /// </summary>
    void Start () {
		base.Start();

        lastNormalizePos = 0.0f;

        ProgressBar.Show(this);

        replaceObject = null;
        sRect = ScreenRect.GetComponent<ScrollRect>();
        errorHolderList = new List<ItemHolder>();
        errorDataList = new List<ErrorQuestionInfo>();

        ListTransform = ItemScrollRect.GetComponent<RectTransform>();

        ItemScrollRectHeight = ListTransform.rect.height;
        ItemScrollRectWidth = ListTransform.rect.width;

        ItemPrefabWidth = ItemPrefab.GetComponent<RectTransform>().rect.width;
        ItemPrefabHeight = ItemPrefab.GetComponent<RectTransform>().rect.height;

        ScreenWidth = ScreenRect.GetComponent<RectTransform>().rect.width;
        ScreenHeight = ScreenRect.GetComponent<RectTransform>().rect.height;

        FooterWidth = ItemFooter.GetComponent<RectTransform>().rect.width;
        FooterHeight = ItemFooter.GetComponent<RectTransform>().rect.height;

        calculateTopAndButton();
        calculateLeftAndRight();

        StartCoroutine(ServiceProvider.getErrorQuestion(new OnReceiveJson(onResponse)));
        // Started by name so that StopCoroutine with the same name in onResponse can cancel it.
        StartCoroutine("DisMissProssBar"); 
    }

    /// <summary>
    /// 向服务器发送数据处理的回调
    /// </summary>
    /// <param name="jsonData"></param>
    public void onResponse(JsonData jsonData)
    {
        int resCode = int.Parse(jsonData["errorCode"].ToString());
        string resMessage = jsonData["errorMsg"].ToString();

        if (resCode == 0 && jsonData.Keys.Contains("list") && jsonData["list"] != null)
        {
            JsonData arr = jsonData["list"];
           
            for (int i = 0; i < arr.Count;i++ )
            {
                JsonData item = arr[i];
                ErrorQuestionInfo errorInfo = new ErrorQuestionInfo(item);
                errorDataList.Add(errorInfo);
            }
            StopCoroutine("DisMissProssBar");
            setGameItem();
        }
        else{
            isNetWorkError = true;
        }
    }

    public void onBackBtnClicked()
    {
        Finish();
    }

    public void onScroll(int firstVisiblePosition, int lastVisiblePosition)
    {
        Debug.Log("firstVisiblePosition:"+firstVisiblePosition);
        Debug.Log("lastVisiblePosition:" + lastVisiblePosition);
    }
    

    /// <summary>
    /// Maps the normalized scroll position to a card index. Example with 4 cards: offset 0.125 and
    /// position 0.3 give (0.3 + 0.125) * 3 = 1.275, truncated to card 1; without the offset a
    /// position just short of a card would round down to the previous one.
    /// </summary>
    public void onScroll(Vector2 position)
    {
        if (errorDataList.Count > 2)
            currentIndex = (int)((sRect.horizontalNormalizedPosition + anItemOffax) * (LastLength - 1));
		else
			currentIndex = (int)(sRect.horizontalNormalizedPosition * (LastLength - 1));

        // Clamps the result to 0..LastLength-1, as positions can run past the ends while dragging.
        if (currentIndex < 0)
        {
            currentIndex = 0;
        }else if (currentIndex >= LastLength)
        {
            currentIndex = LastLength - 1;
        }

        lastNormalizePos = sRect.horizontalNormalizedPosition;
    }

    /// <summary>
    /// After half a second, snaps the scroll so card currentIndex fills the view; a single card
    /// maps to position 0 to avoid dividing by zero.
    /// </summary>
    IEnumerator setUIPosition()
    {
        yield return new WaitForSeconds(0.5f);

        if (LastLength > 1)
        {
            sRect.horizontalNormalizedPosition = 1.0f * currentIndex / (LastLength- 1);
        }
        else {
            sRect.horizontalNormalizedPosition = 0.0f;
        }
    }

    /// <summary>
    /// Deleting runs in two stages: here the chosen card is animated away, and objectDelete, called
    /// by iTween when the animation ends, finishes the job. Scrolling and the delete button stay
    /// off until resetGameItem turns them back on.
    /// </summary>
    public void onDelete()
    {
        //目前列表有数据
        if(errorHolderList != null && errorHolderList.Count > 0){

			deleteButton.interactable = false;
			sRect.horizontal = false;

            if (LastLength > 1)
            {
                // Snap to the current card first so the saved world positions match what is on
                // screen.
                sRect.horizontalNormalizedPosition = 1.0f * currentIndex / (LastLength - 1);
            }
            else
            {
                sRect.horizontalNormalizedPosition = 0.0f;
            }

			GameObject cObject = null;
			GameObject rObject = null;
            Boolean isLast = false;
            Vector3 pos = new Vector3();

            long questionId = -1;

            if (errorHolderList != null && errorHolderList.Count > currentIndex)
            {
                //保存下被删除item的位置，和下一个需要移动的item的对象
                cObject = errorHolderList[currentIndex].holder.gameObject;
				questionId = errorDataList[currentIndex].questionId;
                pos = cObject.GetComponent<RectTransform>().position;

                // The neighbour that slides in is the previous card when the last card is deleted,
                // otherwise the next one; a lone card has no neighbour.
                if (currentIndex >= (errorHolderList.Count-1) && currentIndex > 0){
                    rObject = errorHolderList[currentIndex - 1].holder.gameObject;
                    isLast = true;
                }else if (currentIndex < (errorHolderList.Count-1)){
                    rObject = errorHolderList[currentIndex + 1].holder.gameObject;
                }
                //replaceObject指向的对象为删除item后，下一个需要移动位置的item
                replaceObject = rObject;
            }
           
            // The notice is shown now when this delete removes the final entry, before the
            // rebuild.
            if((errorDataList.Count)<=1)
            {
                noQuestionAttion.SetActive(true);
            }
			
            /***
			 * 发送删除请求到服务器
			 */
			 
			if (questionId!= -1){
				// The server removal is sent straight away and its reply is ignored; the local
				// list is updated regardless.
				StartCoroutine(ServiceProvider.removeErrorQuestion(questionId, new OnReceiveJson(jsonData => {
					return;
				})));
			}
			
            List<GameObject> acObjectList = Methods.getChildGameObject(ItemScrollRect);

            // Every other card is destroyed now, as resetGameItem will build them all again; only
            // the two animating cards are kept.
            foreach (GameObject delObject in acObjectList)
            {
                if((cObject != delObject) && (rObject != delObject) && (delObject!= null)){
                    Destroy(delObject);
                }
            }

            // When the 1.5 s shrink ends, iTween calls objectDelete on this object with the
            // deleted card as its argument.
            Hashtable args = new Hashtable();
            args.Add("oncomplete", "objectDelete");
            args.Add("oncompleteparams", cObject);
            args.Add("oncompletetarget", this.gameObject);
            args.Add("scale", new Vector3(0.0f, 0, 0.0f));
            args.Add("time", 1.5f);

            // The deleted card drops down and to the left while shrinking to nothing.
            iTween.MoveTo(cObject, new Vector3(pos.x - 50, pos.y - 250, 10), 1.5f);
            iTween.ScaleTo(cObject, args);
            if (rObject != null && !isLast)
            {
                iTween.MoveTo(rObject, pos, 1.5f);
            }
            else if(rObject != null)
            {
                iTween.MoveTo(rObject, pos, 1.5f);
            }
        }
        else
        {

            if (errorDataList == null || errorDataList.Count <= 0)
            {
                noQuestionAttion.SetActive(true);
            }
        }		
	}

	/// <summary>
	/// One question as loaded from the server or built as a placeholder, with exactly four answer
	/// slots.
	/// </summary>
	public class ErrorQuestionInfo{

		public string type;
		public string sub_type;
		public string question;

		public string[] answers;
		public int rightAnswerIndex;

		public string questionProvider; 

		public bool isImageType;
		public string imageUrl;
        public long questionId;

        public ErrorQuestionInfo(){
            type = null;
        }  
        public ErrorQuestionInfo(string m_type, string m_Sub_type, string m_question, 
							        string answer_0,string answer_1,string answer_2,	string answer_3, int m_rightAnswerIndex,        
							        string m_questionProvider, bool m_isImageType, string m_imageUrl, long m_questionId){

			answers = new string [4];

			type = m_type;
			sub_type = m_Sub_type;
			question = m_question;

			answers[0] = answer_0;
			answers[1] = answer_1;
			answers[2] = answer_2;
			answers[3] = answer_3;

			rightAnswerIndex = m_rightAnswerIndex;
			questionProvider =m_questionProvider;

			isImageType = m_isImageType;
			imageUrl = m_imageUrl;
			questionId = m_questionId;
			
		}
		/// <summary>
		/// Reads one list element; each missing or null key falls back to an empty string, 0, false
		/// or -1.
		/// </summary>
		public ErrorQuestionInfo(JsonData jarr)  {
			answers = new string [4];
			if (jarr.Keys.Contains("topic1")&&jarr["topic1"]!=null){   
				type = (string)jarr["topic1"];
			}else{
				type = string.Empty;
			}
			
			if (jarr.Keys.Contains("topic2")&&jarr["topic2"]!=null){
				sub_type = (string)jarr["topic2"];
			}else{
				sub_type = string.Empty ;
			}
			
			if (jarr.Keys.Contains("title")&&jarr["title"]!=null){
				question = (string)jarr["title"];
			}else{
				question = string.Empty;
			}

			if (jarr.Keys.Contains("answer")&&jarr["answer"]!=null){
				// Used directly as an index into the four answer buttons in setItemData, so it is
				// expected to be 0 to 3.
				rightAnswerIndex = (int)jarr["answer"];
			}else{
				rightAnswerIndex = 0;
			}
			
			if (jarr.Keys.Contains("contributerName")&&jarr["contributerName"]!=null){
				questionProvider = (string)jarr["contributerName"];
			}else{
				questionProvider = string.Empty;
			}

			if (jarr.Keys.Contains("optionType") && jarr["optionType"] != null){
				isImageType = (((int)jarr["optionType"]) == 1);
			}else{
				isImageType = false;
			}

			if (jarr.Keys.Contains("imageUrl")&&jarr["imageUrl"]!=null){
				imageUrl = (string)jarr["imageUrl"];
			}else{
				imageUrl = string.Empty;
			}
            
            if (jarr.Keys.Contains("options")&&jarr["options"]!=null){
                JsonData optionJarr = jarr["options"];
				// Options are copied in order from slot 0 into the four-slot array.
				for(int i = 0 ; i < optionJarr.Count ; i++ ){
					answers[i] = (string)optionJarr[i];
				}
           }else{
               for(int i = 0 ; i < 4; i++ ){
					answers[i] = string.Empty;
				}
           }
		   
			 if (jarr.Keys.Contains("question_id")&&jarr["question_id"]!=null){
                // Parsed from the text form so both numeric and string ids are accepted; -1 marks
                // a question that cannot be deleted on the server.
                questionId = long.Parse(jarr["question_id"].ToString());
            }else{
               questionId = -1;
           }
		   
			// isImageType ends up true exactly when imageUrl is non-empty, whatever optionType
			// held.
			if (imageUrl == null || imageUrl.Length < 1){
				isImageType = false;
			}else{
				isImageType = true;
			}
        }
	}

	/// <summary>
	/// Binds one instantiated card prefab to its text and image parts, found once in the
	/// constructor, and fills them from an ErrorQuestionInfo.
	/// </summary>
	public class ItemHolder {

		public GameObject holder;

		/// <summary>
		/// Static, so every holder shares the controller passed to the most recent constructor; it
		/// supplies the right-answer sprite and runs image downloads.
		/// </summary>
		public static errorQuestionController controll;

		public long questionId;

		public bool imageType;

		public Text questionType;
		public Text questionProvider;
		public Text question;

		public GameObject textAnswer;
		public GameObject imageAnswer;

		public RawImage questionImage;

		public Text answer_first;
		public Text answer_second ;
		public Text answer_third ;
		public Text answer_four ;

		public Image[] QuestionBtn; 

		/// <summary>
		/// Finds parts by child tag. The background's Text components are taken in order as type,
		/// provider and question. Only the answer container matching isImageType gets its four
		/// texts and buttons looked up, so setItemData must be called with data of the same kind.
		/// </summary>
		public ItemHolder(GameObject gameObject, bool isImageType, errorQuestionController contrller) {

			controll = contrller;

			imageType = isImageType;

			holder = gameObject;

			QuestionBtn = new Image[4];
			List<GameObject> acObjectList = Methods.getChildGameObject(gameObject);
			for (int ti = 0; ti < acObjectList.Count; ti++){
				GameObject aGameObject = acObjectList[ti];

				if (aGameObject.tag == "QuestionBackground"){
					questionType = aGameObject.GetComponentsInChildren<Text>()[0];
					questionProvider = aGameObject.GetComponentsInChildren<Text>()[1];
					question = aGameObject.GetComponentsInChildren<Text>()[2];
				}else if (aGameObject.tag == "QuestionTextAnswers"){
					textAnswer = aGameObject;

					if (!isImageType){
						answer_first = textAnswer.transform.Find("btn_answer_one/Text").GetComponent<Text>();
						answer_second = textAnswer.transform.Find("btn_answer_two/Text").GetComponent<Text>();
						answer_third = textAnswer.transform.Find("btn_answer_three/Text").GetComponent<Text>();
						answer_four = textAnswer.transform.Find("btn_answer_four/Text").GetComponent<Text>();
                        QuestionBtn[0] = textAnswer.transform.Find("btn_answer_one").GetComponent<Image>();
                        QuestionBtn[1] = textAnswer.transform.Find("btn_answer_two").GetComponent<Image>();
                        QuestionBtn[2] = textAnswer.transform.Find("btn_answer_three").GetComponent<Image>();
                        QuestionBtn[3] = textAnswer.transform.Find("btn_answer_four").GetComponent<Image>();
					}
				}else if (aGameObject.tag == "QuestionImageAnswers"){
					imageAnswer = aGameObject;
					questionImage = aGameObject.GetComponentInChildren<RawImage>();
					if (isImageType){
						answer_first = imageAnswer.transform.Find("btn_answer_one/Text").GetComponent<Text>();
						answer_second = imageAnswer.transform.Find("btn_answer_two/Text").GetComponent<Text>();
						answer_third = imageAnswer.transform.Find("btn_answer_three/Text").GetComponent<Text>();
						answer_four = imageAnswer.transform.Find("btn_answer_four/Text").GetComponent<Text>();
                        QuestionBtn[0] = imageAnswer.transform.Find("btn_answer_one").GetComponent<Image>();
                        QuestionBtn[1] = imageAnswer.transform.Find("btn_answer_two").GetComponent<Image>();
                        QuestionBtn[2] = imageAnswer.transform.Find("btn_answer_three").GetComponent<Image>();
                        QuestionBtn[3] = imageAnswer.transform.Find("btn_answer_four").GetComponent<Image>();
					}
				}
			}
		}
		/// <summary>
		/// The type line is written only when a type exists, as "type:sub_type". The right answer's
		/// button gets the right-answer sprite, and only the matching answer container is left
		/// active.
		/// </summary>
		public void setItemData(ErrorQuestionInfo mInfo,int index){

			questionId = mInfo.questionId;

			if(mInfo.type != null && mInfo.type.Length>0){
				questionType.text = mInfo.type + ":"+mInfo.sub_type;
			}
			question.text = mInfo.question;

			if (mInfo.questionProvider.Length>0){
				questionProvider.text = "贡献者:" + mInfo.questionProvider;
			}else{
				questionProvider.text = string.Empty;
			}

			answer_first.text = mInfo.answers[0];
			answer_second.text = mInfo.answers[1];
			answer_third.text = mInfo.answers[2];
			answer_four.text = mInfo.answers[3];
            QuestionBtn[mInfo.rightAnswerIndex].sprite = controll.spriteRight;
            if (imageType)
            {
                if (mInfo.imageUrl != null && mInfo.imageUrl != string.Empty)
                {
                    // The download coroutine runs on the controller, as this holder is not a
                    // MonoBehaviour.
                    controll.StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage_NODefault(mInfo.imageUrl, questionImage));
                }
                imageAnswer.SetActive(true);
				
                textAnswer.SetActive(false);
            }
            else
            {
                imageAnswer.SetActive(false);
				
                textAnswer.SetActive(true);
            }
		}
        
	}

    /// <summary>
    /// Called by iTween when the delete animation ends: removes the deleted card, then rebuilds
    /// with the count after removal and the deleted index.
    /// </summary>
    public void objectDelete(GameObject tobject) {
        if (tobject != null) {
            Destroy(tobject);
        }
        // Example: 4 entries with card 1 deleted calls resetGameItem(3, 1).
        resetGameItem(errorDataList.Count-1,currentIndex);
    }

    /*删除item后，重新搭建列表*/
    public void resetGameItem(int arraySize ,int Index){

        errorHolderList.Clear();

        if (errorDataList == null || errorDataList.Count <= 0)
        {
            noQuestionAttion.SetActive(true);
            return;
        }
        
        if (arraySize <= 0 || Index < 0 || Index > arraySize || errorDataList == null){
            deleteButton.interactable = true;
            sRect.horizontal = true;
            replaceObject = null;

            if (errorDataList != null && errorDataList.Count == 1)
            {
                errorDataList.RemoveAt(0);
            }
        }else{

            // The entry is removed only now, so during the animation both lists still matched the
            // cards on screen.
            errorDataList.RemoveAt(Index);

            LastLength = errorDataList.Count;

            resetContent(errorDataList.Count);

            // arraySize equals the new count here, so every remaining entry gets a fresh card.
            if (arraySize % 2 == 0){
                for (int i = 0; i < arraySize; i++){
                    GameObject gameObject = (GameObject)Instantiate(ItemPrefab);
                    gameObject.transform.SetParent(ItemScrollRect.transform);
                    calcultePositionIfEven(gameObject.GetComponent<RectTransform>(),i,arraySize);

                    ErrorQuestionInfo mInfo = errorDataList[i];

                    ItemHolder holder = new ItemHolder(gameObject, mInfo.isImageType, this);

                    holder.setItemData(mInfo, i);
                    errorHolderList.Add(holder);
                }
            }else{
                for (int i = 0; i < arraySize; i++){
                    GameObject gameObject = (GameObject)Instantiate(ItemPrefab);
                    gameObject.transform.SetParent(ItemScrollRect.transform);
                    calcultePositionIfOdd(gameObject.GetComponent<RectTransform>(), i, arraySize);

                    ErrorQuestionInfo mInfo = errorDataList[i];
                    ItemHolder holder = new ItemHolder(gameObject, mInfo.isImageType, this);

                    holder.setItemData(mInfo, i);

                    errorHolderList.Add(holder);
                }
            }

            // The neighbour that slid into place is a leftover copy and is removed now that its
            // rebuilt twin exists.
            if (replaceObject != null)
            {
                Destroy(replaceObject);
                replaceObject = null;
            }

            // Shows the card that slid into the gap. Example: 4 cards with card 1 deleted gives
            // 1/2 = 0.5, the new card 1. Deleting the last card gives Index == arraySize, so the
            // view jumps to the end.
            if (Index != arraySize && arraySize > 1)
            {
                sRect.horizontalNormalizedPosition =1.0f* Index / (arraySize - 1);
            }
            else {
                sRect.horizontalNormalizedPosition = 1.0f;
            }

            deleteButton.interactable = true;
            sRect.horizontal = true;
        }
    }
    /// <summary>
    /// Builds all cards from errorDataList after the first load; an empty list just shows the
    /// notice. The list stays in card order, which the index-based lookups elsewhere rely on.
    /// </summary>
    public void setGameItem(){
        if (errorDataList == null || errorDataList.Count <= 0)
        {
            ProgressBar.Dismiss();
            noQuestionAttion.SetActive(true);
            return;
        }else{
            noQuestionAttion.SetActive(false);
        }

 		int acLength = errorDataList.Count;
        errorHolderList.Clear();
        LastLength = acLength;
		setWidthOfContent(acLength);
		if (acLength % 2 == 0){
			for (int i = 0; i < acLength; i++){
			    GameObject gameObject = (GameObject)Instantiate(ItemPrefab);
				gameObject.transform.SetParent(ItemScrollRect.transform);
				calcultePositionIfEven(gameObject.GetComponent<RectTransform>(), i, acLength);

				ErrorQuestionInfo mInfo = errorDataList[i];

				ItemHolder holder = new ItemHolder(gameObject, mInfo.isImageType, this);

				holder.setItemData(mInfo, i);

                errorHolderList.Add(holder);
			}				
		}else{
			for (int i = 0; i < acLength; i++){
			    GameObject gameObject = (GameObject)Instantiate(ItemPrefab);
				gameObject.transform.SetParent(ItemScrollRect.transform);
				calcultePositionIfOdd(gameObject.GetComponent<RectTransform>(), i, acLength);

				ErrorQuestionInfo mInfo = errorDataList[i];
				ItemHolder holder = new ItemHolder(gameObject, mInfo.isImageType, this);

				holder.setItemData(mInfo, i);

                errorHolderList.Add(holder);
			}
		}
        ProgressBar.Dismiss();
	}

    /// <summary>
    /// Moves to the next card with a slide; on the last card it jumps back to the first instead.
    /// </summary>
    public void onNextQuestion()
    {
        if (currentIndex < LastLength - 1)
        {
            //滑动禁止
            sRect.horizontal = false;
            //禁止按钮，禁止时间为1s
            nextButton.interactable = false;

            GameObject cObject = null;
            GameObject nObject = null;
            Vector3 cPos = new Vector3();
            Vector3 nPos = new Vector3();
            //将本题目和下一个题目获取到，通过动画实现
            if (errorHolderList != null && errorHolderList.Count > currentIndex)
            {
                cObject = errorHolderList[currentIndex].holder.gameObject;
                cPos = cObject.GetComponent<RectTransform>().position;
                if (currentIndex < (errorHolderList.Count - 1))
                {
                    nObject = errorHolderList[currentIndex + 1].holder.gameObject;
                    nPos = nObject.GetComponent<RectTransform>().position;
                }
            }

            // Jumps straight to the next card's position, capped at 1. Example: 4 cards at index 1
            // gives 2/3.
            sRect.horizontalNormalizedPosition = (1.0f * (currentIndex + 1) / (LastLength - 1)) >1 ? 1:(1.0f * (currentIndex + 1) / (LastLength - 1));
            
            Hashtable args = new Hashtable();
            args.Add("oncomplete", "NextQuestionEnable");
            args.Add("oncompletetarget", this.gameObject);
            args.Add("position", nPos);
            args.Add("time", 1.0f);

            if (nObject != null)
            {
                // Both cards saved their positions before the jump, so MoveFrom slides each from
                // its old place to its new one; the next card's completion re-enables input.
                iTween.MoveFrom(nObject, args );
            }

            if (cObject != null)
            {
                iTween.MoveFrom(cObject, cPos, 1.0f);
            }
            // Backup that re-enables input after 1 s even if the iTween completion call never
            // comes, such as when there is no next card to animate.
            StartCoroutine("SureNextQuestionEnable");
        }else
        {
            sRect.horizontalNormalizedPosition = 0.0f;
        }
    }
    IEnumerator SureNextQuestionEnable()
    {
        yield return new WaitForSeconds(1.0f);
        nextButton.interactable = true;
        sRect.horizontal = true;
    }
    public void NextQuestionEnable()
    {
        nextButton.interactable = true;
        sRect.horizontal = true;
    }
}
