using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

/// <summary>
/// Phone-number login page. UserName and Password come from the end-edit callbacks, not from
/// reading the inputs at submit.
/// </summary>
public class AccountPhoneLoginController : BaseLevelBehaviour {

	public InputField UserNameText;
	public InputField PasswordText;

	private string UserName;
	private string Password;
	private bool isGotoInitPage;

	public void BackClicked(){
		AudioClickSound ();
		AudioPageChange ();
		Finish();
	}

	public void OnLoginClicked(){
      	AudioClickSound ();
		// Checks on the device before any request: a legal phone number and a password of at least
		// 6 characters. Both failures show the same dialog.
		if(string.IsNullOrEmpty (UserName) || !Methods.isLegalPhoneNum(UserName)){
			ShowLoginError();
			return;
		}

		if(string.IsNullOrEmpty (Password) || Password.Length < 6){
			ShowLoginError();
			return;
		}
      
      	string extra = null;
		StartCoroutine (ServiceProvider.Login (UserName, CommonType.PHONE_ACCOUNT, Password, extra, new OnReceiveJson (delegate(JsonData result) {
			int errorCode = int.Parse (result ["errorCode"].ToString ());
			if (errorCode == 0) {
				// Kept in a field because GoGameHomePage reads it after this callback returns.
				isGotoInitPage = int.Parse (result ["change_flag"].ToString ()) == 0;
				LightDataRefrence.SaveUserId (long.Parse (result ["user_id"].ToString ()));
				LightDataRefrence.SaveLoginType (CommonType.PHONE_ACCOUNT);
				LightDataRefrence.SavePhoneNumber (UserName);
				LightDataRefrence.SavePassword (Password);
				// Here session_id must be present, unlike in the platform login reply.
				Variables.SessionId = result["session_id"].ToString ();

				GoGameHomePage ();
			} else if (errorCode == 1 || errorCode == 2) {
				ShowErrorMessage("手机号或密码输入错误，请重新输入");
				UserNameText.text = string.Empty;
				PasswordText.text = string.Empty;
			} else if (errorCode == -1) {
				ShowErrorMessage("抱歉，服务器出错，程序员正在紧急维修中");
			}
		})));
	}

	public void OnForgetClicked(){
      	AudioClickSound ();
		// Reads the input field directly rather than the cached UserName.
		UserName = UserNameText.text;
      	if(string.IsNullOrEmpty (UserName)){
			ShowErrorMessage ("请输入您注册时的\n手机号，我们将把密码下发至您的手机");
      		return;
      	}

      	if(!Methods.isLegalPhoneNum(UserName)){
      		UserNameText.text = string.Empty;
			ShowErrorMessage ("手机号输入错误，重新输入");
      		return;
      	}
      
		StartCoroutine (ServiceProvider.ForgetPassword (UserName, new OnReceiveJson (delegate(JsonData result) {
			int errorCode = int.Parse (result ["errorCode"].ToString ());
			if (errorCode == 0) {
				ShowPasswordSend();
			} else if (errorCode == 1) {
				ShowErrorMessage("手机号不存在，重新输入");
			} else if (errorCode == -1) {
				ShowErrorMessage ("信息发送失败，请重试");
			}
		})));
	}

	public void OnUserNameEnd(string userName){
		UserName = userName;
	}

	public void OnPasswordEnd(string password){
		Password = password;
	}

	private void ShowLoginError(){
		AudioShowDialog();
		Dialog dialog = Dialog.Create (this).SetContent ("手机号或密码输入错误，请重新输入").SetPositiveAction (delegate {
			AudioClickSound ();
			UserNameText.text = string.Empty;
			PasswordText.text = string.Empty;
		});
		dialog.Show ();
	}

	private void ShowGetContacts(){
		AudioShowDialog ();
		Dialog.Create (this).setDialogActionType (true).SetContent ("是否允许么么答2获取通讯录信息").SetPositiveAction (delegate {
			AudioClickSound ();
            GetPhoneContacts();
		}).SetNegativeAction (delegate {
			AudioClickSound ();
			GoGameHomePage ();
		}).Show ();
	}

	private void ShowPasswordSend(){
		AudioShowDialog ();

		Dialog.Create (this).SetContent ("已发送密码至手机").SetPositiveAction (delegate {
			AudioClickSound ();
		}).Show ();
	}

	private void ShowErrorMessage(string error){
		AudioShowDialog();
		Dialog.Create (this).SetContent (error).SetPositiveAction (delegate {
			AudioClickSound ();
		}).Show ();
	}

	private void GetPhoneContacts(){
		string phonelist = Methods.GetContactList();

		// An empty string or an empty JSON array skips the upload.
		if(string.IsNullOrEmpty (phonelist)){
        	GoGameHomePage();
			return;
		}

		JsonData jsonData = JsonMapper.ToObject (phonelist);

		if(jsonData.Count <= 0){
        	GoGameHomePage();
			return;
		}
        
        StartCoroutine(ServiceProvider.UploadContacts(jsonData, new OnReceiveJson(delegate(JsonData result){
			int errorCode = int.Parse(result["errorCode"].ToString());
			// The next page opens whether or not the upload succeeded. Only success is recorded.
			if(errorCode == 0){
				LightDataRefrence.SaveUploadPhoneContact();
			}
			GoGameHomePage();
		})));
	}

	private void GoGameHomePage(){
		AudioPageChange ();
		if (isGotoInitPage) {
			LevelIntent intent = new LevelIntent ();
			intent.AddParams("isFromWelcome", false);
			intent.NewPageName = "AccountInfoInitPage";
			StartPage (intent);
		} else {
			LevelIntent intent = new LevelIntent ();
			intent.NewPageName = "GameMainPage";
			StartPageAndFinishSelf (intent);
		}
	}

	public void OnUseNameInputValueChanged(string userName){
		if(userName.Length == 0){
			return;
		}

		// A trailing space triggers Trim, which also strips leading spaces.
		if(userName[userName.Length - 1] == ' '){
			UserNameText.text = userName.Trim();
		}
	}
}
