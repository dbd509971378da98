using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System;

/// <summary>
/// Profile setup page. It collects name, gender, province and head image, then submits them with
/// ModifyUser.
/// </summary>
public class AccountInfoInitController : BaseLevelBehaviour {

	public Animator provinceShowAnimator;
	public Animator provinceExpandImgAnimator;

	public GameObject ProvinceBtnHint;
	public GameObject ProvinceSelectArea;
	public GameObject choosePhotoPanel;

	public Text ProvinceSelectName;
	public Text ProvinceSelectShortName;
	public InputField NameInput;

	private int gender = -1;
	private bool isFemale;
	private bool isProvinceListShowing;

	private string SelectProvince;
	private string PlayerName;
	private string PlayerSex;
	private string PlayerHeadUrl;

	public RawImage HeadImage;

	private Camera ScenceCamera;

	public Image MaskImage;

	public Texture default_Image;

	public bool isComeFromWelcome;

	// Use this for initialization
	void Start () {
		base.Start ();
		if(mStartIntent != null){
			// The caller must put a bool under "isFromWelcome". onBack uses it to choose between
			// going back and opening the login page.
			isComeFromWelcome = (bool)mStartIntent.GetParams("isFromWelcome");
		}

		ScenceCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		isProvinceListShowing = false;

		PlayerName = LightDataRefrence.GetUserName();
		PlayerHeadUrl = LightDataRefrence.GetUserHeadUrl();

		if(!string.IsNullOrEmpty(PlayerName)){
			NameInput.text = PlayerName;
		}

		// A stored head URL hides the mask. An illegal URL is swapped for the default image and
		// default URL, so onEditFinish still accepts it.
		if(!string.IsNullOrEmpty(PlayerHeadUrl)){
			MaskImage.gameObject.SetActive(false);
			if(PlayerHeadUrl != null && Methods.isLegalHeadUrl(PlayerHeadUrl)){
				StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(PlayerHeadUrl, HeadImage));
           	} else {
           	    HeadImage.texture = default_Image;
           	    PlayerHeadUrl = PublicDataType.default_imgurl;
           	}
		}
	}

	public void onBack(){
		AudioClickSound ();
		if(!isComeFromWelcome){
			onBackKeyDown();
		} else {
			LevelIntent intent = new LevelIntent();
			intent.NewPageName = "AccountLoginPage";
			StartPageAndFinishSelf(intent);
		}
	}

	public void onEditFinish(){
		AudioClickSound ();

		// A blank or space-only URL counts as missing. Debug mode fills in the default URL instead
		// of blocking. The checks run head, name, province, gender, and only the first failure
		// shows a dialog.
		if(PlayerHeadUrl == null || PlayerHeadUrl.Replace (" ", string.Empty).Equals(string.Empty)){
         	if(PublicDataType.isDebugMode){
                 PlayerHeadUrl = PublicDataType.default_imgurl;
         	} else {
				ShowHeadUrlError();
				return;
			}
		}

		// The limit counts bytes as measured by Methods.GetBytesOfString, not characters. It is
		// the same 16 that NameEditEnd applies.
		if(PlayerName == null || PlayerName.Replace (" ", string.Empty).Equals(string.Empty) || Methods.GetBytesOfString(PlayerName) > 16){
			ShowUserNameError();
			return;
		}

		if(SelectProvince == null || SelectProvince.Equals(string.Empty)){
			ShowProvinceError();
			return;
        }

		if(gender == -1){
			ShowSexError();
			return;
		}
      	
		string player_id = LightDataRefrence.GetUserId ().ToString();
		// Provinces not found in getProvinceId are sent with id 63.
		int province_id = PublicDataType.getProvinceId.ContainsKey(SelectProvince) ? PublicDataType.getProvinceId[SelectProvince] : 63;

		StartCoroutine(ServiceProvider.ModifyUser(PlayerName, gender, province_id, SelectProvince, PlayerHeadUrl , new OnReceiveJson(delegate(JsonData result){
			// errorCode 0 opens the main page and -2 shows the sensitive-word dialog. Any other
			// code shows the server's errorMsg.
			int errorCode = int.Parse(result["errorCode"].ToString());
			string errorMsg = result["errorMsg"].ToString();
           
          	if(errorCode == 0){
          		AudioClickSound();
          	    LevelIntent intent = new LevelIntent();
          	    intent.NewPageName = "GameMainPage";
          	    StartPage(intent);
				Umeng.GA.SetUserLevel(1);
             } else if(errorCode == -2) {
				ShowWrongWordError();
			} else {
				ShowErrorMessage(errorMsg);
			}
      	})));
      	// Logged on every submit that passes validation, before the server replies.
      	Umeng.Analytics.Event("submitBtnInLoginInfoInput");
  }

	public void ChoosePictureFromAlbum()
	{
		OnDialogDismiss();
		DeviceUtils.GetPhotoFormPicker(this.gameObject.name, "onPhotoChoosed");
	}

	public void ChoosePictureFromCamera()
	{
		OnDialogDismiss();
		DeviceUtils.GetPhotoFromCamera(this.gameObject.name,"onPhotoChoosed");
	}

	public void ChooseHeadImage(){

		AudioClickSound ();

		choosePhotoPanel.SetActive (true);
	}

	public void OnDialogDismiss(){
		choosePhotoPanel.SetActive (false);
	}

	/// <summary>
	/// Native code calls this by name, using gameObject.name and the string "onPhotoChoosed".
	/// Renaming it breaks both picker calls.
	/// </summary>
	private void onPhotoChoosed(string fileName){
		StartCoroutine(LoadTexture(fileName));
	}

	IEnumerator LoadTexture(string name){
		byte[] headData = null;
		// Cleared first, so a submit during the upload fails the missing-head check. It is set
		// again only when the upload returns errorCode 0.
		PlayerHeadUrl = null;
		// The picker hands back a file name relative to persistentDataPath.
		string path = "file://" + Application.persistentDataPath + "/" + name;
		Debug.Log ("tester load Text " + path);
		WWW www = new WWW(path);
		do{
		}while(!www.isDone);

		yield return www;
		HeadImage.texture = www.texture;
		headData = www.texture.EncodeToPNG();
		MaskImage.gameObject.SetActive (false);
		StartCoroutine (AsyncImageDownload.UpLoadImage (name, headData, new OnReceiveJson (delegate(JsonData jsonData) {
			int errorCode = int.Parse(jsonData["errorCode"].ToString());

			string content = jsonData["errorMsg"].ToString();
			Debug.Log("UpLoad Image");

			if (errorCode == 0){
				PlayerHeadUrl = jsonData["url"]["mainUrl"].ToString ();
				Debug.Log("PlayerHeadUrl");
			} else {
				ShowErrorMessage("上传图像失败，请检查网络连接");
			}
		})));	
	}

	public void onPrivinceSelect(){
		if(isProvinceListShowing){
			CloseProvinceSpinner();
		}else{
			ShowProvinceSpinner();
		}
	}

	private void CloseProvinceSpinner(){
		provinceShowAnimator.SetBool ("isOpen", false);
		provinceExpandImgAnimator.SetBool ("isExpand", false);
		isProvinceListShowing = false;
	}

	private void ShowProvinceSpinner(){
		provinceShowAnimator.SetBool ("isOpen", true);
		provinceExpandImgAnimator.SetBool ("isExpand", true);
		isProvinceListShowing = true;
	}

	/// <summary>
	/// Expects "name|shortName". A string without '|' makes names[1] throw
	/// IndexOutOfRangeException.
	/// </summary>
	public void setPlayerProvince(string province){
		string[] names = province.Split ('|');
		SelectProvince = names[0];
		// The first selection swaps the hint for the selection area. Later selections only update
		// the text.
		if(!ProvinceSelectArea.activeSelf){
			ProvinceBtnHint.SetActive(false);
			ProvinceSelectArea.SetActive(true);
		}
		ProvinceSelectName.text = names[0];
		ProvinceSelectShortName.text = names[1];
		CloseProvinceSpinner ();
	}

	/// <summary>
	/// Only the selecting toggle event sets gender. Deselecting leaves the last choice in place.
	/// </summary>
	public void setPlayerMen(bool isSelect){
		if(isSelect){
			AudioClickSound();
			gender = PublicDataType.Man;
		}
	}

	public void setPlayerWomen(bool isSelect){
		if(isSelect){
			AudioClickSound();
			gender = PublicDataType.Woman;
		}
	}

	public void NameEditEnd(string playerName){
		// An over-long name clears PlayerName, so onEditFinish also rejects it until a valid name
		// is entered.
		if(Methods.GetBytesOfString(playerName) > 16){
			PlayerName = string.Empty;
			ShowUserNameError();
			return;
		}
		PlayerName = playerName;
	}

	private void ShowUserNameError(){
		AudioShowDialog();
		Dialog.Create(this)
			.SetContent("用户名要求为1~16个字符，请重新输入")
			.SetPositiveAction(delegate{
            	AudioClickSound();
            	NameInput.text = string.Empty;
			})
			.Show();
	}

	private void ShowProvinceError(){
		AudioShowDialog();
		Dialog.Create(this)
			.SetContent("请选择您的省份")
			.SetPositiveAction(delegate{
            	AudioClickSound();
			})
			.Show();
	}

	private void ShowSexError(){
		AudioShowDialog();
		Dialog.Create(this)
			.SetContent("请选择您的性别")
			.SetPositiveAction(delegate{
            	AudioClickSound();
			})
			.Show();
	}

	private void ShowHeadUrlError(){
		AudioShowDialog();
		Dialog.Create(this)
			.SetContent("请上传您的头像")
			.SetPositiveAction(delegate{
            	AudioClickSound();
			})
			.Show();
	}

	private void ShowWrongWordError(){
		AudioShowDialog();
		Dialog.Create(this)
			.SetContent("请勿输入敏感词汇")
			.SetPositiveAction(delegate{
            	AudioClickSound();
			})
			.Show();
	}

	private void ShowErrorMessage(string error){
		AudioShowDialog();
		Dialog.Create(this)
			.SetContent(error)
			.SetPositiveAction(delegate{
            	AudioClickSound();
			})
			.Show();
	}
}
