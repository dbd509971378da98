/*
 * Shows the settings page: the music and sound switches start from the saved states in
 * LightDataRefrence and save and apply every change, while the rule, about and feedback buttons
 * open those pages on top of this one through StartPage.
 */
using UnityEngine;
using UnityEngine.UI;

// 设置页面：游戏规则、关于、意见反馈，背景音乐和音效开关
public class SettingMainController : BaseLevelBehaviour
{
	public Toggle musicToggle;
	public Toggle soundToggle;

	// 开关显示保存的状态，改变时保存并切换声音
	void Start ()
	{
		base.Start();
		musicToggle.isOn = LightDataRefrence.GetGameMusicStatus();
		soundToggle.isOn = LightDataRefrence.GetGameSoundStatus();
		// The listeners are added after isOn is set, so showing the saved state at start does not
		// save it again or switch the sound.
		musicToggle.onValueChanged.AddListener(onMusicChanged);
		soundToggle.onValueChanged.AddListener(onSoundChanged);
	}

	public void onMusicChanged(bool isOn)
	{
		LightDataRefrence.SaveGameMusicStatus(isOn);
		setMusicStatus(isOn);
	}

	public void onSoundChanged(bool isOn)
	{
		LightDataRefrence.SaveGameSoundStatus(isOn);
		SetSoundStatus(isOn);
	}

	// 返回按钮点击
	public void onBackClicked()
	{
		AudioClickSound();
		onBackKeyDown();
	}

	// 游戏规则
	public void onRuleClicked()
	{
		OpenPage(PagePrefabCollection.SettingRulePage);
	}

	// 关于
	public void onAboutClicked()
	{
		OpenPage(PagePrefabCollection.SettingAboutPage);
	}

	// 意见反馈
	public void onFeedbackClicked()
	{
		OpenPage(PagePrefabCollection.SettingFeedbackPage);
	}

	void OpenPage(string pageName)
	{
		// The click and page-change sounds play before the new page starts.
		AudioClickSound();
		AudioPageChange();
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = pageName;
		StartPage(intent);
	}
}
