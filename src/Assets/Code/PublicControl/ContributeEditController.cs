using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Page for writing a contributed question: two topic levels, the question text, an optional image
/// and four answers.
/// </summary>
public class ContributeEditController : BaseLevelBehaviour
{
	public Text TopTopicNameText;
	public Text SecondTopicNameText;

	public Text CommonToggleText;
	public Text ImageToggleText;

	public InputField QuestionInputField;

	public Image QuestionImageArea;
	public RawImage QuestionImage;
	public Image AddImageIcon;
	public InputField[] AnswerOptionsInput;
	public Text[] txtPlaceHolders;
	public GameObject ImageTypeDialog;
    //新添加的批量X删除题面图片按钮
    public GameObject ImageCloseBtn;

    //题面图片的长宽值
    private float RawImageWidth;
    private float RawImageHeight;
    
	public Button[] buttonInput;
	public Button CommitButton;

	private string TopTopicName;
	private string SecondTopicName;
	private int iOptionType;

	/// <summary>
	/// Limits depend on the question type: common is 50 for the question and 12 per answer, image
	/// is 19 and 7.
	/// </summary>
	private int QuestionLength = 50;
	private int AnswerLength = 12;

	private Animator ContributeQuestionChangeAnimator;

	private Camera ScenceCamera;

	private string QuestionContent = string.Empty;
	private string[] Answers = new string[4];

	private long TopTopicId = -1;
	private long SecondTopicId = -1;

	private byte[] QuestionImageData = null;
	private string ImageName = null;

	private string sImageUrl = string.Empty;

	bool EnableNetWorkStatus = true;

	string jsonRegist = null;

	void Start()
	{
		base.Start ();
		ScenceCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		ContributeQuestionChangeAnimator = GetComponent<Animator>();

        //获取原始图片的显示区域的长宽值
        RawImageWidth = QuestionImage.rectTransform.rect.width;
        RawImageHeight = QuestionImage.rectTransform.rect.height;
    }

    /// <summary>
    /// 批量删除X的方法，即“删除图片”的按钮方法
    /// </summary>
    public void setNoPicture()
    {
        //批量X删除原始图片
        QuestionImage.texture = null;
        //批量X删除原始图片的png原始文件
        QuestionImageData = null;
        //批量删除图片消失
        ImageCloseBtn.SetActive(false);
        QuestionImageData = null;
    }

	/// <summary>
	/// The page comes back here from the topic pages. "topic_id" and "topic_name" come from the
	/// second topic page and set the second-level topic.
	/// </summary>
	void OnEnable()
	{
		onEnable ();
		if (mReturnIntent == null) return;

		if (mReturnIntent.GetParams("top_topic_id") != null) {
			TopTopicId = (long)mReturnIntent.GetParams("top_topic_id");
			TopTopicName = mReturnIntent.GetParams("top_topic_name") as string;
		} 
		if (mReturnIntent.GetParams ("second_topic_id") != null) {
			SecondTopicId = (long)mReturnIntent.GetParams("second_topic_id");
			SecondTopicName = mReturnIntent.GetParams("second_topic_name") as string;
		}
		if (mReturnIntent.GetParams ("topic_id") != null) {
			SecondTopicId = (long)mReturnIntent.GetParams("topic_id");
			SecondTopicName = mReturnIntent.GetParams("topic_name") as string;
		}

		TopTopicNameText.text = TopTopicName;
		SecondTopicNameText.text = SecondTopicName;
	}

	public void OnTopTopicChooseClicked()
	{
		AudioClickSound ();
		AudioPageChange();
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "TopTopicPagePrefab";
		StartPage(intent);
		return;
	}

	public void OnSecondTopicChooseClicked()
	{
		AudioClickSound ();
		AudioPageChange();
		// A second-level topic can only be chosen after a top-level topic.
		if (TopTopicId == -1 || string.IsNullOrEmpty (TopTopicName)) {
			Dialog.Create(this).SetContent("请选择一级主题").Show();
			return;
		}

		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "SecondTopicPagePrefab";
		intent.AddParams("topic_id",TopTopicId);
		intent.AddParams("topic_name",TopTopicName);
		StartPage(intent);
		return;
	}

	public void OnCommonToggleChoosed(bool value)
	{
		if (value) {
			AudioClickSound ();
			iOptionType = PublicDataType.CommonQuestion;
			HideImageArea();
			SetTextActive(CommonToggleText, true);
			SetTextActive(ImageToggleText, false);
			// Switching type keeps existing text only if it fits the new limit, otherwise the text
			// is cleared.
			if (QuestionInputField.text == null)
			{
				setConstrains(50,12,50);
			}
			else
			{
				if (50 < QuestionInputField.text.Length)
				{
					Dialog.Create(this).SetContent("字数过多").Show();
					QuestionInputField.text = string.Empty;
					setConstrains(50,12,50);
				}
				else
				{
					setConstrains(50-QuestionInputField.text.Length,12,50);
				}
			}
            Umeng.Analytics.Event("literatureTabTapped");
        }
	}

	public void OnImageTogglechoosed(bool value)
	{
		if (value) {
			AudioClickSound ();
			iOptionType = PublicDataType.ImageQuestion;
			ShowImageArea();
			SetTextActive(ImageToggleText, true);
			SetTextActive(CommonToggleText, false);
			if (QuestionInputField.text == null)
			{
				setConstrains(19,7,19);
			}
			else
			{
				// Text written in common mode can exceed 19 characters, so switching to image mode
				// may clear it.
				if (19 < QuestionInputField.text.Length)
				{
					Dialog.Create(this).SetContent("字数过多").Show();
					QuestionInputField.text = string.Empty;
					setConstrains(19,7,19);
				}
				else
				{
					setConstrains(19-QuestionInputField.text.Length,7,19);
				}
			}
            Umeng.Analytics.Event("ImageTabTapped");
        }
	}
	
	/// <summary>
	/// questionLength is only shown in the placeholder, while maxLength becomes the enforced limit.
	/// txtPlaceHolders needs at least 5 entries: 0 for the question, 1 for the correct answer, 2 to
	/// 4 for the wrong answers.
	/// </summary>
	private void setConstrains(int questionLength,int answerLength,int maxLength)
	{
		QuestionLength = maxLength;
		AnswerLength = answerLength;
		txtPlaceHolders[0].text = (questionLength).ToString() + "字";
		txtPlaceHolders[1].text = "正确答案（最多" + AnswerLength + "个字）";
		for (int i = 2; i < 5; i++)
		{
			txtPlaceHolders[i].text = "错误答案（最多" + AnswerLength + "个字）";
		}
	}
	
	private void SetTextActive(Text text, bool isActive)
	{
		if (isActive)
		{
			text.color = Color.white;
		}
		else
		{
			text.color = Color.black;
		}
	}

	void ShowImageArea()
	{
		ContributeQuestionChangeAnimator.SetBool("isImageMode", true);
	}
	
	void HideImageArea()
	{
		ContributeQuestionChangeAnimator.SetBool("isImageMode", false);
	}

	/// <summary>
	/// Until both topics are chosen, the inputs stay locked and the five buttonInput overlays are
	/// shown so taps reach them instead.
	/// </summary>
	public void onInputFieldTouchedCheck()
	{
		if (TopTopicId == -1 || SecondTopicId == -1) {
			Dialog.Create (this).SetContent ("请先选择主题").Show ();
			QuestionInputField.interactable = false;
			for (int i = 0; i < 4; i++) {
				AnswerOptionsInput [i].interactable = false;
			}
			for (int j = 0; j < 5; j++) {
				buttonInput [j].interactable = true;
				buttonInput [j].gameObject.SetActive (true);
			}
		} else {
			QuestionInputField.interactable = true;
			for (int i = 0; i < 4; i++) {
				AnswerOptionsInput [i].interactable = true;
			}
			for(int j = 0; j < 5; j++){
				buttonInput [j].interactable = false;
				buttonInput [j].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Over-long input is reverted to the last accepted text. The remaining count uses the limit of
	/// the current type.
	/// </summary>
	public void OnQuestionEditValueChange(string value)
	{
		if (value.Length > QuestionLength) {
			Dialog.Create(this).SetContent("字数过多").Show();
			QuestionInputField.text = QuestionContent;
		} else {
			QuestionContent = value;
			if (iOptionType == PublicDataType.CommonQuestion) {
				txtPlaceHolders [0].text = (50 - QuestionContent.Length).ToString () + "字";
			} else {
				txtPlaceHolders [0].text = (19 - QuestionContent.Length).ToString () + "字";
			}
		}
	}

	/// <summary>
	/// Whitespace-only input clears the field.
	/// </summary>
	public void OnQuestionEditValueEnded(string value)
	{
		if (value.Trim().Equals(string.Empty))
		{
			QuestionInputField.text = string.Empty;
			return;
		}
		QuestionContent = value;
	}

	public void OnAddImageClicked()
	{
		if (TopTopicId != -1 && SecondTopicId != -1) {
			ImageTypeDialog.SetActive (true);
		} else {
			Dialog.Create (this).SetContent ("请先选择主题").Show ();
		}
	}

	public void ChoosePictureFromAlbum()
	{
		OnDialogDismiss ();
		DeviceUtils.GetPhotoFormPicker (gameObject.name, "onPhotoChoosed");
	}
	
	public void ChoosePictureFromCamera()
	{
		OnDialogDismiss();
		DeviceUtils.GetPhotoFromCamera (gameObject.name, "onPhotoChoosed");
	}
	
	/// <summary>
	/// Called by name from DeviceUtils, so the method name must stay "onPhotoChoosed". A new photo
	/// clears sImageUrl so that it gets uploaded again on commit.
	/// </summary>
	void onPhotoChoosed(string fileName)
	{
		ImageName = fileName;
		sImageUrl = string.Empty;
		StartCoroutine (LoadTexture (fileName));
	}
	
	/// <summary>
	/// The chosen picture is expected under Application.persistentDataPath.
	/// </summary>
	IEnumerator LoadTexture(string name)
	{
        //首先获取保存图片的路径
        string path = "file://" + Application.persistentDataPath + "/" + name;
        Debug.Log("tester load Text " + path);
        //加载这个图片
        WWW www = new WWW (path);
		while (!www.isDone) {
		}
		yield return www;

        Texture2D texture = www.texture;
        //设置显示图片的宽度
        int newWidth = texture.width;
        int newHeight = texture.height;
        //如果图片的宽比高大，那么根据大的值的宽度计算比值
        if (texture.width > texture.height)
        {
            newWidth = (int)RawImageWidth;
            newHeight = (int)(RawImageWidth / texture.width * texture.height);
        }
        else//如果图片的宽小于高，那么根据大的值为高的值，计算比值
        {
            newHeight = (int)RawImageHeight;
            newWidth = (int)(RawImageHeight / texture.height * texture.width);
        }
        //设置缩放的大小
        QuestionImage.gameObject.transform.localScale = new Vector3(newWidth * 1.0f / RawImageWidth, newHeight * 1.0f / RawImageHeight, 1);
        //设置采图区域内的照片
        QuestionImage.texture = texture;
        //出现批量X删除图片的按钮
        ImageCloseBtn.SetActive(true);
        //记录这个png文件
        QuestionImageData = texture.EncodeToPNG ();
	}

	public void OnDialogDismiss()
	{
		ImageTypeDialog.SetActive (false);
	}

	public void OnAnswerOneValueChange(string value)
	{
		OnAnswerValueChange (0, value);
	}
	
	public void OnAnswerOneEditEnded(string value)
	{
		if (value.Trim().Equals(string.Empty))
		{
			AnswerOptionsInput[0].text = string.Empty;
			return;
		}
		OnAnswerEditEnded (0, value);
	}

	public void OnAnswerTwoValueChange(string value)
	{
		OnAnswerValueChange (1, value);
	}
	
	public void OnAnswerTwoEditEnded(string value)
	{
		if (value.Trim().Equals(string.Empty))
		{
			AnswerOptionsInput[1].text = string.Empty;
			return;
		}
		OnAnswerEditEnded (1, value);
	}

	public void OnAnswerThreeValueChange(string value)
	{
		OnAnswerValueChange (2, value);
	}
	
	public void OnAnswerThreeEditEnded(string value)
	{
		if (value.Trim().Equals(string.Empty))
		{
			AnswerOptionsInput[2].text = string.Empty;
			return;
		}
		OnAnswerEditEnded (2, value);
	}

	public void OnAnswerFourValueChange(string value)
	{
		OnAnswerValueChange (3, value);
	}
	
	public void OnAnswerFourEditEnded(string value)
	{
		if (value.Trim().Equals(string.Empty))
		{
			AnswerOptionsInput[3].text = string.Empty;
			return;
		}
		OnAnswerEditEnded (3, value);
	}

	/// <summary>
	/// Over-long input is reverted to the last accepted answer for that slot.
	/// </summary>
	public void OnAnswerValueChange(int index, string value)
	{
		if (value.Length > AnswerLength) {
			Dialog.Create(this).SetContent("选项不能多于" + AnswerLength + "个字").Show();
			AnswerOptionsInput[index].text = Answers[index];
		} else {
			Answers [index] = value;
		}
	}
	
	public void OnAnswerEditEnded(int index, string value)
	{
		Answers [index] = value;
	}

	/// <summary>
	/// An image question needs image data. Common questions, or image questions whose image is
	/// already uploaded, are submitted directly. Otherwise the image is uploaded first, and the
	/// question is only submitted when errorCode is 0.
	/// </summary>
	public void OnCommitClicked()
	{
		AudioClickSound ();
		Debug.Log("iOptionType:" + iOptionType + "questionimagedata:" + QuestionImageData);
		if (iOptionType == PublicDataType.ImageQuestion) {
			if (QuestionImageData == null || QuestionImageData.Length == 0) {
				AudioShowDialog();
				Dialog.Create(this).SetContent("请添加图片")
				.SetPositiveAction( () =>
				                   {
					AudioClickSound ();
				}).Show();
				return;
			} 
		}
		
		if (iOptionType == PublicDataType.CommonQuestion || !string.IsNullOrEmpty(sImageUrl)) {
			validateAndSubmitContribute();
			return;
		} else {
			StartCoroutine(AsyncImageDownload.UpLoadImage(ImageName, QuestionImageData, (JsonData result) => {
				int errorCode =int.Parse(result["errorCode"].ToString());
				string errorMessage =  result["errorMsg"].ToString();
				if (errorCode == 0)
				{
					sImageUrl = result["url"]["mainUrl"].ToString();
					Debug.Log ("uploading image succeed with imageUrl: " + sImageUrl);
					validateAndSubmitContribute();
				}
			}));
		}
	}

	private bool validateAndSubmitContribute()
	{
		string message = null;
		if (TopTopicId == -1 || SecondTopicId == -1)
		{
			message = "请选择主题";
		} else if (string.IsNullOrEmpty (QuestionContent) || QuestionContent.Trim ().Length == 0) {
			message = "请填写题干";
		} else if (Answers.Length != 4 || string.IsNullOrEmpty (Answers [0]) || string.IsNullOrEmpty (Answers [1]) || string.IsNullOrEmpty (Answers [2]) 
		           || string.IsNullOrEmpty (Answers [3]) || Answers [0].Trim ().Equals (string.Empty) || Answers [1].Trim ().Equals (string.Empty) || Answers [2].Trim ().Equals (string.Empty) || Answers [3].Trim ().Equals (string.Empty)) 
		{
			message = "每一个选项都要填写\n请补充完整";
		} 
		
		if (message != null) 
		{
			AudioShowDialog();
			Dialog.Create(this).SetContent(message)
			.SetPositiveAction( () =>
			                   {
				AudioClickSound ();
			}).Show();
			return false;
		}
		
		if (!DeviceUtils.IsNetworkAvailable()) {
			NetWorkAttention.Create().Show();
			return false;	
		}

		Hashtable jsonData=new Hashtable();
		
		jsonData["answer"] = "1";
		
		jsonData["imageUrl"] = iOptionType == PublicDataType.ImageQuestion ? sImageUrl : string.Empty;
		
		// Options are sent in input order, and the first input is the one labelled as the correct
		// answer.
		ArrayList options =new ArrayList();
		for (int i = 0; i < 4; i++)
		{
			options.Add(Answers[i]);
		}
		jsonData["options"] = options;
		
		jsonData["title"] = QuestionContent;
		
		jsonData["optionType"] = iOptionType;
		
		jsonData["contributerName"] = Variables.UserInfo != null ? Variables.UserInfo.name : string.Empty;

		string json = MiniJsonExtensions.toJson(jsonData);
		// jsonRegist holds the last payload sent, so an identical payload is not sent again. A
		// server error resets it to null so the same content can be retried.
		if ( jsonRegist !=  json  ) {
			StartCoroutine (ServiceProvider.SubmitContributeSubject (MiniJsonExtensions.toJson(jsonData), TopTopicId, TopTopicName, SecondTopicId, SecondTopicName, response => {
				int errorCode = int.Parse (response ["errorCode"].ToString ());
				string errorMessage = response ["errorMsg"].ToString ();
				if (errorCode == 0) {
					AudioShowDialog ();
					Dialog.Create (this).SetContent ("提交成功，等待审核").
						SetPositiveAction (() => {
							AudioClickSound ();
							clearInputs ();
						}).Show ();
				} else {
					jsonRegist = null;
				}
			}));
		}
		jsonRegist = json;
        //提交之后，无论成功与否都消除图片
        setNoPicture();
        ImageCloseBtn.SetActive(false);
        Umeng.Analytics.Event("SubmitSubjectButtonTapped");
		return true;
	}

	/// <summary>
	/// Runs only after a successful submit. The option type is kept and its limits are applied
	/// again.
	/// </summary>
	private void clearInputs()
	{
		TopTopicNameText.text = "一级主题";
		TopTopicId = -1;
		TopTopicName = string.Empty;
		SecondTopicNameText.text = "二级主题";
		SecondTopicId = -1;
		SecondTopicName = string.Empty;
		QuestionInputField.text = string.Empty;
		QuestionInputField.interactable = false;
		QuestionContent = string.Empty;
		sImageUrl = null;
		QuestionImageData = null;
		for (int i = 0; i < 4; i++) {
			AnswerOptionsInput [i].text = string.Empty;
			Answers = new string[4];
			AnswerOptionsInput [i].interactable = false;
		}
		for (int j = 0; j < 5; j++) {
			buttonInput [j].gameObject.SetActive (true);
			buttonInput [j].interactable = true;
		}
		if (iOptionType == PublicDataType.ImageQuestion) {
			setConstrains (19, 7, 19);
		} else {
			setConstrains (50, 12, 50);
		}
	}

	public void onResponse(JsonData data)
	{
	}

	public void onBack()
	{
		AudioClickSound ();
		onBackKeyDown ();
	}

	public override void onBackKeyDown ()
	{
		// When a dialog is open, the back key only clears the dialog status and stays on this
		// page.
		if ( GlobalMessageBridge.dialogStatus != -1 ) {
			GlobalMessageBridge.dialogStatus = -1;
			return;
		}
		AudioPageChange ();
		LevelIntent returnIntent = new LevelIntent();
		returnIntent.NewPageName = "ContributePagePrefab";
		StartPageAndFinishSelf (returnIntent);
	}
}
