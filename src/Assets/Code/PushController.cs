using System.Timers;
using UnityEngine;

public class PushController : MonoBehaviour {
	public static bool isInited = false;
	PushManager mPushManager;
	
	void Start () {
	}
	
	/// <summary>
	/// Variables.UserInfo must be set, because the push alias is the user id.
	/// </summary>
	public void InitUmengPush(){
		UmengPush umengPushManager = UmengPush.GetInstance ();
		umengPushManager.StartPush();
		umengPushManager.AddAlias (Variables.UserInfo.userId);
		umengPushManager.RegisterChallengeListener (gameObject.name, "onChallengePushed");
	}

	// 好友挑战推送：类型|挑战者名字|挑战者id|对战id，天梯挑战（类型0）由玩家接受或拒绝
	public void onChallengePushed(string pushParams){
		// The payload must have at least four fields, and the challenger id must parse as a long.
		string[] texts = pushParams.Split('|');
		ChallengeInfo info = new ChallengeInfo();
		info.challegeType = texts[0];
		info.challegerName = texts[1];
		info.challegerId = texts[2];
		info.battleId = texts[3];
		if (info.challegeType != "0") return;
		BaseLevelBehaviour page = LevelManager.GetInstance().GetIntent().BaseBehaviour;
		long challengerId = long.Parse(info.challegerId);
		Dialog.Create(page).setDialogActionType(true).SetContent(info.challegerName + "向你发起挑战，是否接受？")
			.SetPositiveText("接受").SetPositiveAction(() => MatchSceneFromChallengeController.Controller.create(page).accept(challengerId))
			.SetNegativeText("拒绝").SetNegativeAction(() => MatchSceneFromChallengeController.Controller.create().refuse(challengerId))
			.Show();
	}

	public void InitFentevanPush(){
		// isInited is static, so push is started once for the whole process, not once per
		// instance.
		if (isInited) return;
		isInited = true;
		mPushManager = PushManager.getInstance();
		mPushManager.initPush();
		mPushManager.StartPush ();
	}
}
