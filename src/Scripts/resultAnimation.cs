/*
 * Drives the match-result screen: on Start it totals the three round scores, picks the win, loss
 * or draw visuals, collects tagged child panels and texts, then a coroutine reveals four score
 * rows a second apart before handing off to AnimationPannel through SendMessage. Awake registers
 * handlers 211 and 212 on the shared long-connection manager. Face replies are stored under a lock
 * by OnFaceReply and applied in Update. In robot mode a coroutine plays random opponent faces
 * instead. OnDestroy clears the handlers, sends the finish message unless this is a replay, and
 * closes the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
/// <summary>
/// 这个类用来控制比赛结果界面的动画播放和数字显示
/// </summary>
public class resultAnimation : MonoBehaviour {

	private const string compareTag = "scoreComparePanel";
	private const string scoreTextTag = "scoreValue";
	private const string QuestionTypeTag = "QuestionTypeTag";
    public ShowResult LabberResult;
	public GameObject AnimationPannel;
	public GameObject facePannel;
	public GameObject fightResultPannel;
	public FightResult fightResult;
	/// <summary>
	/// Negative one means not yet measured; setSliderWidth caches the bar width here on first use.
	/// </summary>
	private float sliderWidth = -1f;
	/// <summary>
	/// Filled by initArray in child hierarchy order; displayText indexes rows 0 to 3 here, so at
	/// least four tagged panels must exist.
	/// </summary>
	private ArrayList scoreComparePaneles = new ArrayList();
	private ArrayList scoreTextArray = new ArrayList();
	private ArrayList QuestionTypeTextArray = new ArrayList();
	public Animator scoreSlideLeft1_Animator;
	public Animator scoreSlideRight1_Animator;

	public Animator scoreSlideLeft2_Animator;
	public Animator scoreSlideRight2_Animator;

	public Animator scoreSlideLeft3_Animator;
	public Animator scoreSlideRight3_Animator;

	public Animator scoreSlideLeft4_Animator;
	public Animator scoreSlideRight4_Animator;

	public Animator showTextScore1_Animator;

	public Text result_Text;
	public Image result_backGroundImage;
	public GameObject WinnerPlanner;       //获胜动画界面
	public GameObject LoserPlanner;		   //失败动画界面
	public Sprite win_Image;
	public Sprite lost_Image;

	/// <summary>
	/// LockFaced, LocalIndex and SendFace hand a face index from OnFaceReply to Update.
	/// </summary>
	private UnityEngine.Object  LockFaced = new UnityEngine.Object();
	private int 	LocalIndex;
	private bool    SendFace;

	private bool isTimeOver;
	private FightResult.RoundScore totalScore;
    private LongConnectionManager ConnectManager;
    /// <summary>
    /// Set by calculateTotalScore to -1 for a loss, 1 for a win and 0 for a draw;
    /// InvokedRobortFaceSend picks its face table from it.
    /// </summary>
    public int   isWinner;
    public void SendPKFinish() {
        // In replay mode nothing is sent and the flag is cleared, so the next result screen sends
        // normally.
        if(!ShowResult.isReplay) {
            string reqStr  = LongConnectionParamsUtils.BuildBattleFinishParam(ArenaRecord.Cid, Variables.UserInfo.userId, Variables.UserInfo.name);
            ConnectManager.Send(reqStr);
        } else {
            ShowResult.isReplay = false;
        }
    }

    public void setFaceFromRight(int faceIndex)
    {
		facePannel.SendMessage("SelectSpriteToShowFromRight",faceIndex);
	}

    /// <summary>
    /// faceCount is 1 to 5 because the int Range excludes its upper bound. Each face lands at
    /// sperate*(i + k*0.1) with k from 1 to 9, measured from the end of the 5-second wait. With
    /// faceCount 2, sperate is 1: the first face comes at 0.1 to 0.9 s and the second at 1.1 to 1.9
    /// s. Every face therefore stays inside its own slot of the 2-second window.
    /// </summary>
    IEnumerator setRobotFace() {
        int faceCount  = UnityEngine.Random.Range(1,6);
        float sperate = 2f/faceCount;
        yield return new WaitForSeconds(5f);
        for(int i = 0 ; i < faceCount ; i++ ) {
			float time = sperate * (i + UnityEngine.Random.Range(1, 10)*0.1f);
			Invoke("InvokedRobortFaceSend", time);
		}
    }

    private void InvokedRobortFaceSend() {
		// pro takes one of ten values 0, 0.1 … 0.9, so each 0.1 step of a threshold shifts roughly
		// one tenth of the odds to that face.
		float pro = 0.1f * UnityEngine.Random.Range(0,10);
		if(isWinner == -1) { //失败者表情
			if(pro < 0.3f)      setFaceFromRight(0);
			else if(pro < 0.4)  setFaceFromRight(2);
			else if(pro < 0.7)  setFaceFromRight(4);
			else if(pro < 0.9)  setFaceFromRight(7);
			else                setFaceFromRight(8);
		} else if(isWinner == 1) {
			if(pro < 0.1f)      setFaceFromRight(1);
			else if(pro < 0.2)  setFaceFromRight(2);
			else if(pro < 0.4)  setFaceFromRight(3);
			else if(pro < 0.6)  setFaceFromRight(5);
			else if(pro < 0.7)  setFaceFromRight(6);
			else if(pro < 0.8)  setFaceFromRight(8);
			else                setFaceFromRight(9);
        }
		else {
            if(pro < 0.8f) setFaceFromRight(0);
			else if(pro < 0.9) setFaceFromRight(4);
			else               setFaceFromRight(7);
		}
    } 
	void Awake() {   
		ConnectManager = LongConnectionManager.GetInstance();
		ConnectManager.AddHandler(211, OnPKFinishReplay);
		ConnectManager.AddHandler(212, OnFaceReply);
	}

	void OnDestroy() {
		ConnectManager.ClearHandler();
		SendPKFinish();
		ArenaRecord.BattleRoundOver();
		Debug.Log("Result Animation");
		ConnectManager.Close();
	}
    // Use this for initialization
    void Start () {
		fightResultPannel.gameObject.SetActive(false);
		LabberResult = GetComponentInParent<ShowResult>();
        calculateTotalScore();
		initArray();
		initStatus();
		StartCoroutine(doDelay3seconds());
	}
	
	// Update is called once per frame
	void Update () {
		// Applies at most the latest face per frame; an index written twice between frames shows
		// only once.
		lock (LockFaced) {
			if (SendFace) {
				SendFace = false;
				facePannel.SendMessage("SelectSpriteToShowFromRight", LocalIndex);
			}
		}
	}
		
	public void OnFaceReply(JsonData jsonData) {
		int errCode = (int)(jsonData["errorCode"]);
		// Only successful replies with direction 1 trigger a face shown from the right.
		if (errCode == 0) {
			int direc = (int)(jsonData["direction"]);
			if (direc ==1) {
				int faceIndex = (int)(jsonData["index"]); 
				lock (LockFaced) {
					LocalIndex = faceIndex;
					SendFace = true;
				}
			}
		}
	}

	public void OnPKFinishReplay(JsonData jsonData) {
    }

    /// <summary>
    /// Sums rounds 0 to 2, so FightResult must already hold all three rounds.
    /// </summary>
    void calculateTotalScore() {
        FightResult.RoundScore t1RoundScore = FightResult.getRoundScoreOfRoundIndex(0);
        FightResult.RoundScore t2RoundScore = FightResult.getRoundScoreOfRoundIndex(1);
        FightResult.RoundScore t3RoundScore = FightResult.getRoundScoreOfRoundIndex(2);
        totalScore.ownSideScore = t1RoundScore.ownSideScore + t2RoundScore.ownSideScore + t3RoundScore.ownSideScore;
        totalScore.opponentScore = t1RoundScore.opponentScore + t2RoundScore.opponentScore + t3RoundScore.opponentScore;
		// When the flag is false, the loss display is forced regardless of score and the flag is
		// reset to true; isWinner and the robot faces are not set on this path.
		if (!Variables.isNormalToLabberResult) {
			Variables.isNormalToLabberResult = true;
			result_Text.text = "你输了";
			result_backGroundImage.sprite = lost_Image;  
			LoserPlanner.SetActive(true);      
			LoserPlanner.SendMessage("startDispaly");
		} else {
        if (totalScore.ownSideScore < totalScore.opponentScore) {
				result_Text.text = "你输了";
				result_backGroundImage.sprite = lost_Image;
			    isWinner = -1;
			    // Range(0,10) != 0 holds for 9 of its 10 values, so robot faces start nine times
			    // in ten.
			    if(ArenaRecord.IsRobotMode && UnityEngine.Random.Range(0,10) != 0) {
                    StartCoroutine(setRobotFace());
				}
				LoserPlanner.SetActive(true);
				LoserPlanner.SendMessage("startDispaly");
        } else if (totalScore.ownSideScore > totalScore.opponentScore) {
				result_Text.text = "你赢了";
			 	result_backGroundImage.sprite = win_Image;
			 	isWinner = 1;
			    if(ArenaRecord.IsRobotMode && UnityEngine.Random.Range(0,10) != 0) {
					StartCoroutine(setRobotFace());
			    }
			    WinnerPlanner.SetActive(true);
        } else {
                result_Text.text = "平局";
   			 	isWinner = 0;
			    if(ArenaRecord.IsRobotMode && UnityEngine.Random.Range(0,10) != 0) {
                    StartCoroutine(setRobotFace());
				}
				WinnerPlanner.SetActive(true);
		    }
		}
    }

    void initArray() {
		//获取math panel的数组
		Image[] panels = GetComponentsInChildren<Image>();
		for (int i =0;i<panels.Length;i++) {
			// Child order decides row order, so the tagged panels must appear in round order in
			// the hierarchy.
			if (panels[i].tag.Equals(compareTag)) {
				scoreComparePaneles.Add(panels[i]);
			}
		}
		//获取分数的数组
		Text[] texts = GetComponentsInChildren<Text>();
		for (int i =0;i<texts.Length;i++) {
			// Score texts are stored in pairs, with the left of row n at 2n and the right at 2n+1,
			// matching setScoreValue.
			if (texts[i].tag.Equals(scoreTextTag)) {
				scoreTextArray.Add(texts[i]);
			} else if(texts[i].tag.Equals(QuestionTypeTag)){
				QuestionTypeTextArray.Add(texts[i]);
			}
		}
	}

	private string GetStrFromQuestionType(QuestionType type) {
		string ret = string.Empty;
		switch (type)
		{
		case QuestionType.Arts:
			ret = "艺术";
			break;
		case QuestionType.Entertainment:
			ret = "娱乐";
			break;
		case QuestionType.Geography:
			ret = "地理";
			break;
		case QuestionType.History:
			ret = "历史";
			break;
		case QuestionType.Physical:
			ret = "运动";
			break;
		case QuestionType.Science:
			ret = "科学";
			break;
		default:
			// Any type without its own case shows this placeholder.
			ret = "???";
			break;
		}
		return ret;
	}

	IEnumerator doDelay3seconds() {
		// Timeline: rows at 0, 1, 2 and 3 s, the result panel at 3.5 s, the PK image hidden at 4.5
		// s, panels moved at 5.5 s, and buttons shown at 5.7 s. startAnimate fills each row's
		// values before displayText reveals it.
		startAnimate(0);
		displayText(0,false);
		yield return new WaitForSeconds(1);
		startAnimate(1);
		displayText(1,false);
		yield return new WaitForSeconds(1);
		startAnimate(2);
		displayText(2,false);
		yield return new WaitForSeconds(1);
		startAnimate(3);
		displayText(3,false);
		yield return new WaitForSeconds(0.5f);
		fightResultPannel.gameObject.SetActive(true);
		yield return new WaitForSeconds(1);
		AnimationPannel.SendMessage("PKImageHide");
		yield return new WaitForSeconds(1);
		AnimationPannel.SendMessage("BackgroundUp");
		AnimationPannel.SendMessage("SumSocrePannelUp");
		AnimationPannel.SendMessage("SetResultPannelHide");
		yield return new WaitForSeconds(0.2f);
		AnimationPannel.SendMessage("ShowResultAndBtnsPannel");
        // LabberResult comes from GetComponentInParent in Start and is skipped when no ShowResult
        // parent exists.
        if(LabberResult != null) LabberResult.SendMessage("sendotherCenterBtnActive");
	}

	void initStatus() {
		// All four rows start hidden so the coroutine can reveal them one at a time.
		displayText(0, true);
		displayText(1, true);
		displayText(2, true);
		displayText(3, true);
	}

	void displayText(int scoreIndex, bool isHide) {
		Image panel = (Image)scoreComparePaneles[scoreIndex];
		Text[] texts = panel.GetComponentsInChildren<Text>();
		foreach (Text text in texts) {
			text.enabled = !isHide;
		}
	}
	
	void setScoreValue(int scoreIndex, float leftScore, float rightScore, QuestionType quesType) {
		Text leftScoreText = (Text)scoreTextArray[scoreIndex*2];
		Text rightScoreText = (Text)scoreTextArray[scoreIndex*2 + 1];
		// Scores are truncated toward zero, so a scaled 12.9 shows as 12.
		leftScoreText.text = ((int)leftScore).ToString();
		rightScoreText.text = ((int)rightScore).ToString();
		// Row 3 is the total and has no question-type label, so only rows 0 to 2 index
		// QuestionTypeTextArray.
		if (scoreIndex < 3) {
			Text quesText = (Text)QuestionTypeTextArray[scoreIndex];
			quesText.text = GetStrFromQuestionType(quesType);
		}
	}
	
	//开始当前局动画
	void startAnimate(int scoreIndex) {
		float leftScore = 0;
		float rightScore = 0;
		QuestionType quesType = QuestionType.Arts;
		if (scoreIndex <= 2) {
			//前三局
			FightResult.RoundScore _roundScore = FightResult.getRoundScoreOfRoundIndex(scoreIndex);
			quesType = _roundScore.selectQuesType;
			// Only the own side is scaled by Variables.radarRatio; the opponent score is used as
			// is, both for the text and for the bar split.
			leftScore = _roundScore.ownSideScore * Variables.radarRatio;
			rightScore = _roundScore.opponentScore;
		} else {
			//总分
			leftScore = totalScore.ownSideScore*Variables.radarRatio;
			rightScore = totalScore.opponentScore;
			// Row 3 passes Arts only to fill the parameter; setScoreValue ignores it there.
			quesType = QuestionType.Arts;
		}
		//设置分数值
		setScoreValue(scoreIndex, leftScore, rightScore, quesType);
		// Sliders are paired by hierarchy order, like the score texts: left at 2n and right at
		// 2n+1.
		Slider leftSlider = GetComponentsInChildren<Slider>()[scoreIndex*2];
		Slider rightSlider = GetComponentsInChildren<Slider>()[scoreIndex*2 + 1];
		Animator leftAnimator;
		Animator rightAnimator;
		switch (scoreIndex) {
		case 0:
			leftAnimator = scoreSlideLeft1_Animator;
			rightAnimator = scoreSlideRight1_Animator;
			break;
		case 1:
			leftAnimator = scoreSlideLeft2_Animator;
			rightAnimator = scoreSlideRight2_Animator;
			break;
		case 2:
			leftAnimator = scoreSlideLeft3_Animator;
			rightAnimator = scoreSlideRight3_Animator;
			break;
		case 3:
			leftAnimator = scoreSlideLeft4_Animator;
			rightAnimator = scoreSlideRight4_Animator;
			break;
		default:
			leftAnimator = null;
			rightAnimator = null;
			break;
		}
		// The default case gives null animators, so an index outside 0 to 3 sets neither the
		// animation nor the bar widths.
		if (leftAnimator != null && rightAnimator != null) {
			leftAnimator.SetBool("startAnimate", true);
			rightAnimator.SetBool("startAnimate", true);
			setSliderWidth(leftSlider, rightSlider, leftScore, rightScore);
		}
	}
	
	void setSliderWidth(Slider leftSlider, Slider rightSlider, float leftScore, float rightScore) {
		// A 0 to 0 score becomes 1 to 1 so the bars split in half instead of dividing by zero.
		if (leftScore == rightScore && leftScore == 0) {
			leftScore = rightScore = 1;
		}
		RectTransform leftSliderRect = leftSlider.GetComponent<RectTransform>();
		RectTransform rightSliderRect = rightSlider.GetComponent<RectTransform>();
		// The width is read once from the first left slider's parent and reused for every row, so
		// all rows must share that width.
		if (sliderWidth == -1) {
			sliderWidth = leftSliderRect.parent.GetComponent<RectTransform>().rect.width;
		}
		// Each bar gets its share of the total: with width 400 and scores 30 and 10, left becomes
		// 300 and right 100.
		float leftSliderWidth = (sliderWidth*leftScore)/(leftScore + rightScore);
		leftSliderRect.sizeDelta = new Vector2(leftSliderWidth, leftSliderRect.rect.height);
		float rightSliderWidth = (sliderWidth*rightScore)/(leftScore + rightScore);
		rightSliderRect.sizeDelta = new Vector2(rightSliderWidth, rightSliderRect.rect.height);
	}
}
