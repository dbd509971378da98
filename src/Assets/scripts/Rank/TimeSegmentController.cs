/*
 * Drives the five rank segment toggles (S to D) and the this-week/last-week button, and remembers
 * for each segment which week was last shown. The toggle handlers all lead into onSegmentTigger.
 * On a real change it restores that segment's week on the button and text, then raises
 * RankSegmentChange. The time button flips the current segment's week and raises WeekTimeChange.
 * Awake fills the per-segment record that both of these paths read.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class TimeSegmentController : MonoBehaviour {

    RankMainController RankController;

    public Text RestTime;
    public Image BtnBackground;
    public Sprite ThisWeekIcon;
    public Sprite LastWeekIcon;

    public Toggle[] SegmentOptions;

    int ShowingWeek;
    int CurrentSegmentCode;

    /// <summary>
    /// Maps each segment code to THIS_WEEK or LAST_WEEK; Awake starts all five at THIS_WEEK.
    /// </summary>
    Dictionary<int, int> SegmentTimeRecord;

    int restTime;
    int timeDisplayStatus;

    int DayCountFromService = -1;

    public event EventHandler<TimeNoticeController.TimeEventArgs> WeekTimeChange;
    public event EventHandler<SegmentTiggerEventArgs> RankSegmentChange;

    void Awake()
    {
         SegmentTimeRecord = new Dictionary<int, int>();

        SegmentTimeRecord.Add(PublicDataType.RANK_S, PublicDataType.THIS_WEEK);
        SegmentTimeRecord.Add(PublicDataType.RANK_A, PublicDataType.THIS_WEEK);
        SegmentTimeRecord.Add(PublicDataType.RANK_B, PublicDataType.THIS_WEEK);
        SegmentTimeRecord.Add(PublicDataType.RANK_C, PublicDataType.THIS_WEEK);
        SegmentTimeRecord.Add(PublicDataType.RANK_D, PublicDataType.THIS_WEEK);

    }
    // Use this for initialization
    void Start () {
        if (CurrentDataType.DayCountFromService == -1)
        {
            int weekly = (int)DateTime.Now.DayOfWeek;

            if (weekly != 0)
            {
                // Days left from the local weekday when the service count is -1: Monday gives 7,
                // Thursday 4, Saturday 2 and Sunday 1.
                restTime = 7 - weekly + 1;
            }
            else
            {
                restTime = 1;
            }

            timeDisplayStatus = 0;
            RestTime.text = string.Format("<color=#FFFFFF>剩余时间：</color><color=#FCA228>{0}</color><color=#FFFFFF>天</color>", restTime);
        }
        else
        {
            RestTime.text = string.Format("<color=#FFFFFF>剩余时间：</color><color=#FCA228>{0}</color><color=#FFFFFF>天</color>", CurrentDataType.DayCountFromService);
        }
    }

    public void SetDefaultSegment(int segment)
    {
        // The code is stored before the toggle is turned on, so if that toggle's callback reaches
        // onSegmentTigger, it finds no change and raises no RankSegmentChange for this default.
        CurrentSegmentCode = segment;
        int onSelect = 0;
        switch (CurrentSegmentCode)
        {
            case PublicDataType.RANK_S:
                onSelect = 0;
                break;
            case PublicDataType.RANK_A:
                onSelect = 1;
                break;
            case PublicDataType.RANK_B:
                onSelect = 2;
                break;
            case PublicDataType.RANK_C:
                onSelect = 3;
                break;
            case PublicDataType.RANK_D:
                onSelect = 4;
                break;
        }
        SegmentOptions[onSelect].isOn = true;
    }

    public void onTimeBtnClick()
    {
        if (ShowingWeek == PublicDataType.LAST_WEEK)
        {
            ShowingWeek = PublicDataType.THIS_WEEK;
            // The flip is saved for the current segment, so switching away and back restores it.
            // If CurrentSegmentCode is not one of the five keys, the indexer adds it as a new
            // entry.
            SegmentTimeRecord[CurrentSegmentCode] = PublicDataType.THIS_WEEK;
            BtnBackground.sprite = LastWeekIcon;
            if (CurrentDataType.DayCountFromService == -1)
            {
                int weekly = (int)DateTime.Now.DayOfWeek;

                if (weekly != 0)
                {
                    restTime = 7 - weekly + 1;
                }
                else
                {
                    restTime = 1;
                }

                timeDisplayStatus = 0;
                RestTime.text = string.Format("<color=#FFFFFF>剩余时间：</color><color=#FCA228>{0}</color><color=#FFFFFF>天</color>", restTime);
            }
            else
            {
                RestTime.text = string.Format("<color=#FFFFFF>剩余时间：</color><color=#FCA228>{0}</color><color=#FFFFFF>天</color>", CurrentDataType.DayCountFromService);
            }

            TimeNoticeController.TimeEventArgs TimeArgs = new TimeNoticeController.TimeEventArgs();
            TimeArgs.Time = PublicDataType.THIS_WEEK;
            WeekTimeChange(this, TimeArgs);
        }
        else
        {
            ShowingWeek = PublicDataType.LAST_WEEK;
            SegmentTimeRecord[CurrentSegmentCode] = PublicDataType.LAST_WEEK;
            BtnBackground.sprite = ThisWeekIcon;
            RestTime.text = string.Format("<color=#434A5C>剩余时间：0天</color>");

            TimeNoticeController.TimeEventArgs TimeArgs = new TimeNoticeController.TimeEventArgs();
            TimeArgs.Time = PublicDataType.LAST_WEEK;
            WeekTimeChange(this, TimeArgs);
        }
    }

    /// <summary>
    /// Sets ShowingWeek, the button sprite and the text to match timeCode, without touching
    /// SegmentTimeRecord or raising any event. Any code other than THIS_WEEK is treated as last
    /// week.
    /// </summary>
    public void setTimeTopBarTittle(int timeCode)
    {
        if(timeCode == PublicDataType.THIS_WEEK)
        {
            ShowingWeek = PublicDataType.THIS_WEEK;
            BtnBackground.sprite = LastWeekIcon;
            if (CurrentDataType.DayCountFromService == -1)
            {
                int weekly = (int)DateTime.Now.DayOfWeek;

                if (weekly != 0)
                {
                    restTime = 7 - weekly + 1;
                }
                else
                {
                    restTime = 1;
                }

                timeDisplayStatus = 0;
                RestTime.text = string.Format("<color=#FFFFFF>剩余时间：</color><color=#FCA228>{0}</color><color=#FFFFFF>天</color>", restTime);
            }
            else
            {
                RestTime.text = string.Format("<color=#FFFFFF>剩余时间：</color><color=#FCA228>{0}</color><color=#FFFFFF>天</color>", CurrentDataType.DayCountFromService);
            }
        }
        else
        {
            ShowingWeek = PublicDataType.LAST_WEEK;
            BtnBackground.sprite = ThisWeekIcon;
            RestTime.text = string.Format("<color=#434A5C>剩余时间：0天</color>");
        }
    }

    public void onSTrigger(bool isChoosed)
    {
        // Only the toggle turning on acts; the off event from a toggle being deselected is
        // ignored.
        if(isChoosed)
        {
            onSegmentTigger(PublicDataType.RANK_S);
        }
    }

    public void onATrigger(bool isChoosed)
    {
        if (isChoosed)
        {
            onSegmentTigger(PublicDataType.RANK_A);
        }
    }
    public void onBTrigger(bool isChoosed)
    {
        if (isChoosed)
        {
            onSegmentTigger(PublicDataType.RANK_B);
        }
    }
    public void onCTrigger(bool isChoosed)
    {
        if (isChoosed)
        {
            onSegmentTigger(PublicDataType.RANK_C);
        }
    }
    public void onDTrigger(bool isChoosed)
    {
        if (isChoosed)
        {
            onSegmentTigger(PublicDataType.RANK_D);
        }
    }

    void onSegmentTigger(int code)
    {
        // Choosing the current segment again does nothing, so no duplicate RankSegmentChange is
        // raised.
        if (CurrentSegmentCode != code)
        {
            CurrentSegmentCode = code;
            // Restores the week saved for the new segment: if B was left on last week, choosing B
            // again shows last week with zero days and the this-week icon.
            ChangeTimeCode();
            setTimeTopBarTittle(SegmentTimeRecord[CurrentSegmentCode]);

            SegmentTiggerEventArgs segmentArgs = new SegmentTiggerEventArgs();
            segmentArgs.SegmentCode = CurrentSegmentCode;
            // Raised last, once the button and text already show the new segment's week.
            RankSegmentChange(this, segmentArgs);
        }
    }

    void ChangeTimeCode()
    {
        if(SegmentTimeRecord[CurrentSegmentCode] == PublicDataType.LAST_WEEK)
        {
            ShowingWeek = PublicDataType.LAST_WEEK;
            BtnBackground.sprite = ThisWeekIcon;
        }
        else
        {
            ShowingWeek = PublicDataType.THIS_WEEK;
            BtnBackground.sprite = LastWeekIcon;
        }
    }
    public class SegmentTiggerEventArgs : EventArgs
    {
        public int SegmentCode { set; get; }
    }
}
