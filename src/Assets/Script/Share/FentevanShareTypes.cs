namespace com.fentevan
{
	public enum FentevanState
	{
		FAIL = -1,
		SUCCESS = 0
	}

	public enum SharePlatform
	{
		FENTEVAN = 101,
		SINA = 102,
		WECHAT = 103,
		WECHAT_TIMELINE = 104,
		QQ = 105,
		QZONE = 106
	}
}
