//题目类型
public enum QuestionType {
	/// <summary>
	/// Values match the Topic constants in PublicDataType.
	/// </summary>
	defaultSubject = 0,		//默认
	Science = 1,		//科学常识
	Entertainment = 2,  //娱乐八卦
	History = 3,		//历史文学
	Geography = 4,		//地理交通
	Arts = 5,			//艺术体育
	Physical = 6,		//体育
}
