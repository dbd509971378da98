using UnityEngine;

/// <summary>
/// Entry page that chooses between phone login and registration.
/// </summary>
public class AccountPhonePageController : BaseLevelBehaviour {

	public void BackClicked(){
		AudioClickSound();
        onBackKeyDown();
	}

	public void OnLoginClicked(){
      	AudioClickSound ();
      	AudioPageChange ();
		LevelIntent intent = new LevelIntent ();
		intent.NewPageName = "AccountPhoneLoginPage";
		StartPage (intent);
	}
	
	public void OnRegisterClicked(){
      	AudioClickSound ();
      	AudioPageChange ();
        LevelIntent intent = new LevelIntent ();
        intent.NewPageName = "AccountPhoneRegisterPage";
		// Tells the register page it was opened from here rather than from settings.
		intent.AddParams("is_from_setting", false);
        StartPage (intent);
	}
}
