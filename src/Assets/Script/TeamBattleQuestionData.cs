/*
 * Builds one team battle question from a JSON object, filling a default for each missing key so
 * the answer screen can read every field.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class TeamBattleQuestionData{
	//答案序号
	public int AnswerIndex;
	//问题类型
	public string QuestionType;
	//问题贡献人
	public string QuestionProvider;
	//问题
	public string Question;
	//答案选项
	public ArrayList AnswerOptions;

	//是否为图片问题
	public bool isImageType;
	//图片url
	public string QuestionImageUrl;

	public TeamBattleQuestionData(JsonData data)
	{
		// A missing answer defaults to index 1; the answer screen compares this with the clicked
		// option index.
		if (data.Keys.Contains("answer")) {
			AnswerIndex = int.Parse (data["answer"].ToString());
		} else {
			AnswerIndex = 1;
		}

		if (data.Keys.Contains("contributerName")) {
			QuestionProvider = data["contributerName"].ToString();
		} else {
			QuestionProvider = string.Empty;
		}

		if (data.Keys.Contains("title")) {
			Question = data["title"].ToString();
		} else {
			Question = string.Empty;
		}

		if (data.Keys.Contains("topic_name")) {
			QuestionType = data["topic_name"].ToString ();
		} else {
			QuestionType = string.Empty;
		}

		if (data.Keys.Contains("optionType")) {
			isImageType = int.Parse(data["optionType"].ToString())==1;
		} else {
			isImageType = false;
		}

		// QuestionImageUrl is set only for image questions (empty if imageUrl is missing); for
		// plain ones it stays null.
		if (isImageType) {
			if (data.Keys.Contains("imageUrl")) {
				QuestionImageUrl = data["imageUrl"].ToString ();
			} else {
				QuestionImageUrl = string.Empty;
			}
		}

		// Without options, four empty strings are used so the screen's four labels can still be
		// filled; ParseAnswers keeps whatever count the JSON gives, turning each entry into text.
		if (data.Keys.Contains("options")) {
			AnswerOptions = ParseAnswers(data ["options"]);
		} else {
			AnswerOptions = new ArrayList ();
			for(int i=0;i<4;i++){
				AnswerOptions.Add(string.Empty);
			}
		}
	}

	private ArrayList ParseAnswers(JsonData answerData)
	{
		ArrayList answerArray=new ArrayList();
		for (int i=0;i<answerData.Count;i++) {
			answerArray.Add(answerData[i].ToString());
		}
		return answerArray;
	}
}
