/*
 * Runs one four-choice arena question and the three paid helpers beside it. setQuestionContent
 * fills the texts, resets the answer buttons and enables each helper whose coin price fits the
 * balance or whose free cards cover the cost. An answer click locks input, reports right or wrong
 * upward through SendMessageUpwards, records the question id in FightResult and starts
 * answerOptionDismiss, which hides the options and tells the parent to move on. Each helper pays
 * with cards or coins and raises Variables.usePropCount, which doubles every later price through
 * needToPay.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ArenaEventController : MonoBehaviour {

	/// <summary>
	/// Only the first four answer buttons and texts are touched, so each answer area needs at least
	/// this many buttons.
	/// </summary>
	private const int ANSWER_COUNT = 4;

	/// <summary>
	/// Delay after the reveal before the wrong options disappear.
	/// </summary>
	private const float ANSWER_SHOW_TIME = 0.2f;
	private const float QUESTION_EXCHANGE_TIME = 0.1f;

    /// <summary>
    /// Base coin prices for pass, remove-two and select-right; needToPay doubles them for each
    /// helper already used.
    /// </summary>
    private const float PASS_PRICE = 20;
    private const float FILTER_PRICE = 50;
    private const float RIGHT_ANSWER_PRICE = 100;
    /// <summary>
    /// -1 means there is no id to record; it is set from the question in setQuestionContent and
    /// cleared after a wrong answer.
    /// </summary>
    public long questionId = -1;

	public Button[] answerBtns;

    /// <summary>
    /// Index 0, 1 and 2 of propBtns, propTexts and isCardEmpty belong to pass, remove-two and
    /// select-right, in that order.
    /// </summary>
    public Button[] propBtns;

    public Text[] propTexts;

    public Text questionType;
	public Text question;
	public Text questionProvider;
    public Text my_money;
	public RawImage rawImage;

	public GameObject arenaController;

    public GameObject questionAnswerArea;
    public GameObject stringQuestionAnswerArea;
    public GameObject imageQuestionAnswerArea;

    public Sprite rightAnswerSprite;
    public Sprite wrongAnswerSprite;
    public Sprite normalAnswerSprite;

    private QuestionInfo mInfo;

    //The 4 answers is a text component of a button
	private Text[] answerBtnTexts;

    /// <summary>
    /// Set by getComponentNeedUpdate and cleared at the end of setQuestionContent, so the answer
    /// area components are looked up again for every new question.
    /// </summary>
    private bool isComponentsGeted;

    private ArenaGameController mParentController;
    public GameObject passPlane;
    public GameObject filterPlane;
    public GameObject selectPlane;

    public Text passText;
    public Text filterText;
    public Text selectText;

    /// <summary>
    /// True for a helper when its free card count covers the current card cost; that alone keeps
    /// its button clickable without enough coins.
    /// </summary>
    public bool[] isCardEmpty;

    
    void OnEnable()
    {
        passText.text = "免费 x " + Variables.PassCardCount;
        filterText.text = "免费 x " + Variables.RemoveTwoWrongAnswerCount;
        selectText.text = "免费 x " + Variables.SelectRightAnswerCount;
        // Flags start false each time the object is enabled and are raised only for helpers whose
        // cards cover the cost.
        isCardEmpty = new bool[3];
        for (int i = 0; i < 3; i++)
        {
            isCardEmpty[i] = false;
        }
        // Card cost is needToPay(1), i.e. 2 to the power of usePropCount, so after two uses a
        // helper needs 4 cards.
        if (Variables.SelectRightAnswerCount >= needToPay(1))
        {
            propTexts[2].gameObject.SetActive(false);
            selectPlane.SetActive(true);
            isCardEmpty[2] = true;
        }
        if (Variables.RemoveTwoWrongAnswerCount >= needToPay(1))
        {
            propTexts[1].gameObject.SetActive(false);
            filterPlane.SetActive(true);
            isCardEmpty[1] = true;
        }
        if (Variables.PassCardCount >= needToPay(1))
        {
            propTexts[0].gameObject.SetActive(false);
            passPlane.SetActive(true);
            isCardEmpty[0] = true;          
        }
    }



	// Use this for initialization
	void Start () {
        // The parent controller supplies the sounds and is found here, so answer and prop clicks
        // need Start to have run.
        mParentController = GetComponentInParent<ArenaGameController>();
	}

    public void onAnswerClicked(int index)
    { 
        mParentController.AudioClickSound();
        // Input is locked first, so a second click can't report a second result for the same
        // question.
        setAnswerClickable(false);
        setPropButtonsClickable(false);
        // Static field on ArenaGameController, so the last chosen index can be read outside this
        // instance.
        ArenaGameController.questionIndexAnswer = index;
        if (index == mInfo.rightAnswerIndex)
        {
            mParentController.AudioAnswerRight();
            
            arenaController.SendMessageUpwards("updateSelfScore",true);
            showRightAnswer();
            // An id is recorded only when setQuestionContent has supplied one.
            if (questionId != -1)
            {
                FightResult.mRightQuestionIdArray.Add(questionId);
            }
        }
        else
        {
            mParentController.AudioAnswerWrong();
            if (questionId != -1)
            {
                FightResult.mWrongQuestionIdArray.Add(questionId);
            }
            arenaController.SendMessageUpwards("updateSelfScore",false);
            // Only the picked wrong option and the right one change look; the rest keep the normal
            // sprite until dismissed.
            for (int i = 0; i < ANSWER_COUNT; i++)
            {
                if (i == index)
                {
                    answerBtns[i].image.sprite = wrongAnswerSprite;
                    answerBtnTexts[i].color = new Color(1,1,1);
                }
                else if (i == mInfo.rightAnswerIndex)
                {
                    answerBtns[i].image.sprite = rightAnswerSprite;
                    answerBtnTexts[i].color = new Color(1,1,1);
                }
            }
            StartCoroutine(answerOptionDismiss());
            questionId = -1;
        }
    }

	private void setAnswerClickable(bool clickable){
		for (int i = 0; i < ANSWER_COUNT; i++) {
			// Turns off the Button component itself, whereas setPropButtonsClickable uses
			// interactable.
			answerBtns[i].enabled = clickable;
		}
	}

	private void getComponentNeedUpdate(QuestionInfo questionInfo){
        isComponentsGeted = true;
        questionAnswerArea.SetActive(true);
        // Image questions show a downloaded picture and take their buttons from the image area;
        // text questions take them from the text area, and the other area is hidden.
        if (questionInfo.isImageType)
        {
            stringQuestionAnswerArea.SetActive(false);
            imageQuestionAnswerArea.SetActive(true);
            rawImage = imageQuestionAnswerArea.GetComponentInChildren<RawImage>();
            if (questionInfo.imageUrl != null)
            {
                StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(questionInfo.imageUrl, rawImage));
            }
            answerBtns = imageQuestionAnswerArea.GetComponentsInChildren<Button>();
        }
        else
        {
            imageQuestionAnswerArea.SetActive(false);
            stringQuestionAnswerArea.SetActive(true);
            rawImage = null;
            answerBtns = stringQuestionAnswerArea.GetComponentsInChildren<Button>();
        }
        // The first Text found under each of the first four buttons becomes its label.
        answerBtnTexts = new Text[ANSWER_COUNT];
        for (int i = 0; i < ANSWER_COUNT; i++) {
			answerBtnTexts[i] = answerBtns[i].GetComponentsInChildren<Text>()[0];
		}
	}

	/// <summary>
	/// 设置问题显示内容，回答按钮时间和模式显示。
	/// </summary>
	/// <param name="questionInfo">Question info.</param>
	public void setQuestionContent(QuestionInfo questionInfo){
        // Re-shows buttons hidden by answerOptionDismiss or remove-two; on the first call
        // answerBtns must already hold four buttons, since the area lookup happens later.
        for (int i = 0; i < ANSWER_COUNT; i++)
        {
            answerBtns[i].gameObject.SetActive(true);
        }
        // Price labels hold the current coin cost, e.g. pass shows 20 × 2² = 80 after two uses;
        // the loop below parses these texts back to compare them with the balance.
        propTexts[0].text = needToPay(PASS_PRICE) + "";
        propTexts[1].text = needToPay(FILTER_PRICE) + ""; 
        propTexts[2].text = needToPay(RIGHT_ANSWER_PRICE) + ""; 

        int needToPayMoney = (int)needToPay(1);

        // Only clears the free-card state here; isCardEmpty is set true only in OnEnable.
        if (Variables.SelectRightAnswerCount < needToPayMoney)
        {
            propTexts[2].gameObject.SetActive(true);
            selectPlane.SetActive(false);
            isCardEmpty[2] = false;
        }

        if (Variables.RemoveTwoWrongAnswerCount < needToPayMoney)
        {
            propTexts[1].gameObject.SetActive(true);
            filterPlane.SetActive(false);
            isCardEmpty[1] = false;
        }

        if (Variables.PassCardCount < needToPayMoney)
        {
            propTexts[0].gameObject.SetActive(true);
            passPlane.SetActive(false);
            isCardEmpty[0] = false;
        }
        passText.text = "免费 x " + Variables.PassCardCount;
        filterText.text = "免费 x " + Variables.RemoveTwoWrongAnswerCount;
        selectText.text = "免费 x " + Variables.SelectRightAnswerCount;
        for (int i = 0; i < 3; i++)
        {
            long value;
            // A helper is clickable when its parsed price fits the coin balance or its card flag
            // is set; price 40, balance 30 and no cards leaves it disabled.
            if (long.TryParse(propTexts[i].text, out value) && value <= Variables.UserInfo.money)
            {
                propBtns[i].interactable = true;
            }
            else if (isCardEmpty[i])
            {
                propBtns[i].interactable = true;
            }
            else
            {
                propBtns[i].interactable = false;
            }
        }

        if (!isComponentsGeted)
        {
            getComponentNeedUpdate(questionInfo);
        }
        isComponentsGeted = false;
        mInfo = questionInfo;
		questionType.text = mInfo.type + ":" + mInfo.sub_type;
		question.text = mInfo.question;
        // An empty provider leaves the credit line blank.
        if (questionInfo.questionProvider.Length > 0)
        {
            questionProvider.text = "贡献者:" + mInfo.questionProvider;
        }
        else
        {
            questionProvider.text = string.Empty;
        }
		for(int i = 0; i < ANSWER_COUNT; i++){
			// Black label on the normal sprite; the marked right and wrong answers switch to
			// white.
			answerBtns[i].image.sprite = normalAnswerSprite;
			answerBtnTexts[i].color = new Color(0,0,0);
			answerBtnTexts[i].text = mInfo.answers[i];
		}
		setAnswerClickable(true);
        Debug.Log("questionInfo.questionId : " + questionInfo.questionId);
        // Stored last, so the id is in place only once the question is fully shown.
        questionId = questionInfo.questionId;
	}

	/// <summary>
	/// Marks the right option and starts the dismiss sequence; used both by a correct click and by
	/// select-right.
	/// </summary>
	private void showRightAnswer(){
		answerBtns[mInfo.rightAnswerIndex].image.sprite = rightAnswerSprite;
		answerBtnTexts[mInfo.rightAnswerIndex].color = new Color(1,1,1);
		StartCoroutine(answerOptionDismiss());
	}

	/// <summary>
	/// After 0.2 s only the right option stays, 0.6 s later the area hides, and 0.1 s after that
	/// the parent receives onQuestionAreaDisappera, about 0.9 s in all.
	/// </summary>
	private System.Collections.IEnumerator answerOptionDismiss(){
		yield return new WaitForSeconds(ANSWER_SHOW_TIME);
		for (int i = 0; i < ANSWER_COUNT; i++) {
			if(i != mInfo.rightAnswerIndex){
				answerBtns[i].gameObject.SetActive(false);
			}
		}

		yield return new WaitForSeconds(0.6f);
        questionAnswerArea.SetActive(false);
        yield return new WaitForSeconds(QUESTION_EXCHANGE_TIME);
		arenaController.SendMessageUpwards("onQuestionAreaDisappera");
	}

    /// <summary>
    /// pass
    /// </summary>

    public void onPassClick()
    {
        mParentController.AudioClickSound();
        // Held cards are spent before coins; the server call runs as a coroutine while the local
        // count drops at once, and onResponse only logs the reply.
        if (Variables.PassCardCount >= needToPay(1))
        {
            passPlane.gameObject.SetActive(true);
            propTexts[0].gameObject.SetActive(false);
            StartCoroutine(ServiceProvider.usePackgeItem(PublicDataType.PassId, (int)needToPay(1), new OnReceiveJson(onResponse)));
            Variables.PassCardCount -= ((int)needToPay(1));
        }
        else {
            passPlane.gameObject.SetActive(false);
            propTexts[0].gameObject.SetActive(true);
            long passUse = (long)needToPay(PASS_PRICE);
            // With too few coins the click ends here, with nothing locked and no use counted.
            if (passUse > Variables.UserInfo.money)
            {
                return;
            }
            Umeng.GA.Buy("13", 1,passUse);
            Umeng.GA.Use("13", 1, passUse);
            StartCoroutine(ServiceProvider.ReduceMoney(passUse, new OnReceiveJson(onResponse)));
            Variables.UserInfo.money -= passUse;
            my_money.text = Methods.FormatMoneyTextToShort(Variables.UserInfo.money);
        }      
        setAnswerClickable(false);
        setPropButtonsClickable(false);
        StartCoroutine(answerOptionDismiss());
        // Counted after paying, so this use was priced at the old level and every later helper
        // costs double.
        Variables.usePropCount++;
        Umeng.Analytics.Event("passClickButtonTapped");
    }

    public void onRemoveTwoWrongAnswersClick()
    {
        mParentController.AudioClickSound();
        // Same card-or-coins payment as onPassClick, priced from FILTER_PRICE.
        if (Variables.RemoveTwoWrongAnswerCount >= needToPay(1))
        {
            filterPlane.gameObject.SetActive(true);
            propTexts[1].gameObject.SetActive(false);
            StartCoroutine(ServiceProvider.usePackgeItem(PublicDataType.RemoveTwoWrongAnswerId, (int)needToPay(1), new OnReceiveJson(onResponse)));
            Variables.RemoveTwoWrongAnswerCount -= ((int)needToPay(1));
        }
        else
        {
            filterPlane.gameObject.SetActive(false);
            propTexts[1].gameObject.SetActive(true);
            long removeUse = (long)needToPay(FILTER_PRICE);
            if (removeUse > Variables.UserInfo.money)
            {
                return;
            }
            Umeng.GA.Buy("14", 1, removeUse);
            Umeng.GA.Use("14", 1, removeUse);
            StartCoroutine(ServiceProvider.ReduceMoney(removeUse, new OnReceiveJson(onResponse)));
            Variables.UserInfo.money -= removeUse;
            my_money.text = Methods.FormatMoneyTextToShort(Variables.UserInfo.money);
        }

        
        // Only the helpers are locked; answers stay clickable so the player still picks from the
        // two that remain.
        setPropButtonsClickable(false);
        int randomRemove = 0;
        while (true)
        {
            // Random.Range with int bounds excludes 4, giving 0 to 3; the loop retries until it
            // lands on a wrong option to keep.
            randomRemove = UnityEngine.Random.Range(0, ANSWER_COUNT);
            if (randomRemove != mInfo.rightAnswerIndex)
            {
                break;
            }
        }
        // Hides the two options that are neither right nor kept: with right 2 and kept 0, options
        // 1 and 3 are hidden.
        for (int i = 0; i < ANSWER_COUNT; i++)
        {
            if (i != randomRemove && i != mInfo.rightAnswerIndex)
            {
                answerBtns[i].gameObject.SetActive(false);
            }
        }
        Variables.usePropCount++;
        Umeng.Analytics.Event("removeTwoWrongAnswersButtonTapped");
    }

    public void onSelectRightAnswerClick()
    {
        mParentController.AudioClickSound();
        // Same card-or-coins payment as onPassClick, priced from RIGHT_ANSWER_PRICE.
        if (Variables.SelectRightAnswerCount >= needToPay(1))
        {
            selectPlane.gameObject.SetActive(true);
            propTexts[2].gameObject.SetActive(false);
            StartCoroutine(ServiceProvider.usePackgeItem(PublicDataType.SelectRightAnswerId, (int)needToPay(1), new OnReceiveJson(onResponse)));
            Variables.SelectRightAnswerCount -= ((int)needToPay(1));
        }
        else
        {
            selectPlane.gameObject.SetActive(false);
            propTexts[2].gameObject.SetActive(true);
            long selectUse = (long)needToPay(RIGHT_ANSWER_PRICE);
            if (selectUse > Variables.UserInfo.money)
            {
                return;
            }
            Umeng.GA.Buy("15", 1, selectUse);
            Umeng.GA.Use("15", 1, selectUse);
            StartCoroutine(ServiceProvider.ReduceMoney(selectUse, new OnReceiveJson(onResponse)));
            Variables.UserInfo.money -= selectUse;
            my_money.text = Methods.FormatMoneyTextToShort(Variables.UserInfo.money);
        }
        
        setAnswerClickable(false);
        setPropButtonsClickable(false);
        // Scored as a right answer, though no question id is added to FightResult here.
        arenaController.SendMessageUpwards("updateSelfScore", true);
        showRightAnswer();
        Variables.usePropCount++;
        Umeng.Analytics.Event("selectRightAnswerButtonTapped");
    }

    public void setPropButtonsClickable(bool clickable)
    {
        // Covers the three helper buttons through interactable.
        for (int i = 0; i < 3; i++)
        {
            propBtns[i].interactable = clickable;
        }
    }

    public void onResponse(JsonData jsonData)
    {
        Debug.Log("道具金币支付：" + jsonData.ToJson());
    }

    public float needToPay(float propMoney)
    {
        // Doubles for each prior use: with usePropCount 3, FILTER_PRICE 50 becomes 400 and the
        // card cost becomes 8; callers truncate the float result with int or long casts.
        return propMoney * Mathf.Pow(2, Variables.usePropCount);
    }
}
