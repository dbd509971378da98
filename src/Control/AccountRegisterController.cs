using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Phone entry and SMS check-code page. Once the server accepts the code, the number is saved and
/// the confirm page opens.
/// </summary>
public class AccountRegisterController : BaseLevelBehaviour {

    private const int WAIT_TIME = 60;

    //计时器text
    public Text CheckCodeTimerSeconds;
    public Button CheckCodeBtn;
    public Button CommitCodeBtn;
    public Sprite NormalBg;
    public Sprite TimerBg;
    public InputField PhoneNumberInput;
    public InputField CheckCodeInput;
    public GameObject ToggleToPassCode;

    string PhoneNumber;
    string CheckCode;
    int RestTime;
    Image CheckCodeImage;
    string RightCheckCode;

    int PhoneNumLen;
    bool PhoneIsTooLong;

    bool isPassCode;

	bool mIsFromSetting;

    void Start() {
        base.Start();
        // Enabled only while the code field holds exactly 6 characters.
        CommitCodeBtn.interactable = false;
		getParam ();
        isPassCode = false;
        CheckCodeImage = CheckCodeBtn.GetComponent<Image>();
        PhoneNumLen = 0;
        PhoneIsTooLong = false;

		if (PublicDataType.isDebugMode) {
			ToggleToPassCode.SetActive(true);
		}//end if
    }//end void

	void getParam(){
		mIsFromSetting = false;
         if (mStartIntent != null){
			mIsFromSetting = (bool)mStartIntent.GetParams("is_from_setting");
		}
	}//end void

    void OnDisable() {
        StopAllCoroutines();
    }//end void



    public void BackClicked() {
        // A disabled button means the countdown is running; its normal look is restored before
        // leaving.
        if (!CheckCodeBtn.enabled) {
            CheckCodeBtNormal();
        }//end if
        AudioClickSound();
        onBackKeyDown();
    }//end void

    public void OnCheckCodeClicked() {
        AudioClickSound();
        if (string.IsNullOrEmpty(PhoneNumber) || !Methods.isLegalPhoneNum(PhoneNumber)) {
            ShowPhoneNumberError();
            return;
        }//end if

        // The tick fires at once and then every second, showing 60 down to 0. At 0 the button is
        // restored, about 60 s after the click.
        RestTime = WAIT_TIME;
        CheckCodeBtn.enabled = false;
        CheckCodeImage.sprite = TimerBg;
        CheckCodeTimerSeconds.gameObject.SetActive(true);
        InvokeRepeating("UpdateRestTime", 0, 1);
		// Both calls use the string form because StopCoroutine(string) only stops coroutines
		// started by name. A second request restarts the ten-minute timer instead of adding
		// another.
		StopCoroutine("TenMinuteOutOfTime");
		StartCoroutine("TenMinuteOutOfTime");
		StartCoroutine(ServiceProvider.GetCheckCode(PhoneNumber, onResponse));
    }//end void

	IEnumerator TenMinuteOutOfTime(){
		// 600 s = 10 minutes after the last request.
		yield return new WaitForSeconds (600);
     ShowCheckCodeOutOfDate ();
	}//end IEnumerator TenMinuteOutOfTime(){
    void UpdateRestTime() {
        CheckCodeTimerSeconds.text = RestTime.ToString();
        if (RestTime == 0) {
            CheckCodeBtNormal();
            CancelInvoke("UpdateRestTime");
        } else {
            RestTime--;
        }//end if else
    }//end void

    void CheckCodeBtNormal() {
        CheckCodeBtn.enabled = true;
        CheckCodeTimerSeconds.gameObject.SetActive(false);
        CheckCodeImage.sprite = NormalBg;
    }//end void

    public void OnLoginClicked() {
        AudioClickSound();
        if (string.IsNullOrEmpty(PhoneNumber) || !Methods.isLegalPhoneNum(PhoneNumber)) {
            ShowPhoneNumberError();
            return;
        }//end if

        // isPassCode is flipped by the debug-only toggle and lets submission go ahead without a
        // code.
        if (!isPassCode) {
            if (string.IsNullOrEmpty(CheckCode)) {
                ShowCheckCodeError();
                return;
            }//end if
        }//end if

        // Debug mode skips server verification even when a code was entered.
        if (PublicDataType.isDebugMode) {
            LightDataRefrence.SavePhoneNumber(PhoneNumber);
            AudioPageChange();
            LevelIntent intent = new LevelIntent();
            intent.NewPageName = PagePrefabCollection.AccountRegisterConfirm;
			// From settings this page finishes as the confirm page opens; otherwise it is left
			// open.
			if (mIsFromSetting){
				intent.AddParams("is_from_setting", true);
            	StartPageAndFinishSelf(intent);
			}else{
        		intent.AddParams("is_from_setting", false);
        		StartPage(intent);	
			}//end if else
        } else {
            StartCoroutine(ServiceProvider.IdentifyCheckCode(PhoneNumber, CheckCode, onCheckRespose));
        }//end if else
    }//end void

    /// <summary>
    /// Set only when editing ends, so the checks use the last committed text.
    /// </summary>
    public void OnPhoneNumberEnd(string phoneNumber) {
        PhoneNumber = phoneNumber;
    }//end void

    public void OnCheckCodeEnd(string checkCode) {
        CheckCode = checkCode;
        if (checkCode.Length < 6) {
            CommitCodeBtn.interactable = false;
        }//endif
    }//end void

    public void OnCheckCodeValueChange(string checkCode) {
        if (checkCode.Length == 6) {
            CommitCodeBtn.interactable = true;
        } else {
            CommitCodeBtn.interactable = false;
        }//end if else
    }//end void

    private void ShowPhoneNumberError() {
        AudioShowDialog();
        Dialog.Create(this).SetContent("手机号输入错误，请重新输入").SetPositiveAction(() => {
            AudioClickSound();
            PhoneNumberInput.text = string.Empty;
        }).Show();
    }//end void ShowPhoneNumberError

    private void ShowCheckCodeError() { 
        AudioShowDialog();
        Dialog.Create(this).SetContent("验证码输入错误\n请重新输入").SetPositiveAction(() => {
            AudioClickSound();
            CheckCodeInput.text = string.Empty;
        }).Show();
    }//end void ShowCheckCodeError

    private void ShowCheckCodeOutOfDate() {
        AudioShowDialog();
        Dialog.Create(this).SetContent("验证码超时，请重新获取验证码").SetPositiveAction(() => {
            AudioClickSound();
            CheckCodeInput.text = string.Empty;
        }).Show();
    }//end void ShowCheckCodeOutOfDate

    /// <summary>
    /// The send result is ignored; the countdown runs even if the request failed.
    /// </summary>
    public void onResponse(JsonData jsondata) {
    }//end void onResponse

    /// <summary>
    /// Any non-zero code is reported as a wrong code.
    /// </summary>
    public void onCheckRespose(JsonData jsondata) {
        int errorCode = int.Parse(jsondata["errorCode"].ToString());
        if (errorCode == 0) {
            LightDataRefrence.SavePhoneNumber(PhoneNumber);
            AudioPageChange();
            LevelIntent intent = new LevelIntent();
            intent.NewPageName = PagePrefabCollection.AccountRegisterConfirm;
			if (mIsFromSetting){
				intent.AddParams("is_from_setting", true);
            	StartPageAndFinishSelf(intent);
			}else{
        		intent.AddParams("is_from_setting", false);
        		StartPage(intent);	
			}//end if else
        } else {
            ShowCheckCodeError();
        }//end if else
    }//end void

    public void OnInputValueChanged(string phoneNumber) {
        if (phoneNumber.Length == 0) {
            return;
        }//end if
        // Only a trailing space triggers the trim, and Trim also drops leading spaces.
        if (phoneNumber[phoneNumber.Length - 1] == ' ') {
            PhoneNumberInput.text = phoneNumber.Trim();
        }//end if
        PhoneNumLen = PhoneNumberInput.text.Length;
    }//end void

    public void onPassCodeClicked() {
        isPassCode = !isPassCode;
    }//end void

}//end public class
