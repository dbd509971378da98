// Server stand-in, accounts: logins by device, platform id or phone and password, phone registration,
// SMS codes (printed on the console as the SMS, kept in State.SmsCodes), binding and profile edits.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class MemedaServer
{
    static readonly string[] SensitiveWords = { "傻逼", "操你", "fuck" };

    // the SMS gateway fails: check/resetPWD answers -1
    public bool SmsDown;

    void AddAccountApi()
    {
        Route("user/userLogin", UserLogin, true);
        Route("user/registPhoneUser", RegistPhoneUser, true);
        Route("check/resetPWD", ResetPassword, true);
        Route("check/getcode", GetCode, true);
        Route("check/checkcode", CheckCode, true);
        Route("user/bindUser", BindUser);
        Route("user/modifyUser", ModifyUser);
        Route("mmd2/updateuser", UpdateUser);
        Route("user/checkUserSessionId", r => Ok());
        Route("token/delTokens", r => Ok(), true);
        Route("token/addTokens", r => Ok(), true);
    }

    JObject LoginReply(Player p)
    {
        State.NewSession(p);
        return Ok(new { user_id = p.Id, session_id = p.SessionId, push_user_tk = p.PushToken, change_flag = p.ProfileDone ? 1 : 0 });
    }

    // user_type 0 guest (device_id), 1 Fentevan, 2 Weibo (platform_id, platform_user), 3 phone (platform_id, password)
    JObject UserLogin(Req r)
    {
        int type = r.Int("user_type");
        string id = type == 0 ? r.Str("device_id") : r.Str("platform_id");
        var p = State.Players.Values.FirstOrDefault(x => id == (type == 0 ? x.DeviceId : type == 1 ? x.FentevanId : type == 2 ? x.WeiboId : x.Phone));
        if (type == 3)
        {
            if (p == null)
                return Err(1, "手机号不存在");
            if (p.Password != r.Str("password"))
                return Err(2, "密码错误");
        }
        if (p == null)
        {
            p = State.NewUser(type);
            if (type == 0) p.DeviceId = id; else if (type == 1) p.FentevanId = id; else p.WeiboId = id;
            var platformUser = r.P["platform_user"] as JObject;
            if (platformUser != null)
            {
                p.Name = (string)platformUser["user_name"] ?? p.Name;
                p.HeadUrl = string.IsNullOrEmpty((string)platformUser["head_url"]) ? p.HeadUrl : (string)platformUser["head_url"];
            }
        }
        return LoginReply(p);
    }

    JObject RegistPhoneUser(Req r)
    {
        if (State.Players.Values.Any(x => x.Phone == r.Str("platform_id")))
            return Err(1, "手机号已经注册");
        var p = State.NewUser(3);
        p.Phone = r.Str("platform_id");
        p.Password = r.Str("password");
        p.Name = r.Str("user_name");
        return LoginReply(p);
    }

    JObject ResetPassword(Req r)
    {
        var p = State.Players.Values.FirstOrDefault(x => x.Phone == r.Str("phone"));
        if (p == null)
            return Err(1, "手机号不存在");
        if (SmsDown)
            return Err(-1, "信息发送失败");
        Console.WriteLine("[sms] " + p.Phone + ": 您的么么答2密码是 " + p.Password);
        return Ok();
    }

    JObject GetCode(Req r)
    {
        string code = State.RandomInt(100000, 1000000).ToString();
        State.SmsCodes[r.Str("phone")] = code;
        Console.WriteLine("[sms] " + r.Str("phone") + ": 您的么么答2验证码是 " + code);
        return Ok();
    }

    JObject CheckCode(Req r)
    {
        string code;
        return State.SmsCodes.TryGetValue(r.Str("phone"), out code) && code == r.Str("code") ? Ok() : Err(1, "验证码错误");
    }

    JObject BindUser(Req r)
    {
        int type = r.Int("user_type");
        string id = r.Str("platform_id");
        var p = r.Me;
        if (State.Players.Values.Any(x => x != p && id == (type == 1 ? x.FentevanId : type == 2 ? x.WeiboId : x.Phone)))
            return Err(1, "该账号已经绑定");
        if (type == 1) p.FentevanId = id;
        else if (type == 2) p.WeiboId = id;
        else { p.Phone = id; p.Password = r.Str("password"); }
        p.UserType = type;
        return Ok();
    }

    JObject ModifyUser(Req r)
    {
        if (SensitiveWords.Any(w => r.Str("user_name").Contains(w)))
            return Err(-2, "请勿输入敏感词汇");
        var p = r.Me;
        p.Name = r.Str("user_name");
        p.Gender = r.Int("gender");
        p.Region = r.Str("region_name");
        p.RegionId = r.Int("region_id");
        if (r.Str("head_url") != "")
            p.HeadUrl = r.Str("head_url");
        p.ProfileDone = true;
        return Ok();
    }

    JObject UpdateUser(Req r)
    {
        var p = r.Me;
        p.Name = Uri.UnescapeDataString(r.Str("name").Replace('+', ' '));
        p.Gender = int.Parse(Uri.UnescapeDataString(r.Str("sex")));
        p.Region = Uri.UnescapeDataString(r.Str("region").Replace('+', ' '));
        p.RegionId = State.RegionId(p.Region);
        return Ok();
    }
}
