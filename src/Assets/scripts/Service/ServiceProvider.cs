/*
 * Builds the client's requests to the game server. Nearly every public static method puts its
 * arguments, and often the signed-in user's id and session id from Variables, into a Hashtable. It
 * turns that table into one string with toJson (LitJson's ToJson in UploadContacts) and passes it
 * to HttpManager.Get or HttpManager.POST as the single value "para", along with a relative action
 * path. None of the methods uses yield, so each table is built and shared state is read at the
 * moment the method is called; the caller gets HttpManager's IEnumerator back unchanged. Results
 * come back only through the OnReceiveJson or OnReceiveString callback passed in. The two
 * third-party user lookups are the exceptions: they send plain query keys to an explicit host.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
public class ServiceProvider
{
    /// <summary>
    /// Starting table for session-bound requests, holding user_id and session_id read from
    /// Variables when it is called. Each call makes a fresh Hashtable, so Add cannot meet a
    /// duplicate key here. Callers then add more keys with the indexer, which overwrites a repeated
    /// key instead of throwing.
    /// </summary>
    private static Hashtable getBaseRequestParams()
    {
        Hashtable parameters = new Hashtable();
        parameters.Add("user_id", Variables.UserInfo.userId);
        parameters.Add("session_id", Variables.SessionId);
        return parameters;
    }

    /// <summary>
    /// Same as getBaseRequestParams but with user_id only. GetQuestionPassEx and askRankDispaly use
    /// it, so their requests carry no session_id.
    /// </summary>
    private static Hashtable getBaseRequestParamsWithoutSessionId()
    {
        Hashtable parameters = new Hashtable();
        parameters.Add("user_id", Variables.UserInfo.userId);
        return parameters;
    }

    /// <summary>
    /// Asks the ustrength action with nothing but the base user and session ids.
    /// </summary>
    public static IEnumerator getStrength(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        string actionUrl = "memeda2-api/user/ustrength";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        // The whole table becomes one string sent as the only query value, para. Every key added
        // above travels inside that one value rather than as its own query parameter.
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Sends RestTime under count_down together with user_id. The table is built from scratch, so
    /// no session_id is included.
    /// </summary>
    public static IEnumerator Logoutgame(int RestTime, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["count_down"] = RestTime;
        parameters["user_id"] = Variables.UserInfo.userId;
        string actionUrl = "memeda2-api/user/outgame";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Adds num through the addLiveBlood product action. num is passed unchanged, so zero or
    /// negative values reach the server as given.
    /// </summary>
    public static IEnumerator addLivePower(int num, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["num"] = num;
        parameters["user_id"] = Variables.UserInfo.userId;
        string actionUrl = "memeda2-api/product/addLiveBlood";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    public static IEnumerator GetTimeSpan(OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        // The client clock from Methods.CurrentTimeMillisecondToJava is read when this method is
        // called, not later, and is the only key sent; no user or session ids are attached.
        parameters["clientTime"] = Methods.CurrentTimeMillisecondToJava();
        string actionUrl = "memeda2-api/team/timeServer";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Queries room status by exam_id alone, without any user or session id.
    /// </summary>
    public static IEnumerator GetTheExamRoomStatus(long exam_id, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["exam_id"] = exam_id;
        string actionUrl = "memeda2-api/team/roomStatus";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Enters the current user into the exam room given by exam_id. Only user_id and exam_id are
    /// sent, with no session_id.
    /// </summary>
    public static IEnumerator AddFriendToTheExamRoom(long exam_id, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["user_id"] = Variables.UserInfo.userId;
        parameters["exam_id"] = exam_id;
        string actionUrl = "memeda2-api/team/entryexam";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Exam record list: base ids plus exam_id, exam_type and record_type, all passed through
    /// without checks. examineType is a long and recordType an int, and each is stored as its own
    /// numeric value.
    /// </summary>
    public static IEnumerator GetTeamBattleDetailDatas(long examineId, long examineType, int recordType, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["exam_id"] = examineId;
        parameters["exam_type"] = examineType;
        parameters["record_type"] = recordType;
        string actionUrl = "memeda2-api/team/getExamRecordList";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Question list for the user, built on the session-less table, so only user_id is sent.
    /// </summary>
    public static IEnumerator GetQuestionPassEx(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParamsWithoutSessionId();
        string actionUrl = "memeda2-api/ques/quesByUserId";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// In-progress exam list for the current user, with base ids only. GetBattleFinishedDatas is
    /// the matching call for finished exams.
    /// </summary>
    public static IEnumerator GetUnderwayBattleDatas(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        string actionUrl = "memeda2-api/team/getProcessedExamList";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Sets the reviewed value for one exam. The int is sent as given, with no range check here.
    /// </summary>
    public static IEnumerator UpdateBattleRecived(long exam_id, int reviewed, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["exam_id"] = exam_id;
        parameters["reviewed"] = reviewed;
        string actionUrl = "memeda2-api/team/modifyreviewed";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Sends only the base ids and exam_id to the receivebonus action.
    /// </summary>
    public static IEnumerator UpdateBattleAward(long exam_id, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["exam_id"] = exam_id;
        string actionUrl = "memeda2-api/team/receivebonus";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Finished exam list with base ids only, built the same way as GetUnderwayBattleDatas but for
    /// a different action.
    /// </summary>
    public static IEnumerator GetBattleFinishedDatas(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        string actionUrl = "memeda2-api/team/getFinishedExamList";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Questions for one exam and topic. No user or session id is attached, so the request depends
    /// only on exam_id and topic_id.
    /// </summary>
    public static IEnumerator GetExamineQuestionList(long examineId, int topicId, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["exam_id"] = examineId;
        parameters["topic_id"] = topicId;
        string actionUrl = "memeda2-api/team/getExamQuestionList";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Deducts powerCount under the key blood. The table is built from scratch, so session_id is
    /// not sent.
    /// </summary>
    public static IEnumerator TeamBattleCostPower(int powerCount, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["user_id"] = Variables.UserInfo.userId;
        parameters["blood"] = powerCount;
        string actionUrl = "memeda2-api/team/reducestrength";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Builds exactly the same keys and action path as TeamBattleCostPower, so the two requests
    /// look the same to the server.
    /// </summary>
    public static IEnumerator LabberCostPower(int powerCount, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["user_id"] = Variables.UserInfo.userId;
        parameters["blood"] = powerCount;
        string actionUrl = "memeda2-api/team/reducestrength";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    public static IEnumerator DeleteBattleFinished(ArrayList examineId, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        // The whole ArrayList is stored as one value under the key exam_id. An empty list is still
        // sent, because nothing here skips the request.
        parameters["exam_id"] = examineId;
        string actionUrl = "memeda2-api/team/delcompleted";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Records the final score for exam_id. score is an int and is sent unchecked.
    /// </summary>
    public static IEnumerator RecordBattleResult(long examineId, int score, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["exam_id"] = examineId;
        parameters["score"] = score;
        string actionUrl = "memeda2-api/team/finalscore";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Adds every id in friend_ids with one insert_type in a single request. The list is stored as
    /// one value, not expanded into separate keys. The callback parameter here is named reponse.
    /// </summary>
    public static IEnumerator AddFriend(int insert_type, ArrayList friend_ids, OnReceiveJson reponse)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["insert_type"] = insert_type;
        parameters["friend_ids"] = friend_ids;
        string actionUrl = "memeda2-api/user/addFriend";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,reponse);
    }

    /// <summary>
    /// Removes one friend: the base ids plus friend_id.
    /// </summary>
    public static IEnumerator DeleteFriend(long friendId, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["friend_id"] = friendId;
        string actionUrl = "memeda2-api/user/delFriend";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Keyword search over a start/end window. Both bounds are passed as given; nothing here checks
    /// that start is at most end or that the key is non-empty.
    /// </summary>
    public static IEnumerator SerchFriend(string seachKey, int start, int end, OnReceiveJson reponse)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["search"] = seachKey;
        parameters["start"] = start;
        parameters["end"] = end;
        string actionUrl = "memeda2-api/user/searchFriends";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,reponse);
    }

    /// <summary>
    /// Searches friends on an external platform. It is the only friend search here sent with POST.
    /// </summary>
    public static IEnumerator SerchFriendInPlatform(int user_type, string token, string keyword, int search_type, int start, int end, OnReceiveJson reponse)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["keyword"] = keyword;
        // For PHONE_ACCOUNT the token string is first parsed with MiniJSON.jsonDecode, so the
        // decoded value is stored instead of the raw text. For every other user_type the token
        // string is stored as it is.
        parameters["token"] = user_type == (int)UserType.PHONE_ACCOUNT ? MiniJSON.jsonDecode(token) : token;
        parameters["user_type"] = user_type;
        parameters["search_type"] = search_type;
        parameters["start"] = start;
        parameters["end"] = end;
        string actionUrl = "memeda2-api/user/searchInPlatform";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.POST(actionUrl, requestParameters, reponse);
    }

    /// <summary>
    /// One page of friends, with startset and offset passed straight through as the page window.
    /// </summary>
    public static IEnumerator GetFriendList(int startset, int offset, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["startset"] = startset;
        parameters["offset"] = offset;
        string actionUrl = "memeda2-api/user/listPageFriend";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Deducts money through the ladder reduceGold action. money is a long and its sign is not
    /// checked here.
    /// </summary>
    public static IEnumerator ReduceMoney(long money, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["money"] = money;
        string actionUrl = "memeda2-api/ladder/reduceGold";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }
    /// <summary>
    /// Fetches the user record. The callback is OnReceiveString rather than OnReceiveJson, so its
    /// type selects a different HttpManager.Get overload.
    /// </summary>
    public static IEnumerator GetUserInfomation(OnReceiveString response)
    {
        Hashtable parameters = getBaseRequestParams();
        string actionUrl = "memeda2-api/user/getuser";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    public static IEnumerator GetUserContributedSubjects(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        // flag is always 0 for this call; the method takes no argument to change it.
        parameters["flag"] = 0;
        string actionUrl = "memeda2-api/ques/listQuesCon";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Submits a contributed question with two parent topics. Each id and name goes under its own
    /// key, and details is placed in the table without escaping.
    /// </summary>
    public static IEnumerator SubmitContributeSubject(string details, long parentId1, string parentName1, long parentId2, string parentName2, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["details"] = details;
        parameters["parent_id1"] = parentId1;
        parameters["parent_id2"] = parentId2;
        parameters["parent_name1"] = parentName1;
        parameters["parent_name2"] = parentName2;

        string actionUrl = "memeda2-api/ques/addQuesContribute";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Top-level topic list with base ids only. GetSecondClassTheme asks for the children of one
    /// parent_id.
    /// </summary>
    public static IEnumerator GetTopTopicList(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        string actionUrl = "memeda2-api/ques/get1Topic";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    public static IEnumerator GetSecondClassTheme(long parentId, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["parent_id"] = parentId;
        string actionUrl = "memeda2-api/ques/get2Topic";
        Dictionary<string,string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para",parameters.toJson());
        return HttpManager.Get(actionUrl,requestParameters,response);
    }

    /// <summary>
    /// Device login sending device_id and user_type over GET. The three Login overloads take four,
    /// six and five parameters, so the compiler picks one by count. None starts from
    /// getBaseRequestParams, so no user_id or session_id is sent on login.
    /// </summary>
    public static IEnumerator Login(string deviceId, int userType, string version, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["device_id"] = deviceId;
        parameters["user_type"] = userType;
        string actionUrl = "memeda2-api/user/userLogin";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }
#region Login
    /// <summary>
    /// Third-party login. user_name and head_url go into an inner Hashtable stored under
    /// platform_user, so they travel as one nested value rather than as top-level keys.
    /// </summary>
    public static IEnumerator Login(string platformId, int userType, string userName, string userHeadUrl, string version, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["platform_id"] = platformId;
        parameters["user_type"] = userType;
        Hashtable platformUser = new Hashtable();
        platformUser["user_name"] = userName;
        platformUser["head_url"] = userHeadUrl;
        parameters["platform_user"] = platformUser;
        string actionUrl = "memeda2-api/user/userLogin";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Phone login sent with POST. The phone number goes under platform_id, the same key the
    /// third-party overload uses for its platform id.
    /// </summary>
    public static IEnumerator Login(string phoneNumber, int userType, string password, string version, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["platform_id"] = phoneNumber;
        parameters["user_type"] = userType;
        parameters["password"] = password;
        string actionUrl = "memeda2-api/user/userLogin";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.POST(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Registers a phone account over POST. user_type is fixed to PHONE_ACCOUNT and the phone
    /// number is reused as the first user_name.
    /// </summary>
    public static IEnumerator Register(string phoneNumber, string password, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["platform_id"] = phoneNumber;
        parameters["user_type"] = (int)UserType.PHONE_ACCOUNT;
        parameters["password"] = password;
        parameters["user_name"] = phoneNumber;
        string actionUrl = "memeda2-api/user/registPhoneUser";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.POST(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Requests a password reset; only phone is sent.
    /// </summary>
    public static IEnumerator ForgetPassword(string phoneNum, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["phone"] = phoneNum;
        string actionUrl = "memeda2-api/check/resetPWD";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Requests a check code for phone. IdentifyCheckCode then sends the same phone along with the
    /// code that was received.
    /// </summary>
    public static IEnumerator GetCheckCode(string phoneNum, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["phone"] = phoneNum;
        string actionUrl = "memeda2-api/check/getcode";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Verifies code for phone. Both strings are sent as given, without trimming or format checks.
    /// </summary>
    public static IEnumerator IdentifyCheckCode(string phoneNum, string checkcode, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["phone"] = phoneNum;
        parameters["code"] = checkcode;
        string actionUrl = "memeda2-api/check/checkcode";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }
#endregion

    /// <summary>
    /// Profile lookup for any user. user_id holds the queried user and curr_id the signed-in user,
    /// so the base table is not used: it would put the current user under user_id.
    /// </summary>
    public static IEnumerator GetPersonalCenterInfo(long queryId, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["user_id"] = queryId;
        parameters["curr_id"] = Variables.UserInfo.userId;
        parameters["session_id"] = Variables.SessionId;
        string actionUrl = "memeda2-api/user/userrecord";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Three GetRankList overloads share one action. This one adds time_type and rank_type, and
    /// repeats the current user id under uid beside user_id.
    /// </summary>
    public static IEnumerator GetRankList(int timeType, int rankType, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["uid"] = Variables.UserInfo.userId;
        parameters["time_type"] = timeType;
        parameters["rank_type"] = rankType;
        string actionUrl = "memeda2-api/region/getrank";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    public static IEnumerator GetRankList(int timeType, int rankType, string regionId, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["time_type"] = timeType;
        parameters["rank_type"] = rankType;
        // Region variant: region_id is sent as a string, and this overload sends no uid key.
        parameters["region_id"] = regionId;
        string actionUrl = "memeda2-api/region/getrank";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Variant with an int rank_id. The third argument's type picks the overload: a string selects
    /// the region variant, an int selects this one. timeCode fills time_type just as timeType does
    /// in the others.
    /// </summary>
    public static IEnumerator GetRankList(int timeCode, int rankType, int rankId, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["time_type"] = timeCode;
        parameters["rank_type"] = rankType;
        parameters["rank_id"] = rankId;
        parameters["uid"] = Variables.UserInfo.userId;
        string actionUrl = "memeda2-api/region/getrank";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    public static IEnumerator ModifyUser(string userName, int gender, int regionId, string regionName, string headUrl, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["user_name"] = userName;
        // gender and regionId are turned to text and URL-escaped, so they go out as strings rather
        // than numbers. For plain digits escaping changes nothing: regionId 310 becomes the string
        // 310. userName, regionName and headUrl are not escaped.
        parameters["gender"] = WWW.EscapeURL(gender.ToString());
        parameters["region_id"] = WWW.EscapeURL(regionId.ToString());
        parameters["region_name"] = regionName;
        parameters["head_url"] = headUrl;
        string actionUrl = "memeda2-api/user/modifyUser";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Sends only the base ids to the checkUserSessionId action.
    /// </summary>
    public static IEnumerator EmptyShortConnection(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        string actionUrl = "memeda2-api/user/checkUserSessionId";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Sends one batch push to every id in allFriendIdArray. The long[] is copied into a new
    /// ArrayList through its collection constructor, boxing each id.
    /// </summary>
    public static IEnumerator TeamBattleChallengeFriends(string username, long[] allFriendIdArray, long examId, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        ArrayList userIdArray = new ArrayList(allFriendIdArray);
        parameters["bachUsersId"] = userIdArray;
        parameters["msgId"] = "7310";
        // Pipe-separated text made of 1, sender name, sender id and exam id. With username abc,
        // user id 42 and examId 7 it reads 1|abc|42|7.
        string texts = "1|" + username + "|" + Variables.UserInfo.userId + "|" + examId;
        Hashtable dataTable = new Hashtable();
        dataTable["username"] = username;
        dataTable["params"] = texts;
        parameters["params"] = dataTable;
        string actionUrl = "memeda2-api/push/batchUsesPush";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Single-friend counterpart using the usePush action with a userId key. The text starts with 0
    /// and ends with the literal nil where the exam id would be, for example 0|abc|42|nil.
    /// </summary>
    public static IEnumerator LadderChallengeFriend(string username, long friendId, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["userId"] = friendId;
        parameters["msgId"] = "7310";
        string msg = "0" + "|" + username + "|" + Variables.UserInfo.userId + "|" + "nil";
        Hashtable dataTable = new Hashtable();
        dataTable["username"] = username;
        dataTable["params"] = msg;
        parameters["params"] = dataTable;
        string actionUrl = "memeda2-api/push/usePush";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Profile update on the mmd2 action. region, sex and name are URL-escaped before being stored,
    /// so the table holds the escaped text. The user id is sent again as uid beside user_id.
    /// </summary>
    public static IEnumerator UpdatePersonalInfomation(string province, string sex, string name, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["uid"] = Variables.UserInfo.userId;
        parameters["region"] = WWW.EscapeURL(province);
        parameters["sex"] = WWW.EscapeURL(sex);
        parameters["name"] = WWW.EscapeURL(name);
        string actionUrl = "memeda2-api/mmd2/updateuser";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Builds the same keys and action as ModifyUser, with the arguments in a different order. It
    /// uses the same escaping for gender and regionId.
    /// </summary>
    public static IEnumerator UpdatePersonalCenterInfomation(string name, int gender, int regionId, string province, string headURL, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["user_name"] = name;
        parameters["gender"] = WWW.EscapeURL(gender.ToString());
        parameters["region_id"] = WWW.EscapeURL(regionId.ToString());
        parameters["region_name"] = province;
        parameters["head_url"] = headURL;

        string actionUrl = "memeda2-api/user/modifyUser";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Strength shop list with base ids only.
    /// </summary>
    public static IEnumerator GetStrengthStoreList(OnReceiveJson response)
    {
        string actionUrl = "memeda2-api/product/getstrength";

        Hashtable parameters = getBaseRequestParams();

        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());

        return HttpManager.Get(actionUrl, requestParameters, response);
    }
    public static IEnumerator GetGoldStoreList(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        // The value from DeviceUtils.getVersions is read when this method is called and sent under
        // v.
        parameters["v"] = DeviceUtils.getVersions();

        string actionUrl = "memeda2-api/product/getGoldShop";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }
    /// <summary>
    /// Buys product productId, which stays a string here. GetPayParam, by contrast, parses its id
    /// to a long.
    /// </summary>
    public static IEnumerator BuyStrength(string productId, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["product_id"] = productId;
        string actionUrl = "memeda2-api/product/buystrength";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }
    /// <summary>
    /// Same shape as BuyStrength, sent to the buyTools action.
    /// </summary>
    public static IEnumerator BuyTools(string productId, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["product_id"] = productId;
        string actionUrl = "memeda2-api/product/buyTools";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Reports a completed payment with product_id and goldCount as strings. The table is built
    /// from scratch, so no session_id is sent.
    /// </summary>
    public static IEnumerator NotifyServerAboutCoin(string productId,string goldCount, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["user_id"] = Variables.UserInfo.userId;
        parameters["product_id"] = productId;
        parameters["goldCount"] = goldCount;
        string actionUrl = "memeda2-api/pay/successPay";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Ladder result update. topicInfo is stored as one list value under topic_info.
    /// </summary>
    public static IEnumerator UpDateLabberResult(long rankgrade, ArrayList topicInfo, int isWinStatus, long EXP, bool isUpLevel, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["rankgrade"] = rankgrade;
        parameters["topic_info"] = topicInfo;
        parameters["isWinStatus"] = isWinStatus;
        parameters["EXP"] = EXP;
        // isUpLevel is forced to false once the user's level reaches PublicDataType.MaxLevel. A
        // level one below MaxLevel passes the caller's flag through, while a level equal to or
        // above it always sends false.
        if (Variables.UserInfo.level < PublicDataType.MaxLevel)
        {
            parameters["isUpLevel"] = isUpLevel;
        }
        else
        {
            parameters["isUpLevel"] = false;
        }
        string actionUrl = "memeda2-api/ladder/updateData";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Bag home view with base ids only.
    /// </summary>
    public static IEnumerator getPackgeInfo(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();

        string actionUrl = "memeda2-api/user/package/home";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Uses count units of product_id. The Debug.Log line runs when the method is called, not when
    /// the request is sent.
    /// </summary>
    public static IEnumerator usePackgeItem(long product_id, int count, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["product_id"] = product_id;
        parameters["count"] = count;
        Debug.Log("used :" + count);
        string actionUrl = "memeda2-api/user/package/useProduct";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// List of products the user holds, with base ids only.
    /// </summary>
    public static IEnumerator getUserPackgeInfo(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();

        string actionUrl = "memeda2-api/user/package/haveProduct";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Reads sign-in state with base ids only.
    /// </summary>
    public static IEnumerator getSignInfo(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        string actionUrl = "memeda2-api/sign/user";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Records a sign-in. The five ints go under their own short keys unchanged, with no checks
    /// here.
    /// </summary>
    public static IEnumerator sendSignInfo(int sdid, int stype, int retroactive, int sitotal, int sipt, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["sdid"] = sdid;
        parameters["stype"] = stype;
        parameters["retroactive"] = retroactive;
        parameters["sitotal"] = sitotal;
        parameters["sipt"] = sipt;
        string actionUrl = "memeda2-api/sign/in";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Robot ladder result. The robot's id is sent as user_id and no session_id is attached. Unlike
    /// UpDateLabberResult, isUpLevel is sent as given without any MaxLevel comparison.
    /// </summary>
    public static IEnumerator UpDateRobotResult(long Robot_ID, long rankgrade, ArrayList topicInfo, int isWinStatus, long EXP, bool isUpLevel, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["user_id"] = Robot_ID;
        parameters["rankgrade"] = rankgrade;
        parameters["topic_info"] = topicInfo;
        parameters["isWinStatus"] = isWinStatus;
        parameters["EXP"] = EXP;
        parameters["isUpLevel"] = isUpLevel;
        string actionUrl = "memeda2-api/ladder/updateRobot";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Removes push tokens for the current user with pushType 25. AddDeviceToken registers with
    /// pushType 24, so the two literals as written differ.
    /// </summary>
    public static IEnumerator RemovePushToken(OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["userId"] = Variables.UserInfo.userId;
        parameters["pushType"] = 25;
        string actionUrl = "memeda2-api/token/delTokens";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Robot profile: id holds the robot and curr_id the signed-in user, the same key split
    /// GetPersonalCenterInfo uses.
    /// </summary>
    public static IEnumerator GetRobotInfo(long userId, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["id"] = userId;
        parameters["curr_id"] = Variables.UserInfo.userId;

        string actionUrl = "memeda2-api/ladder/getRobot";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    public static IEnumerator GetPayParam(int type, string productId, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["payType"] = type;
        // long.Parse runs when the method is called. A null, non-numeric or out-of-range productId
        // throws ArgumentNullException, FormatException or OverflowException before any request is
        // built.
        parameters["product_id"] = long.Parse(productId);
        parameters["user_id"] = Variables.UserInfo.userId;
        string actionUrl = "memeda2-api/pay/payPara";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Sends the base ids plus ques_con_id to the modifyqcreviewed action.
    /// </summary>
    public static IEnumerator ModifyContributionQuestion(long ques_con_id, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["ques_con_id"] = ques_con_id;
        string actionUrl = "memeda2-api/ques/modifyqcreviewed";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Binds a phone account to the signed-in user over POST, with user_type fixed to
    /// PHONE_ACCOUNT.
    /// </summary>
    public static IEnumerator BindPhoneAccount(string platformId,string password, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["platform_id"] = platformId;
        parameters["password"] = password;
        parameters["user_type"] = (int)UserType.PHONE_ACCOUNT;
        string actionUrl = "memeda2-api/user/bindUser";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.POST(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Same bindUser action as BindPhoneAccount but sent over GET. platformId is a long here, and
    /// the picture goes under the key headurl.
    /// </summary>
    public static IEnumerator BindThirdPartAccount(long platformId, int userType, string userName, string headUrl, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["platform_id"] = platformId;
        parameters["user_type"] = userType;
        parameters["user_name"] = userName;
        parameters["headurl"] = headUrl;
        string actionUrl = "memeda2-api/user/bindUser";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Registers a push token for userId, which is passed in rather than read from Variables.
    /// version, appId, channelId and pushType are constants as written.
    /// </summary>
    public static IEnumerator AddDeviceToken(long userId, string deviceToken, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["token"] = deviceToken;
        parameters["userId"] = userId;
        parameters["pushType"] = 24;
        parameters["version"] = "1.0.0";
        parameters["appId"] = 0;
        parameters["channelId"] = 1;

        Debug.Log("add device token with user: " + userId);
        string actionUrl = "memeda2-api/token/addTokens";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    public static IEnumerator FeedBack(string content, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["content"] = content;
        // The device model from DeviceUtils.GetModel is URL-escaped and sent under platformId.
        // version is a fixed literal, unlike the DeviceUtils.getVersions value sent by
        // GetGoldStoreList.
        parameters["platformId"] = WWW.EscapeURL(DeviceUtils.GetModel());
        parameters["version"] = "1.1.0";
        parameters["userId"] = Variables.UserInfo.userId;
        string actionUrl = "memeda2-api/feedback/addFeedBack";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Uses LitJson's JsonData instead of a Hashtable, so ToJson is LitJson's serializer. user_id
    /// converts implicitly from long, and contactList is nested under address as JSON. The request
    /// is sent with POST.
    /// </summary>
    public static IEnumerator UploadContacts(JsonData contactList, OnReceiveJson response)
    {
        JsonData parameters = new JsonData();
        parameters["user_id"] = Variables.UserInfo.userId;
        parameters["address"] = contactList;
        string actionUrl = "memeda2-api/user/addresslist";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.ToJson());
        return HttpManager.POST(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Friends from an external platform. It always asks for page 1 with pageSize 100, so no later
    /// page is requested from here.
    /// </summary>
    public static IEnumerator getPlatformFriends(string token, int userType, OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        parameters["user_id"] = Variables.UserInfo.userId;
        parameters["user_type"] = userType;
        parameters["token"] = token;
        parameters["pageSize"] = 100;
        parameters["pageNumber"] = 1;
        string actionUrl = "memeda2-api/user/listPlatformFriends";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Calls a third-party user API directly instead of the game server, so there is no para
    /// wrapper: access_token and userId are plain query keys.
    /// </summary>
    public static IEnumerator getFentevanUserInfo(string uid, string token, OnReceiveJson response)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("access_token", token);
        parameters.Add("userId", uid);
        // The host is read from the MEMEDA_FENTEVAN_HOST environment variable when the method is
        // called. The literal default is used only when that variable is null; a variable set to
        // an empty string is kept as the host.
        return HttpManager.Get(System.Environment.GetEnvironmentVariable("MEMEDA_FENTEVAN_HOST") ?? "https://api.fentevan.com", "/v2/user/get", parameters, response);
    }

    /// <summary>
    /// Same pattern for the second provider's user lookup, using the uid key and MEMEDA_SINA_HOST
    /// with the same null-only fallback.
    /// </summary>
    public static IEnumerator getSinaUserInfo(string uid, string token, OnReceiveJson response)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("access_token", token);
        parameters.Add("uid", uid);
        return HttpManager.Get(System.Environment.GetEnvironmentVariable("MEMEDA_SINA_HOST") ?? "https://api.weibo.com", "/2/users/show.json", parameters, response);
    }


    public static IEnumerator getReviewStatus(OnReceiveJson response)
    {
        Hashtable parameters = new Hashtable();
        // id is always 2; the method takes no argument to choose another config entry, and no user
        // ids are sent.
        parameters["id"] = 2;
        string actionUrl = "memeda2-api/config/getAdvertRate";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Activity list with base ids only.
    /// </summary>
    public static IEnumerator getActivity(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        string actionUrl = "memeda2-api/activity/activities";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Wrong-answer notebook contents with base ids only.
    /// </summary>
    public static IEnumerator getErrorQuestion(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        string actionUrl = "memeda2-api/ques/getNoteBook";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    public static IEnumerator updateErrorQuestion(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        // Reads the right and wrong question id lists from FightResult's static fields as they
        // stand at call time. This method only reads those fields and never clears them.
        parameters["rightList"] = FightResult.mRightQuestionIdArray;
        parameters["wrongList"] = FightResult.mWrongQuestionIdArray;
        string actionUrl = "memeda2-api/ques/updateNoteBook";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Removes one question from the notebook by question_id.
    /// </summary>
    public static IEnumerator removeErrorQuestion(long questionId, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["question_id"] = questionId;
        string actionUrl = "memeda2-api/ques/removeNoteBook";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Novice-guide request with guideType passed through unchanged.
    /// </summary>
    public static IEnumerator newPlayerAsk(int guideType, OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        parameters["guideType"] = guideType;
        string actionUrl = "memeda2-api/guide/novice";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    /// <summary>
    /// Sends base ids only to the package/game/user action.
    /// </summary>
    public static IEnumerator rankNumAsk(OnReceiveJson response)
    {
        Hashtable parameters = getBaseRequestParams();
        string actionUrl = "memeda2-api/user/package/game/user";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }

    public static IEnumerator askRankDispaly(OnReceiveJson response)
    {
        // Rank reward request built on the session-less table, so only user_id is sent.
        Hashtable parameters = getBaseRequestParamsWithoutSessionId();
        string actionUrl = "memeda2-api/reward/rankReward";
        Dictionary<string, string> requestParameters = new Dictionary<string, string>();
        requestParameters.Add("para", parameters.toJson());
        return HttpManager.Get(actionUrl, requestParameters, response);
    }
}
