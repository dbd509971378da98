/*
 * Drives the header strip of a team battle round: a 22-second countdown, the player's avatar and
 * sex icon, the running total score and a floating per-answer score popup. The parent
 * TeamBattleQuestionController calls StartTimer when a round's questions are shown and AddScore
 * for each answer. This component calls back into that parent for the warning sound at 5 seconds,
 * TimeOver at 0 and a background flash on each of the last seconds. On resume from an app pause,
 * the elapsed wall-clock time is taken off the countdown; if the pause outlasted it, the timer
 * stops and the parent shows its leave dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class TeamBattleAnswerHeadController : MonoBehaviour {
    /// <summary>
    /// Length of a round in seconds; StartTimer resets RestTime to this value.
    /// </summary>
    private const int ROUND_TIME = 22;

    public GameObject TimerAreaObject;
    public Text RestTimeText;

    public GameObject CommonInfoAreaObject;
    public RawImage PlayerHeadImage;
    public Image PlayerSexImage;
    public Text PlayerScoreText;
    public Text SingleQuestionScoreText;

    public Sprite MaleSprite;
    public Sprite WomenSprite;

    public Color RedColor = new Color(255.0f / 255.0f, 63.0f / 255.0f, 62.0f / 255.0f);
    public Color GreenColor = new Color(123.0f / 255.0f, 202.0f / 255.0f, 13.0f / 255.0f);

    private Vector3 CommonInfoOriginPosition;
    private Vector3 SingleQuestionScoreTextPosition;
    private int RestTime;
    private TeamBattleQuestionController QuestionAreaController;
    private int TotalScore;

    private RectTransform AddScoreTransform;
    private RectTransform StaticAddScoreTransform;



    private DateTime exitTime;

    private int pausedSeconds;

    private bool outTimeFlag;

    void OnDestroy() {
        StopAllCoroutines();
    }

    /// <summary>
    /// Example: with RestTime 10, a 12 s pause cancels the timer and shows the leave dialog, while
    /// a 3 s pause leaves RestTime at 7. Whole seconds are used because of the int cast.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (paused) {
            exitTime = System.DateTime.Now;
        } else {
            pausedSeconds = (int)(System.DateTime.Now-exitTime).TotalSeconds;
            if (this.RestTime <= pausedSeconds) {
                this.CancelInvoke("UpdateRestTime");
                QuestionAreaController.ExitDialogDisPlayForTimeSpan();
            } else {
                this.RestTime -= pausedSeconds;
            }
        }
    }
    // Use this for initialization
    void Start () {
        // Captured once here so ChangeToPreviewHead can slide the info area back to where it
        // started.
        CommonInfoOriginPosition = CommonInfoAreaObject.GetComponent<RectTransform>().position;
        QuestionAreaController = GetComponentInParent<TeamBattleQuestionController>();

        AddScoreTransform = SingleQuestionScoreText.GetComponent<RectTransform>();
        SingleQuestionScoreTextPosition = AddScoreTransform.position;

        if(Variables.UserInfo != null) {
            StartCoroutine(AsyncImageDownload.SetAsyncImageWithPlaceHoldImage(Variables.UserInfo.headerURL, PlayerHeadImage, "heart.png"));
            PlayerHeadImage.transform.parent.GetComponentInParent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1.0f);
            PlayerSexImage.sprite = Variables.UserInfo.gender == PublicDataType.Man ? MaleSprite : WomenSprite;
        }
    }

    public void ChangeToPreviewHead() {
        TimerAreaObject.SetActive(false);
        SingleQuestionScoreText.gameObject.SetActive(false);
        iTween.MoveTo(CommonInfoAreaObject, CommonInfoOriginPosition, 0.5f);
    }

    public void ChangeToAnswerContentHead() {
        TimerAreaObject.SetActive(true);
        SingleQuestionScoreText.transform.position = SingleQuestionScoreTextPosition;
        // The answer layout parks the info area at a fixed world x of -140, keeping only its
        // original y.
        iTween.MoveTo(CommonInfoAreaObject, new Vector3(-140f, CommonInfoOriginPosition.y, 0f), 0.5f);
    }

    public void StartTimer() {
        this.TotalScore = 0;
        PlayerScoreText.text = this.TotalScore.ToString();

        this.RestTime = ROUND_TIME;
        RestTimeText.text = this.RestTime.ToString();

        ChangeToAnswerContentHead();

        // The first tick has no delay, so the 22 just written drops to 21 almost at once and 0 is
        // reached about 21 seconds later.
        this.InvokeRepeating("UpdateRestTime", 0.0f, 1.0f);
    }

    void UpdateRestTime() {
        this.RestTime--;
        RestTimeText.text = this.RestTime.ToString();

        // Fires once, on the tick that reaches 5.
        if (RestTime == 5) {
            QuestionAreaController.AudioAnswerTimer();
        }

        // Reaching 0 stops the repeating tick before handing control to the parent, so TimeOver
        // runs once per StartTimer.
        if (RestTime == 0) {
            this.CancelInvoke("UpdateRestTime");
            QuestionAreaController.TimeOver();
        }
        // Flashes on 5, 4, 3, 2 and 1 only; the tick that reaches 0 does not flash.
        if ((RestTime <= 5) && (RestTime  > 0))  {
            StartCoroutine(ChangeBackground());
        }
    }

    /// <summary>
    /// Tints the answer background red for half a second, then sets it to the dark blue-grey
    /// colour.
    /// </summary>
    IEnumerator ChangeBackground() {
        float r = 123.0f / 255;
        float g = 28.0f / 255;
        float b = 36.0f / 255;
        QuestionAreaController.setBackGround(new Color(r, g, b));
        yield return new WaitForSeconds(0.5f);
        r = 35.0f / 255.0f;
        g = 42.0f / 255.0f;
        b = 60.0f / 255.0f;
        QuestionAreaController.setBackGround(new Color(r, g, b));
    }

    public void AddScore(int score) {
        this.TotalScore += score;

        SingleQuestionScoreText.gameObject.SetActive(true);

        // A score of exactly 0 takes the else branch and shows "0" in red.
        if (score > 0) {
            SingleQuestionScoreText.text = "+" + score.ToString();
            SingleQuestionScoreText.color = GreenColor;
        }  else {
            SingleQuestionScoreText.text = score.ToString();
            SingleQuestionScoreText.color = RedColor;
        }

        // The coroutine is started by name, so stopping it by name works and restarts the popup
        // animation when answers arrive quickly.
        StopCoroutine("AddScoreAnimation");
        StartCoroutine("AddScoreAnimation");
    }

    /// <summary>
    /// Slides the popup up from 20 units below its position. The total on screen is updated only
    /// after the 0.5 s, so it lags TotalScore until then.
    /// </summary>
    IEnumerator AddScoreAnimation() {
        iTween.MoveFrom(SingleQuestionScoreText.gameObject, new Vector3(AddScoreTransform.position.x, AddScoreTransform.position.y - 20, 0f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        SingleQuestionScoreText.gameObject.SetActive(false);
        PlayerScoreText.text = this.TotalScore.ToString();
    }
}
