using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using LitJson;

/// <summary>
/// Keeps the power count and the countdown to the next point. The timer thread only sets flags and
/// counters, and Update passes them to the listeners on the main thread.
/// </summary>
public class PowerController : MonoBehaviour
{
	public delegate void UpdateTimer(string time);
	public delegate void UpdatePower(string power);

	List<UpdatePower> mPowerDelegateList;
	List<UpdateTimer> mTimerDelegateList;
	bool isPowerNeedUpdate;
	bool isTimerNeedUpdate;

	Thread mTimerThread;

	int mPowerCount = 0;
	int mRestTimeInSecond = 0;

	bool isRunning;

	void Awake()
	{
		mPowerDelegateList = new List<UpdatePower>();
		mTimerDelegateList = new List<UpdateTimer>();
		mTimerThread = new Thread(new ThreadStart(Run));
	}

 	void Update()
	{
		// Flags are set by the timer thread, so listener delegates only ever run here on the main
		// thread.
		if (isTimerNeedUpdate) {
			isTimerNeedUpdate = false;
			if (mTimerDelegateList.Count > 0) {
				foreach (UpdateTimer timer in mTimerDelegateList) {
					timer(seconds2Minite(mRestTimeInSecond));
				}
			}
		}

		if (isPowerNeedUpdate) {
			// The new count goes to the server before listeners are notified.
			SetPowerToServe(mPowerCount);

			isPowerNeedUpdate = false;
			if (mPowerDelegateList.Count > 0) {
				foreach (UpdatePower power in mPowerDelegateList) {
					power(mPowerCount.ToString());
				}
			}
		}
	}

	/// <summary>
	/// Both delegates must already be registered, because IndexOf returns -1 for a missing one and
	/// RemoveAt(-1) throws.
	/// </summary>
	public void RemoveAction(UpdatePower powerDelegate, UpdateTimer timerDelegate)
	{
		mPowerDelegateList.RemoveAt(mPowerDelegateList.IndexOf(powerDelegate));
		mTimerDelegateList.RemoveAt(mTimerDelegateList.IndexOf(timerDelegate));
	}

	public void SetPower(int newPower)
	{
		if (PublicDataType.isDebugLog) {
			Debug.Log ("newPower :" + newPower + " mPowerCount:" + mPowerCount);
		}
		// Setting the same value changes nothing, but when at or above the limit the timer text is
		// reset to "00:00".
		if (newPower == mPowerCount) {
			if (newPower >= PublicDataType.iTotalPhysicalCount) {
				foreach (UpdateTimer timer in mTimerDelegateList) {
					timer (seconds2Minite (0));
				}
			}
			return;
		}

		//新添加的生命值都 》=5或者都小于5
		if ((mPowerCount >= PublicDataType.iTotalPhysicalCount && newPower >= PublicDataType.iTotalPhysicalCount) || (mPowerCount < PublicDataType.iTotalPhysicalCount && newPower < PublicDataType.iTotalPhysicalCount)) {
			mPowerCount = newPower;
			if (mPowerDelegateList.Count > 0) {
				foreach (UpdatePower power in mPowerDelegateList) {
					power (mPowerCount.ToString ());
				}
			}

		}
		//之前生命值大于5，新添加生命值小于5
		else if (mPowerCount >= PublicDataType.iTotalPhysicalCount && newPower < PublicDataType.iTotalPhysicalCount) {
			// Dropping from the limit to below it starts a fresh countdown of 599 seconds
			// ("09:59").
			StartTimer (newPower, 599);
		}
			//之前生命值小于5, 新添加生命值大于等于5
		else if (mPowerCount < PublicDataType.iTotalPhysicalCount && newPower >= PublicDataType.iTotalPhysicalCount) {
			mPowerCount = newPower;
			if (mPowerDelegateList.Count > 0) {
				foreach (UpdatePower power in mPowerDelegateList) {
					power (mPowerCount.ToString ());
				}
			}
			if (mTimerDelegateList.Count > 0) {
				foreach (UpdateTimer timer in mTimerDelegateList) {
					timer ("00:00");
				}
			}
			StopTimer ();
		}
	}

	public void SetPowerToServe(int newPower){
		StartCoroutine (ServiceProvider.addLivePower (newPower, (JsonData data) => {
			return;
		}));
		LogOutMessage ();
	}

	/// <summary>
	/// Example: 125 gives "02:05" and 599 gives "09:59". The "0" prefix is literal, so minutes are
	/// assumed to be one digit.
	/// </summary>
	string seconds2Minite(int timeSecond) {
		int m = timeSecond / 60;
		int s = timeSecond % 60;
		return string.Format("0{0}:{1}", m, (s < 10 ? "0" : string.Empty) + s);
	}

	public void StartTimer(int powerCount, int restTimeInSecond)
	{
		mPowerCount = powerCount;
		isTimerNeedUpdate = true;
		isPowerNeedUpdate = true;
		if (powerCount < PublicDataType.iTotalPhysicalCount) {
			mRestTimeInSecond = restTimeInSecond;
			try{
				if (mTimerThread.IsAlive) {
					mTimerThread.Abort();
				}
				mTimerThread = new Thread(new ThreadStart(Run));
				mTimerThread.Start();
			} catch (Exception ex) {
				Debug.Log (ex.ToString ());
			}

		} else {
			mRestTimeInSecond = 0;
		}

		LogOutMessage ();
	}

	void StopTimer()
	{
		isRunning = false;
	}

	/// <summary>
	/// Ticks once a second. One second after reaching 0 the counter hits -1, one point is granted,
	/// and the countdown restarts at 599. Once the limit is reached the countdown is left at 0.
	/// </summary>
	void Run()
	{
		isRunning = true;
		while (isRunning) {
			isTimerNeedUpdate = true;
			Thread.Sleep(1000);
			mRestTimeInSecond--;
			if (mRestTimeInSecond == -1) {
				Variables.UserInfo.physical = Variables.UserInfo.physical + 1;
				mRestTimeInSecond = 599;
				mPowerCount++;
				isPowerNeedUpdate = true;
				if (mPowerCount >= PublicDataType.iTotalPhysicalCount) {
					mRestTimeInSecond = 0;
					mTimerThread.Abort();
				}
			}
		}
	}

	/// <summary>
	/// A new listener first gets the current values, then is added for later updates.
	/// </summary>
	public void SetPowerAndTimerDelegate(UpdatePower powerDelegate, UpdateTimer timerDelegate)
	{
		powerDelegate(mPowerCount.ToString());
		timerDelegate(seconds2Minite(mRestTimeInSecond));

		mPowerDelegateList.Add(powerDelegate);
		mTimerDelegateList.Add(timerDelegate);
	}

	void OnDestroy()
	{
		if(mTimerThread != null && mTimerThread.IsAlive){
			mTimerThread.Abort ();
		}
	}

	void OnDisable()
	{

	}

	/// <summary>
	/// Tells the server how many seconds remain, or 0 when the player's physical value is at the
	/// limit.
	/// </summary>
	public void LogOutMessage()
	{
		if (Variables.UserInfo!=null) {
			if(Variables.UserInfo.physical >= PublicDataType.iTotalPhysicalCount){
				StartCoroutine(ServiceProvider.Logoutgame(0,(JsonData data) => {
				}));
			}
			else{
				StartCoroutine(ServiceProvider.Logoutgame(mRestTimeInSecond,(JsonData data) => {
				}));
			}
		}
	}

	public void DestoryPowerControl()
	{
		if (mTimerThread != null && mTimerThread.IsAlive) {
			mTimerThread.Abort ();
		}
		LogOutMessage ();
	}

	void OnApplicationQuit()
	{
	}
}
