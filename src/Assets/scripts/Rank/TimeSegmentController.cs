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

    Dictionary<int, int> SegmentTimeRecord;

    int restTime;
    int timeDisplayStatus;

    int DayCountFromService = -1;

    public event EventHandler<TimeNoticeController.TimeEventArgs> WeekTimeChange;
    public event EventHandler<SegmentTiggerEventArgs> RankSegmentChange;

    void Awake()
    {
         SegmentTimeRecord = new Dictionary<int, int>();

        SegmentTimeRecord.Add(1, 0);
        SegmentTimeRecord.Add(2, 0);
        SegmentTimeRecord.Add(3, 0);
        SegmentTimeRecord.Add(4, 0);
        SegmentTimeRecord.Add(5, 0);

    }
    // Use this for initialization
    void Start () {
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

    public void SetDefaultSegment(int segment)
    {
        CurrentSegmentCode = segment;
        int onSelect = 0;
        switch (CurrentSegmentCode)
        {
            case 1:
                onSelect = 0;
                break;
            case 2:
                onSelect = 1;
                break;
            case 3:
                onSelect = 2;
                break;
            case 4:
                onSelect = 3;
                break;
            case 5:
                onSelect = 4;
                break;
        }
        SegmentOptions[onSelect].isOn = true;
    }

    public void onTimeBtnClick()
    {
        if (ShowingWeek == -1)
        {
            ShowingWeek = 0;
            SegmentTimeRecord[CurrentSegmentCode] = 0;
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
            TimeArgs.Time = 0;
            WeekTimeChange(this, TimeArgs);
        }
        else
        {
            ShowingWeek = -1;
            SegmentTimeRecord[CurrentSegmentCode] = -1;
            BtnBackground.sprite = ThisWeekIcon;
            RestTime.text = string.Format("<color=#434A5C>剩余时间：0天</color>");

            TimeNoticeController.TimeEventArgs TimeArgs = new TimeNoticeController.TimeEventArgs();
            TimeArgs.Time = -1;
            WeekTimeChange(this, TimeArgs);
        }
    }

    public void setTimeTopBarTittle(int timeCode)
    {
        if(timeCode == 0)
        {
            ShowingWeek = 0;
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
            ShowingWeek = -1;
            BtnBackground.sprite = ThisWeekIcon;
            RestTime.text = string.Format("<color=#434A5C>剩余时间：0天</color>");
        }
    }

    public void onSTrigger(bool isChoosed)
    {
        if(isChoosed)
        {
            onSegmentTigger(1);
        }
    }

    public void onATrigger(bool isChoosed)
    {
        if (isChoosed)
        {
            onSegmentTigger(2);
        }
    }
    public void onBTrigger(bool isChoosed)
    {
        if (isChoosed)
        {
            onSegmentTigger(3);
        }
    }
    public void onCTrigger(bool isChoosed)
    {
        if (isChoosed)
        {
            onSegmentTigger(4);
        }
    }
    public void onDTrigger(bool isChoosed)
    {
        if (isChoosed)
        {
            onSegmentTigger(5);
        }
    }

    void onSegmentTigger(int code)
    {
        if (CurrentSegmentCode != code)
        {
            CurrentSegmentCode = code;
            ChangeTimeCode();
            setTimeTopBarTittle(SegmentTimeRecord[CurrentSegmentCode]);

            SegmentTiggerEventArgs segmentArgs = new SegmentTiggerEventArgs();
            segmentArgs.SegmentCode = CurrentSegmentCode;
            RankSegmentChange(this, segmentArgs);
        }
    }

    void ChangeTimeCode()
    {
        if(SegmentTimeRecord[CurrentSegmentCode] == -1)
        {
            ShowingWeek = -1;
            BtnBackground.sprite = ThisWeekIcon;
        }
        else
        {
            ShowingWeek = 0;
            BtnBackground.sprite = LastWeekIcon;
        }
    }
    public class SegmentTiggerEventArgs : EventArgs
    {
        public int SegmentCode { set; get; }
    }
}
