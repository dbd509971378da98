/*
 * Holds one quiz question: its text, the answer options, the index of the right answer and an
 * optional image.
 */
using LitJson;

public class QuestionInfo {
	public string type;
	public string sub_type;
	public string question;
	public string[] answers;
	public int rightAnswerIndex;
	public string questionProvider;
	public bool isImageType;
	public string imageUrl;
	public long questionId;
	public QuestionInfo()
	{
		type = null;
	}
	
	//jsonData creation
	public QuestionInfo(JsonData jarr)
	{
		type = (string)jarr["type"];
		question = (string)jarr["question"];
		rightAnswerIndex = (int)jarr["rightAnswerIndex"];
		questionProvider = (string)jarr["questionProvider"];
		isImageType = (bool)jarr["isImageType"];
		imageUrl = (string)jarr["imageUrl"];
		JsonData answerList= jarr["answers"];
		answers = new string[answerList.Count];
		for(int i=0;i<answerList.Count;i++)
		{
			answers[i] = (string)answerList[i];
		}
		// A missing or null question_id is stored as -1; the other fields are read directly and
		// are required.
		if (jarr.Keys.Contains ("question_id") && jarr ["question_id"] != null) {
			questionId = long.Parse(jarr ["question_id"].ToString ());
		}else{
			questionId = -1;
		}

	}
	
}
