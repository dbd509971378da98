/*
 * Holds the type, name and id of a challenged player, plus the battle id.
 */
using UnityEngine;
using LitJson;

/**
 * 挑战他人时，存储头像信息
 */
internal struct ChallengeInfo {
	public string challegeType;
	public string challegerName;
	public string challegerId;
	public string battleId;
}
