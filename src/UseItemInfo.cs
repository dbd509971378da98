/*
 * Parses one item entry from a JSON object, or takes all six values directly. Each field falls
 * back to its own default when the key is absent or its value is null.
 */
using System;
using LitJson;

//记录使用宝箱返回的
public class UseItemInfo
{
	public int count;	//物品数量
	public string product_name;	//物品名称
	public long product_id;	//物品id
	public int product_type;
	public int status;

	public int times;

	/// <summary>
	/// The defaults are count 0, product_type -1, product_name empty, status 2, product_id -1 and
	/// times 0. A present value that is not a valid number throws FormatException from Parse.
	/// </summary>
	public UseItemInfo (JsonData data)
	{
		if(data.Keys.Contains("count") && data["count"]!=null)
		{
			count = int.Parse(data["count"].ToString());
		}
		else
		{
			count = 0;
		}

		if(data.Keys.Contains("product_type") && data["product_type"]!=null)
		{
			product_type = int.Parse(data["product_type"].ToString());
		}
		else
		{
			product_type = -1;
		}

		if(data.Keys.Contains("product_name") && data["product_name"]!=null)
		{
			product_name = data["product_name"].ToString();
		}
		else
		{
			product_name = string.Empty;
		}

		if(data.Keys.Contains("status") && data["status"]!=null)
		{
			status = int.Parse(data["status"].ToString());
		}
		else
		{
			status = 2;
		}
		if(data.Keys.Contains("product_id") && data["product_id"]!=null)
		{
			product_id = long.Parse(data["product_id"].ToString());
		}
		else
		{
			product_id = -1;
		}

		if(data.Keys.Contains("times") && data["times"]!=null)
		{
			times = int.Parse(data["times"].ToString());
		}
		else
		{
			times = 0;
		}
	}
	/// <summary>
	/// Copies the arguments as given, with no defaults or checks.
	/// </summary>
	public UseItemInfo(int count , string product_name , long product_id , int product_type ,int status , int times)
	{
		this.count = count;
		this.product_name = product_name;
		this.product_id = product_id;
		this.product_type = product_type;
		this.status = status;
		this.times = times;
	}
}
