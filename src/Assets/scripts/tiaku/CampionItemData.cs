/*
 * Builds one campaign item from a JSON object, reading each field only when its key exists and is
 * not null.
 */
using System;
using LitJson;

public class CampaionItemData
{
    public string    ImageUrl;
    public string    CampaionHtmlUrl;
    public int       ActivityId;
    public string    ActivityName;

    /// <summary>
    /// Missing keys or null data give empty strings and an ActivityId of -1; id is parsed from its
    /// string form, so a non-numeric id makes int.Parse throw.
    /// </summary>
    public CampaionItemData(JsonData	data )
    {
        if(data !=null)
        {
            if(data.Keys.Contains("forward_url") && data["forward_url"] != null)
            {
                CampaionHtmlUrl = data["forward_url"].ToString();
            }else
            {
                CampaionHtmlUrl = "" ;
            }
            if(data.Keys.Contains("img_url") && data["img_url"] !=null)
            {
                ImageUrl = data["img_url"].ToString();
            }else
            {
                ImageUrl = "";
            }
            if(data.Keys.Contains("id") && data["id"] !=null)
            {
                ActivityId = int.Parse(data["id"].ToString());
            }else
            {
                ActivityId = -1;
            }
            if (data.Keys.Contains("name") && data["name"] != null)
            {
                ActivityName = data["name"].ToString();
            }
            else
            {
                ActivityName = "";
            }
        }else
        {
            ImageUrl = "";
            CampaionHtmlUrl = "";
            ActivityId = -1;
            ActivityName = "";
        }
        
    }
}
