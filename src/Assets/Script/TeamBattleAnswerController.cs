/*
 * Runs the question-by-question answering of a team battle round. StartAnswer stores the list,
 * SetQuestion shows one question through setQuestionContent, and each answer or prop click scores
 * it and starts answerOptionDismiss, which after a short animation advances QuestionIndex and
 * calls SetQuestion again until the list runs out. Scores go both to the parent
 * TeamBattleQuestionController and to the static counters in TeamBattleRecord. Three props (pass,
 * remove two wrong answers, select the right answer) are paid with free cards or gold, and each
 * prop use doubles later prices through needToPay and Variables.usePropCount.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class TeamBattleAnswerController : MonoBehaviour
{
	//答案选项个数
	private const int ANSWER_COUNT = 4;

	private const float PASS_PRICE = 50;

	private const float FILTER_PRICE = 100;

	private const float RIGHT_ANSWER_PRICE = 500;

    private const int ADD_SCORE = 20;

    private const int WRONG_SCORE = -8;

    private const int RIGHT_CONTINUE_AWARD = 5;

    /// <summary>
    /// Streak bonus on top of ADD_SCORE; it grows by RIGHT_CONTINUE_AWARD for each right answer
    /// that follows another right answer and drops to 0 otherwise.
    /// </summary>
    public int ConWinnerAward;

    /// <summary>
    /// True when the previous scored question was answered right, which lets the next right answer
    /// extend the streak.
    /// </summary>
    public bool isWinnerFirst = false;

	public Text QuestionTypeText;
	public Text QuestionContributorText;
	public Text QuextionText;

	public GameObject QuestionAreaObject;
	public GameObject ImageQuestionAreaObject;

	public GameObject QuestionImage;

	private GameObject CurrentAreaObject;

	public Button[] PropBtns;
	public Text[] propTexts;
	public Text GoldCountText;

	public RawImage rawImage;

	//普通答案组件
	private Button[] CommonOptionsBtn;
	private Text[] CommonOptionText;

	//配图答案组件
	private Button[] ImageOptionsBtn;
	private Text[] ImageOptionText;

	//当前获取的答案
	private Button[] AnswerOptionsBtn;
	private Text[] AnswerOptionsText;

	//本回合得分
	private int RoundTotalScore;

	//当前问题序号
	private int QuestionIndex;
	//当前问题对象
	private TeamBattleQuestionData CurrentQuestion;
	//所有问题数据列表
	private ArrayList QuestionList;
	//当期问题数量
	private int RoundQuestionCount;

	private bool isComponentsGeted;

	private Sprite NormalBtnBg;
	private Sprite WrongBtnBg;
	private Sprite RightBtnBg;

	private TeamBattleQuestionController QuestionController;

	public System.Action PageReadyAction;

	//道具，过关卡，二次机会，选择正确卡按钮
	public GameObject passPlane, filterPlane, selectPlane;
	public Text passText, filterText, selectText;
	/// <summary>
	/// One flag per prop (0 pass, 1 remove two, 2 select right), true while the free-card stock
	/// covers needToPay(1), which keeps that prop button usable even without enough gold.
	/// </summary>
	public bool[] isCardEmpty;

	/// <summary>
	/// Refreshes the free-card labels and switches each prop from its price text to its free-card
	/// panel when the stock covers needToPay(1).
	/// </summary>
	void OnEnable(){
		passText.text = "免费x" + Variables.PassCardCount;
		filterText.text = "免费x" + Variables.RemoveTwoWrongAnswerCount;
		selectText.text = "免费x" + Variables.SelectRightAnswerCount;
		isCardEmpty = new bool[3];
		for(int i=0;i <3;i++){
			isCardEmpty[i] = false;
		}
		if(Variables.SelectRightAnswerCount >= needToPay(1)){
			propTexts[2].gameObject.SetActive(false);
			selectPlane.SetActive(true);
			isCardEmpty[2] = true;
		}
		if(Variables.RemoveTwoWrongAnswerCount >= needToPay(1)){
			propTexts[1].gameObject.SetActive(false);
			filterPlane.SetActive(true);
			isCardEmpty[1] = true;
		}
		if(Variables.PassCardCount >= needToPay(1)){
			propTexts[0].gameObject.SetActive(false);
			passPlane.SetActive(true);
			isCardEmpty[0] = true;
		}
	}


	void Start ()
	{
		NormalBtnBg = AssetsManager.LoadSprite ("examtxt_btn_normal");
		WrongBtnBg = AssetsManager.LoadSprite ("examtxt_btn_wrong");
		RightBtnBg = AssetsManager.LoadSprite ("examtxt_btn_right");
		QuestionController = GetComponentInParent<TeamBattleQuestionController> ();
		// PageReadyAction must be assigned before Start runs, since it is invoked without a null
		// check.
		PageReadyAction.Invoke ();

	}

	//外部调用开始答题
	public void StartAnswer(ArrayList questionList)
	{

		RoundTotalScore = 0;
		QuestionIndex = 0;
		RoundQuestionCount = questionList.Count;
		QuestionList = questionList;

		SetQuestion (QuestionIndex);
	}

	//设置问题
	public void SetQuestion (int index)
	{
		// An index past the end simply stops; this is how the chain from answerOptionDismiss ends
		// after the last question.
		if (index >= RoundQuestionCount) {
			return;
		}
        
        CurrentQuestion = (TeamBattleQuestionData)QuestionList [index];

		setQuestionContent ();
	}

	//获取题目，答案，图片组件，配置用
	private void getComponentNeedUpdate ()
	{
		// Picks the image or plain area, shows only that one, and points AnswerOptionsBtn and
		// AnswerOptionsText at its buttons; the first ANSWER_COUNT buttons under the area are the
		// options, each labelled by its first Text.
		if (CurrentQuestion.isImageType) {
			gameObject.SetActive(true);
			CommonOptionsBtn = null;
			CurrentAreaObject = ImageQuestionAreaObject;

			QuestionAreaObject.SetActive (false);
			ImageQuestionAreaObject.SetActive (true);
			rawImage = ImageQuestionAreaObject.GetComponentInChildren<RawImage> ();


			if (CurrentQuestion.QuestionImageUrl != null) {
				StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage (CurrentQuestion.QuestionImageUrl, rawImage));
			}


			// Image option buttons are found once and cached; clearing CommonOptionsBtn makes the
			// plain area re-bind its buttons when a plain question next appears.
			if (ImageOptionsBtn == null) {
				ImageOptionsBtn = ImageQuestionAreaObject.GetComponentsInChildren<Button> ();
				ImageOptionText = new Text[ANSWER_COUNT];
				for (int i = 0; i < ANSWER_COUNT; i++) {
					ImageOptionText [i] = ImageOptionsBtn [i].GetComponentsInChildren<Text> () [0];
				}
			}
			AnswerOptionsBtn = ImageOptionsBtn;
			AnswerOptionsText = ImageOptionText;
			CommonOptionsBtn = null;
		} else {
			gameObject.SetActive(true);
			CurrentAreaObject = QuestionAreaObject;
			ImageQuestionAreaObject.SetActive (false);
			QuestionAreaObject.SetActive (true);
			
			if (CommonOptionsBtn == null) {
                CommonOptionsBtn = QuestionAreaObject.GetComponentsInChildren<Button>();
                CommonOptionText = new Text[ANSWER_COUNT];
				for (int i = 0; i < ANSWER_COUNT; i++) {
                    CommonOptionText[i] = CommonOptionsBtn[i].GetComponentsInChildren<Text>() [0];
                }
                AnswerOptionsBtn = CommonOptionsBtn;
                AnswerOptionsText = CommonOptionText;
            }
			
		}
	}

	//设置题目外观，激活开始计时
	public void setQuestionContent ()
	{
		//道具按钮，金币充足时可使用，不足时背包有道具可以使用，其余不可用
		setPropButtonsClickable (true);
		// Shown prices are the base price doubled once per prop already used, e.g. with
		// usePropCount 2 the pass costs 50 × 4 = 200 gold.
		propTexts[0].text = needToPay(PASS_PRICE).ToString();
		propTexts[1].text = needToPay(FILTER_PRICE).ToString();
		propTexts[2].text = needToPay(RIGHT_ANSWER_PRICE).ToString();
		// Re-checked each question, since a prop use both spends cards and raises k.
		int k = (int)needToPay(1);
		if(Variables.SelectRightAnswerCount < k){
			propTexts[2].gameObject.SetActive(true);
			selectPlane.SetActive(false);
			isCardEmpty[2] = false;
		}
		if(Variables.RemoveTwoWrongAnswerCount < k){
			propTexts[1].gameObject.SetActive(true);
			filterPlane.SetActive(false);
			isCardEmpty[1] = false;
		}
		if(Variables.PassCardCount < k){
			propTexts[0].gameObject.SetActive(true);
			passPlane.SetActive(false);
			isCardEmpty[0] = false;
		}
		passText.text = "免费x" + Variables.PassCardCount;
		filterText.text = "免费x" + Variables.RemoveTwoWrongAnswerCount;
		selectText.text = "免费x" + Variables.SelectRightAnswerCount;
		// A prop button is enabled if its shown price, read back from the label, is within the
		// player's gold, or if its free cards suffice.
		for (int i = 0; i < 3; i++) {
			if ((long)float.Parse (propTexts [i].text) <= Variables.UserInfo.money){
				PropBtns[i].interactable = true;
			}
			else if(isCardEmpty[i]){
				PropBtns[i].interactable = true;
			}
			else {
				PropBtns[i].interactable = false;
            }
		}

		//设置Background类型
		getComponentNeedUpdate ();

		//重置答案选项状态
		for (int i = 0; i < ANSWER_COUNT; i++) {
			// Options hidden by the last dismissal or by the remove-two prop are shown again
			// before the new texts are set.
			AnswerOptionsBtn [i].gameObject.SetActive (true);
		}

		//显示文本
		if (CurrentQuestion.QuestionType!=string.Empty) {
			QuestionTypeText.text="话题:"+CurrentQuestion.QuestionType;
		}

		QuextionText.text = CurrentQuestion.Question;

		if (CurrentQuestion.QuestionProvider.Length > 0) {
			QuestionContributorText.text="贡献者:"+CurrentQuestion.QuestionProvider;
		} else {
			QuestionContributorText.text = string.Empty;
		}

		for (int i = 0; i < ANSWER_COUNT; i++) {
			AnswerOptionsBtn[i].image.sprite = NormalBtnBg;
			AnswerOptionsText[i].color=new Color(0,0,0);
			// AnswerOptions needs at least ANSWER_COUNT entries here.
			AnswerOptionsText [i].text = CurrentQuestion.AnswerOptions [i].ToString();
		}

		setAnswerClickable (true);
	}

	//回答
	public void onAnswerClicked (int index)
	{
		QuestionController.AudioClickSound();
        setAnswerClickable (false);
        setPropButtonsClickable (false);

		// A right answer scores ADD_SCORE plus the streak bonus, so three right in a row give 20,
		// 25, 30. A wrong one scores WRONG_SCORE (-8), marks the chosen option wrong and the
		// correct one right, and ends the streak.
		if (index == CurrentQuestion.AnswerIndex) {
			QuestionController.AudioAnswerRight();
			TeamBattleRecord.RightAnswer++;
            if (isWinnerFirst == true)
            {
                ConWinnerAward += RIGHT_CONTINUE_AWARD;
            }
            else
            {
                ConWinnerAward = 0;
            }
			QuestionController.AddScore (ADD_SCORE + ConWinnerAward);
			TeamBattleRecord.SorceRecord += (ADD_SCORE + ConWinnerAward);
			showRightAnswer ();
            isWinnerFirst = true;
		} else {
			QuestionController.AudioAnswerWrong();
			TeamBattleRecord.WrongAnswer++;
			QuestionController.AddScore (WRONG_SCORE);
			TeamBattleRecord.SorceRecord += WRONG_SCORE;
			for (int i = 0; i < ANSWER_COUNT; i++) {
				if (i == index) {
					AnswerOptionsBtn [i].image.sprite = WrongBtnBg;
					AnswerOptionsText[i].color=new Color(1,1,1);
				} else if (i == CurrentQuestion.AnswerIndex) {
					AnswerOptionsBtn [i].image.sprite = RightBtnBg;
					AnswerOptionsText[i].color=new Color(1,1,1);
                }
            }
            isWinnerFirst = false;
			StartCoroutine (answerOptionDismiss ());
		}

    }

	//回答后设置按钮可点击状态
	private void setAnswerClickable (bool clickable)
	{
		for (int i = 0; i < ANSWER_COUNT; i++) {
			AnswerOptionsBtn [i].enabled = clickable;
		}
	}

	//显示正确答案
	private void showRightAnswer ()
	{
		AnswerOptionsBtn [CurrentQuestion.AnswerIndex].image.sprite = RightBtnBg;
		AnswerOptionsText [CurrentQuestion.AnswerIndex].color = new Color (1, 1, 1);
        StartCoroutine (answerOptionDismiss ());
    }
	
	//隐藏未选答案选项
	private IEnumerator answerOptionDismiss ()
	{
		// 0.2 s later every option but the right one is hidden, 0.3 s later the whole area, and
		// 0.1 s later the next question is shown.
		yield return new WaitForSeconds (0.2f);

		for (int i = 0; i < ANSWER_COUNT; i++) {
			if (i != CurrentQuestion.AnswerIndex) {
				AnswerOptionsBtn [i].gameObject.SetActive (false);
			}
		}

		yield return new WaitForSeconds (0.3f);
		CurrentAreaObject.SetActive (false);

		yield return new WaitForSeconds (0.1f);
		QuestionIndex++;
        SetQuestion (QuestionIndex);
    }

	//过关卡点击
	public void onPassClick ()
	{
		QuestionController.AudioClickSound();
		// When free cards do not cover needToPay(1), the gold price is charged locally and
		// reported to the server, and if gold is short the method returns before anything else
		// happens; otherwise needToPay(1) cards are spent. Either way the question is skipped with
		// no score change and usePropCount rises, doubling later prices.
		if(Variables.PassCardCount < needToPay(1)){
			passPlane.gameObject.SetActive(false);
			propTexts[0].gameObject.SetActive(true);
			long price = (long)needToPay (PASS_PRICE);
			if(price > Variables.UserInfo.money){
				return;
			}
			Umeng.GA.Buy ("13", 1, price);
			Umeng.GA.Use("13", 1, price);
			StartCoroutine (ServiceProvider.ReduceMoney (price, onResponse));
			Variables.UserInfo.money -= price;
			GoldCountText.text=Methods.FormatMoneyTextToShort (Variables.UserInfo.money);
		}else{
			passPlane.gameObject.SetActive(true);
			propTexts[0].gameObject.SetActive(false);
			StartCoroutine (ServiceProvider.usePackgeItem (PublicDataType.PassId, (int)needToPay(1), onResponse));
			Variables.PassCardCount -= (int)needToPay(1);
		}
		setAnswerClickable(false);
		setPropButtonsClickable(false);
		StartCoroutine (answerOptionDismiss ());
		Variables.usePropCount ++;
		Umeng.Analytics.Event ("passClickOnTermBattle");
	}

	//去除两个错的答案
	public void onRemoveTwoWrongAnswersClick ()
    {

		QuestionController.AudioClickSound();
		if(Variables.RemoveTwoWrongAnswerCount < needToPay(1)){
			filterPlane.gameObject.SetActive(false);
			propTexts[1].gameObject.SetActive(true);
			long price = (long)needToPay (FILTER_PRICE);
			if(price > Variables.UserInfo.money){
				return;
			}
			Umeng.GA.Buy ("14", 1, price);
			Umeng.GA.Use("14", 1, price);
			StartCoroutine (ServiceProvider.ReduceMoney (price, onResponse));
			Variables.UserInfo.money -= price;
			GoldCountText.text=Methods.FormatMoneyTextToShort (Variables.UserInfo.money);
		}else{
			filterPlane.gameObject.SetActive(true);
			propTexts[1].gameObject.SetActive(false);
			StartCoroutine (ServiceProvider.usePackgeItem (PublicDataType.RemoveTwoWrongAnswerId, (int)needToPay(1), onResponse));
			Variables.RemoveTwoWrongAnswerCount -= (int)needToPay(1);
		}
		setPropButtonsClickable(false);
		// Keeps one random wrong option besides the right one and hides the other two; the loop
		// redraws until it lands off AnswerIndex. Answer buttons stay clickable so the player
		// still picks from the two left.
		int keptWrongIndex = 0;
		while (true)
		{
            keptWrongIndex = UnityEngine.Random.Range(0, ANSWER_COUNT);
			if (keptWrongIndex != CurrentQuestion.AnswerIndex)
                break;            
        }
		for (int i = 0; i < ANSWER_COUNT; i++)
		{
			if (i != keptWrongIndex && i != CurrentQuestion.AnswerIndex)
			{
				AnswerOptionsBtn [i].gameObject.SetActive (false);
			}
		}
        Variables.usePropCount++;

        Umeng.Analytics.Event ("removeTwoWrongAnswersOnTermBattle");
	}

	//选择正确答案
	public void onSelectRightAnswerClick ()
	{	
		QuestionController.AudioClickSound();
		if(Variables.SelectRightAnswerCount < needToPay(1)){
			selectPlane.gameObject.SetActive(false);
			propTexts[2].gameObject.SetActive(true);
			
			long price = (long)needToPay (RIGHT_ANSWER_PRICE);
			if(price > Variables.UserInfo.money){
				return;
			}
			Umeng.GA.Buy ("15", 1, price);
			Umeng.GA.Use("15", 1, price);
			StartCoroutine (ServiceProvider.ReduceMoney (price, onResponse));
			Variables.UserInfo.money -= price;
			GoldCountText.text=Methods.FormatMoneyTextToShort (Variables.UserInfo.money);
		}else{
			selectPlane.gameObject.SetActive(true);
			propTexts[2].gameObject.SetActive(false);
			StartCoroutine (ServiceProvider.usePackgeItem (PublicDataType.SelectRightAnswerId, (int)needToPay(1), onResponse));
			Variables.SelectRightAnswerCount -= (int)needToPay(1);
		}
		setAnswerClickable(false);
		setPropButtonsClickable(false);
        // Scored exactly like a right answer, including the streak bonus and the RightAnswer
        // counter.
        if (isWinnerFirst == true)
        {
            ConWinnerAward += RIGHT_CONTINUE_AWARD;
        }
        else
        {
            ConWinnerAward = 0;
        }
		QuestionController.AddScore (ADD_SCORE + ConWinnerAward);
		TeamBattleRecord.SorceRecord += (ADD_SCORE + ConWinnerAward);
		TeamBattleRecord.RightAnswer ++;
        isWinnerFirst = true;
        showRightAnswer ();
        Variables.usePropCount++;
        Umeng.Analytics.Event ("selectRightAnswersOnTermBattle");
    }

	public void setPropButtonsClickable (bool clickable)
	{
		for(int i=0;i<3;i++)
		{
			PropBtns[i].interactable=clickable;
		}
	}

	public void onResponse (JsonData jsonData)
	{
		Debug.Log ("道具金币支付：" + jsonData.ToJson ());
	}

	/// <summary>
	/// Returns propMoney × 2^usePropCount; needToPay(1) is the number of free cards one use takes,
	/// e.g. 4 after two uses.
	/// </summary>
	public float needToPay(float propMoney){
		return propMoney * Mathf.Pow (2, Variables.usePropCount);
	}

    public int GetThisRoundScore()
    {
        return RoundTotalScore;
    }
}
