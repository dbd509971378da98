using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class ContributeReviewPageController : BaseLevelBehaviour {

    public UnityEngine.UI.Text PageTitle;
    public UnityEngine.UI.Text ContributeQuestion;
    public GameObject CommonAnswerObject;
    public GameObject ImageAnswerObject;

    private RawImage QuestionImage;
    private UnityEngine.UI.Text[] AnswerOptions;

    private ContributeDetailObject ContributeData;

    private Hashtable ShareContent;
    public Button shareBtn;
    public Sprite greenBtn;
    public Image[] ImageOptions;
    public InputField refuseReason;
    void Awake()
    {
        AnswerOptions = new UnityEngine.UI.Text[4];
        ImageOptions = new Image[4];
    }

	void Start () 
    {
        base.Start();
        PageTitle.text = mStartIntent.GetParams("pageTitle") as string;
        ContributeData = mStartIntent.GetParams("detailObject") as ContributeDetailObject;
       int pageAduit = (int)mStartIntent.GetParams("pageAduit");
       if (pageAduit == PublicDataType.AuditFail)
       {
           refuseReason.gameObject.SetActive(true);
           refuseReason.text = "未通过原因：" + (string)mStartIntent.GetParams("pageContent");
       }
        if(ContributeData != null)
        {
            if(ContributeData.AuditState == PublicDataType.Auditing || ContributeData.AuditState == PublicDataType.AuditFail)
            {
                shareBtn.gameObject.SetActive(false);
            }
            ContributeQuestion.text = ContributeData.Question;                
            GameObject answerOptionObject = null;
            if(ContributeData.QuestionType == PublicDataType.ImageQuestion)
            {
                CommonAnswerObject.SetActive(false);
                ImageAnswerObject.SetActive(true);
                answerOptionObject = ImageAnswerObject;
            }
            else
            {
                CommonAnswerObject.SetActive(true);
                ImageAnswerObject.SetActive(false);
                answerOptionObject = CommonAnswerObject;
            }
            GetQuestionControlls(answerOptionObject);
            SetContributeContent();
        }
	}

    private void GetQuestionControlls(GameObject answerObject)
    {
        if(ContributeData.QuestionType == PublicDataType.ImageQuestion)
        {
            QuestionImage = answerObject.transform.FindChild("QuestionImageBg/QuestionImage").GetComponent<RawImage>();
        }

        AnswerOptions[0] = answerObject.transform.FindChild("AnswerOne").GetComponentInChildren<Text>();
        AnswerOptions[1] = answerObject.transform.FindChild("AnswerTwo").GetComponentInChildren<Text>();
        AnswerOptions[2] = answerObject.transform.FindChild("AnswerThree").GetComponentInChildren<Text>();
        AnswerOptions[3] = answerObject.transform.FindChild("AnswerFour").GetComponentInChildren<Text>();
        ImageOptions[0] = answerObject.transform.FindChild("AnswerOne").GetComponent<Image>();
        ImageOptions[1] = answerObject.transform.FindChild("AnswerTwo").GetComponentInChildren<Image>();
        ImageOptions[2] = answerObject.transform.FindChild("AnswerThree").GetComponentInChildren<Image>();
        ImageOptions[3] = answerObject.transform.FindChild("AnswerFour").GetComponentInChildren<Image>();

    }

    private void SetContributeContent()
    {
        if(ContributeData.QuestionType == PublicDataType.ImageQuestion)
        {
            Debug.Log(ContributeData.ImageUrl);
            StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(ContributeData.ImageUrl, QuestionImage));
        }

        for(int i = 0; i < 4; i ++)
        {
            AnswerOptions[i].text = ContributeData.Options[i] as string;
        }
        ImageOptions[ContributeData.RightAnswer - 1].sprite = greenBtn;
    }


    public void OnBackClicked()
    {
        AudioClickSound();

        onBackKeyDown();
    }

    public void OnShareClicked()
    {
        AudioClickSound();
        AudioShowDialog();
        ShareDialog.show(this.gameObject, "我正在玩《么么答2》，如你也是答题达人，那就一起来玩吧！http://memeda2.example", this);
    }
}
