using LitJson;
using Xunit;

// Replies read the way the game's callers read them, through the LitJson classes in src/Assets/LitJson.
public class LitJsonTests
{
    // memeda2-api/user/getuser, read as StartSceneController.onResponse does; the user object carries
    // members UserBean lacks (password, endTime, countDownTime ...) and rank as a one-letter string.
    [Fact]
    public void GetUserReplyFillsUserBean()
    {
        string reply = "{\"errorCode\":0,\"errorMsg\":\"\",\"signShow\":true,\"user\":{\"userId\":10000000001,\"name\":\"小明\","
            + "\"password\":\"x\",\"endTime\":1500000000000,\"level\":3,\"EXP\":120,\"money\":5000,\"rank\":\"B\",\"rankscore\":12.5,"
            + "\"curScores\":[1,2,3,4,5,6],\"headerURL\":null,\"topicInfo\":\"[]\",\"isWinLastTime\":false}}";

        // ToObject reads the reply untyped, so members that UserBean lacks, such as password, do
        // no harm at this step.
        JsonData data = JsonMapper.ToObject(reply);
        Assert.True(data.Keys.Contains("errorCode") && data["errorCode"] != null);
        Assert.Equal(0, int.Parse(data["errorCode"].ToString()));
        Assert.True(bool.Parse(data["signShow"].ToString()));
        // Indexing a member the reply lacks gives null here rather than throwing, so callers can
        // test for null instead of catching.
        Assert.Null(data["user"]["countDownTime"]);
        // endTime is beyond int range, so it is read as text through ToString and long.Parse,
        // never as an int.
        Assert.Equal(1500000000000L, long.Parse(data["user"]["endTime"].ToString()));

        // The user object is written back to text and mapped again; mapping must skip the unknown
        // members and turn the one-letter string rank into a char.
        UserBean user = JsonMapper.ToObject<UserBean>(data["user"].ToJson());
        Assert.Equal(10000000001L, user.userId);
        Assert.Equal("小明", user.name);
        Assert.Equal('B', user.rank);
        Assert.Equal(12.5f, user.rankscore);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, user.curScores);
        Assert.Null(user.headerURL);
        // topicInfo arrives as a JSON string holding "[]" and stays a string, not an array.
        Assert.Equal("[]", user.topicInfo);
    }

    // memeda2-api/user/package/home, read as StartSceneController does with UseItemInfo; a null
    // member counts as absent (status falls back to 2).
    [Fact]
    public void PackageListReplyFillsUseItemInfo()
    {
        JsonData data = JsonMapper.ToObject("{\"errorCode\":0,\"packageList\":[{\"count\":3,\"product_id\":25,\"product_type\":1,"
            + "\"product_name\":\"选择卡\",\"status\":null},{\"count\":1,\"product_id\":22,\"status\":1,\"times\":2}]}");
        JsonData list = data["packageList"];

        Assert.Equal(2, list.Count);
        UseItemInfo card = new UseItemInfo(list[0]);
        Assert.Equal(25L, card.product_id);
        Assert.Equal(3, card.count);
        Assert.Equal("选择卡", card.product_name);
        // The null status counts as absent, so it takes the fallback 2.
        Assert.Equal(2, card.status);
        UseItemInfo pass = new UseItemInfo(list[1]);
        Assert.Equal(1, pass.status);
        Assert.Equal(2, pass.times);
        // The second entry has no product_type, so it reads as -1.
        Assert.Equal(-1, pass.product_type);
    }

    // A request built as ServiceProvider.UploadContacts builds it, sent as JSON text.
    [Fact]
    public void BuiltJsonDataWritesJson()
    {
        JsonData parameters = new JsonData();
        parameters["user_id"] = 10000000001L;
        parameters["address"] = JsonMapper.ToObject("[{\"name\":\"张\\\"三\",\"phone\":\"138\"}]");
        parameters["n"] = 1;

        // Members are written in the order they were set, and the quote inside the nested array's
        // name stays escaped.
        Assert.Equal("{\"user_id\":10000000001,\"address\":[{\"name\":\"张\\\"三\",\"phone\":\"138\"}],\"n\":1}", parameters.ToJson());
    }

    [Fact]
    public void BadReplyThrowsJsonException()
    {
        // A cut-off object and an HTML error page both throw JsonException, so one catch covers a
        // gateway page as well as a broken reply.
        Assert.Throws<JsonException>(() => JsonMapper.ToObject("{\"errorCode\":0,"));
        Assert.Throws<JsonException>(() => JsonMapper.ToObject("<html>502</html>"));
    }

    // a message holding a date, built as LongConnectionParamsUtils builds its messages
    [Fact]
    public void ObjectWithADateWritesJson()
    {
        // A DateTime is written as an ISO 8601 string with seven fraction digits and no zone
        // suffix.
        Assert.Equal("{\"type\":201,\"time\":\"2026-12-11T08:30:00.0000000\"}",
            JsonMapper.ToJson(new { type = 201, time = new System.DateTime(2026, 12, 11, 8, 30, 0) }));
    }
}
