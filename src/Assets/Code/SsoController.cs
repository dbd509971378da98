using System.Timers;
using System.IO;
using UnityEngine;
using LitJson;

public class SsoController : BaseLevelBehaviour
{

	BreakHeartManager mManager;
	BaseLevelBehaviour mBehaviour;

	void Awake()
	{
		mManager = BreakHeartManager.getInstance ();
	}

	void Start()
	{
		base.Start ();
		mBehaviour = this;
	}

	void Update()
	{
	}

	/// <summary>
	/// Variables.UserInfo must be set. When the account logs in elsewhere, the user is shown a
	/// dialog and then logged out.
	/// </summary>
	public void StartHeart()
	{
		mManager.Init ();
		mManager.SetLogoutCallback (() => {
			Dialog.Create (mBehaviour).
			SetContent ("该账户在其他地点登录，请重新登录").
			SetPositiveAction (() => {
				LogOut ();
			}).
			Show ();
		});
		mManager.Start (Variables.UserInfo.userId);
	}

	void OnDestroy()
	{
		// mManager is set in Awake and closed here, so the heartbeat ends with this page.
		if (mManager != null) {
			mManager.Close ();
		}
	}
}
