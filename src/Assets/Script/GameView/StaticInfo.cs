/*
 * Static flags and values shared across screens: login and contribution state, the chosen topic
 * id, answered topics, and a timer value and running flag.
 */
using System.Collections;
using UnityEngine;

public class StaticInfo {

	public StaticInfo () {
	}

	public static bool isFisrtLogin = false;
	public static GameObject themePrefab = null;
	//theme:id
	public static int topicId = 0;

    //已经贡献过题目的标记
    public static bool hasContributed = false;

    //回答过的打榜话题索引
    public static ArrayList TopicHadChosed = new ArrayList();

    //闯关编辑页面发生改变标志
    public static  bool isChangedWithCenterEdit = false;

    public static int ResetTime = -1;
    public static bool isMainPagePowerTimerRunning = false;

}
