//擂台类型
public enum ArenaType {
	/// <summary>
	/// Values match SUPER_SCHOLAR_TYPE, LEARN_GOD_TYPE and PROFESSOR_TYPE in PublicDataType.
	/// </summary>
	SuperScholar = 0,
	LearnGod = 1,
	Professor = 2
}
