using UnityEngine;

/// <summary>
/// Holds one battle still in progress. Status 1 means underway.
/// </summary>
public class BattleUnderwayData
{
	public long CreateTime;//对战时间
	public long ExamineId;//对战ID
	public int ExamineType;//对战类型
	public int Status;//状态（1门户之战对战中）
}
