/*
 * Tracks which of three rank tabs (friend, area, country) is selected and swaps the panel's
 * background sprite to match. Each toggle handler acts only when its toggle turns on and the tab
 * differs from the current one. It then sends NoticeTabChange with the new RankType upward from
 * MainControllerObject. Start makes Friend the first tab without sending any notice.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankTabController : MonoBehaviour
{
    public GameObject MainControllerObject;

    public Sprite FriendRankBg;
    public Sprite AreaRankBg;
    public Sprite CountryRankBg;

    public enum RankType { Friend, Country, Area}
    /// <summary>
    /// Start sets this to Friend, so a Friend toggle firing at startup changes nothing and sends no
    /// notice.
    /// </summary>
    RankType CurrentTabChoosed;

    Image TabPanelImage;

    void Start()
    {
        TabPanelImage = GetComponent<Image>();
        CurrentTabChoosed = RankType.Friend;
    }

    public void onFriendTabChoose(bool isChoose)
    {
        if (isChoose && CurrentTabChoosed != RankType.Friend)
        {
            TabPanelImage.sprite = FriendRankBg;
            CurrentTabChoosed = RankType.Friend;
            NoticeTabChoose();
        }
    }

    public void onAreaTabChoose(bool isChoose)
    {
        if (isChoose && CurrentTabChoosed != RankType.Area)
        {
            TabPanelImage.sprite = AreaRankBg;
            CurrentTabChoosed = RankType.Area;
            NoticeTabChoose();
        }
    }

    public void onCountryTabChoose(bool isChoose)
    {
        if (isChoose && CurrentTabChoosed != RankType.Country)
        {
            TabPanelImage.sprite = CountryRankBg;
            CurrentTabChoosed = RankType.Country;
            NoticeTabChoose();
        }
    }

    void NoticeTabChoose()
    {
        MainControllerObject.SendMessageUpwards("NoticeTabChange", CurrentTabChoosed);
    }
}
