using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Last step of phone sign-up. It reads the password twice. Then it binds the phone to the current
/// account when opened from settings, or registers a new account. After a successful registration
/// it reopens profile setup instead.
/// </summary>
public class AccountRegisterConfirmController : BaseLevelBehaviour {
    public InputField PasswordInput;
    public InputField PasswordConfirmInput;
    public InputField PhoneNumberInput;

    //是否从中间退出绑定成功的页面
    public bool mIsQuitFromInfo;

    /// <summary>
    /// Stays -1 until a registration reply sets it. After that the button skips Register.
    /// </summary>
    public long userId = -1;
    string PhoneNumber;
    string Password;
    string PasswordConfirm;

    bool mIsFromSetting;

    void Start() {
        base.Start();
        mIsQuitFromInfo = false;
        getParam ();
        PhoneNumber = LightDataRefrence.GetPhoneNumber ();
        PhoneNumberInput.text = PhoneNumber;
        PhoneNumberInput.enabled = false;
    }//end void

    void getParam(){
        mIsFromSetting = false;
        if (mStartIntent != null){
            // An intent given to this page must carry a bool is_from_setting. With no intent the
            // page runs as plain registration.
            mIsFromSetting = (bool)mStartIntent.GetParams ("is_from_setting");
        }
    }//end void

    public void BackClicked() {
        AudioClickSound();
        base.onBackKeyDown();
    }//end void

    public void OnLoginClicked() {
        AudioClickSound();
        // The end-edit handlers store null for entries under 6 characters, so short passwords are
        // rejected here too.
        if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(PasswordConfirm)) {
            ShowPasswordTwoShort_P ();
            return;
        }

        if (!Password.Equals(PasswordConfirm)) {
            ShowPasswordNotMatch();
            return;
        }
        // On success the phone login type and credentials are saved so later auto-login uses them.
        if (mIsFromSetting){
            StartCoroutine(ServiceProvider.BindPhoneAccount(PhoneNumber,Password, delegate(JsonData result) {
				int errorCode = int.Parse(result ["errorCode"].ToString());
				if (errorCode == 0) {
					Toast.Show("账户绑定成功");
					LightDataRefrence.SaveLoginType(CommonType.PHONE_ACCOUNT);
					LightDataRefrence.SavePhoneNumber(PhoneNumber);
					LightDataRefrence.SavePassword (Password);
					ShowGetContacts ();
                }else{
					Toast.Show("账户绑定失败");
				}
            }));
        }else if (userId == -1) {
			StartCoroutine(ServiceProvider.Register(PhoneNumber, Password, onResponse));
        }else {
			GoInfoInitPage ();
		}//end if else
    }//end public void

    public void PasswordInputEnd(string password) {
        // A short entry also clears any earlier valid value, so a stale password is never
        // submitted.
        if (password.Length < 6) {
            Password = null;
            ShowPasswordTwoShort_P();
            return;
        }//end if

        Password = password;
    }//end public void

    public void PasswordConfirmInputEnd(string password) {
        if (password.Length < 6) {
            PasswordConfirm = null;
            ShowPasswordTwoShort_PC();
            return;
        }//end if

        PasswordConfirm = password;
    }//end public void


    private void ShowGetContacts() {
        AudioShowDialog();
		Dialog.Create (this).setDialogActionType (true).SetContent ("是否允许么么答2获取通讯录信息").SetPositiveAction (() => {
			AudioClickSound ();
			GetPhoneContacts ();
		}).SetNegativeAction (() => {
			AudioClickSound();
			AudioPageChange ();
			goNextPage();
		}).Show();
    }//end private void ShowGetContacts() {

    private void ShowPasswordNotMatch() {
        AudioShowDialog();
        Dialog.Create(this).SetContent("两次密码输入不一致,请重新输入").SetPositiveAction(() => {
            AudioClickSound();
            PasswordInput.text = string.Empty;
            PasswordConfirmInput.text = string.Empty;
        }).Show();
    }//end private void ShowPasswordNotMatch() {

    private void ShowPasswordTwoShort_P() {
        AudioShowDialog();
        Dialog.Create(this).SetContent("密码至少需要6位").SetPositiveAction(() => {
            AudioClickSound();
            PasswordInput.text = string.Empty;
        }).Show();
    }//end private void ShowPasswordTwoShort_P() {

    private void ShowPasswordTwoShort_PC() {
        AudioShowDialog();
        Dialog.Create(this).SetContent("密码至少需要6位").SetPositiveAction(() => {
            AudioClickSound();
            PasswordConfirmInput.text = string.Empty;
        }).Show();

    }//end private void ShowPasswordTwoShort_PC() {

    private void ShowPasswordTwoShort_ALL() {
        AudioShowDialog();
        Dialog.Create(this).SetContent("密码至少需要6位").SetPositiveAction(() => {
            AudioClickSound();
            PasswordInput.text = string.Empty;
            PasswordConfirmInput.text = string.Empty;
        }).Show();
    }//end private void ShowPasswordTwoShort_ALL() {

    private void ShowErrorMessage(string message) {
        AudioShowDialog();
        Dialog.Create(this).SetContent(message).SetPositiveAction(() => {
            AudioClickSound();
        }).Show();
    }//end private void ShowErrorMessage(string message) {

	/// <summary>
	/// Empty or zero-entry lists skip the upload. The upload result only decides whether the flag
	/// is saved; the page moves on either way.
	/// </summary>
	private void GetPhoneContacts(){
		string phoneContacts = Methods.GetContactList ();
		     if (string.IsNullOrEmpty (phoneContacts)) {
				goNextPage ();
				return;
		     }//end if

		     JsonData ContactsJson = JsonMapper.ToObject (phoneContacts);
		     if (ContactsJson.Count <= 0) {
				goNextPage ();
				return;
		      }//end if
       StartCoroutine (ServiceProvider.UploadContacts (ContactsJson, delegate(JsonData result){
				int errorCode = int.Parse (result ["errorCode"].ToString ());
				if (errorCode == 0){
					LightDataRefrence.SaveUploadPhoneContact ();
				}//end if
				goNextPage ();
				})
       );
	}//end private void GetPhoneContacts(){

	/// <summary>
	/// From settings the contacts flag is saved even if nothing was uploaded, and the caller
	/// receives is_phone_bind = true.
	/// </summary>
	private void goNextPage(){
		if (mIsFromSetting) {
			LightDataRefrence.SaveUploadPhoneContact ();
			LevelIntent intent = new LevelIntent ();
			intent.AddParams ("is_phone_bind", true);
			SetResult(intent);
			Finish();
		} else {
			GoInfoInitPage();
		}//end if else
	}//end private void goNextPage(){

	private void GoInfoInitPage(){
		LevelIntent intent = new LevelIntent ();
		intent.AddParams ("isFromWelcome", false);
		intent.NewPageName = PagePrefabCollection.AccountInitPage;
		StartPage (intent);
    }//end public void GoInfoInitPage (){

    /// <summary>
    /// Code 0 stores the user id, login type and credentials. Code 1 means the number is already
    /// registered. Other codes show nothing.
    /// </summary>
    public void onResponse(JsonData jsonData) {
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        if (errorCode == 0) {
			LightDataRefrence.SaveUserId (long.Parse(jsonData ["user_id"].ToString()));
			LightDataRefrence.SaveLoginType(CommonType.PHONE_ACCOUNT);
			LightDataRefrence.SavePhoneNumber(PhoneNumber);
			LightDataRefrence.SavePassword(Password);
            userId = long.Parse(jsonData["user_id"].ToString());
            // When session_id is absent the previous session id is kept.
            if (jsonData.Keys.Contains("session_id")) {
                Variables.SessionId = jsonData["session_id"].ToString();
            }//end if
            ShowGetContacts();
        } else if (errorCode == 1) {
            //手机号冲突
            ShowErrorMessage("手机号已经注册，请重新选择");
        }//end if else
    }//end public void onResponse(JsonData jsonData) {

    public void OnEnable() {
        base.onEnable();
        PhoneNumber = LightDataRefrence.GetPhoneNumber();
        PhoneNumberInput.text = PhoneNumber;
    }//end void

}//end public class
