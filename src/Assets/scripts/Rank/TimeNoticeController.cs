/*
 * Shows the days left in the ranking week and switches between this week and last week. The count
 * comes from CurrentDataType.DayCountFromService unless that is -1, in which case it is worked out
 * from the local weekday. Each click of the time button flips ShowingWeek, swaps the button sprite
 * and raises WeekTimeChange with the week now shown. Last week always shows zero days in grey.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TimeNoticeController : MonoBehaviour {

    public Text RestTime;
    public Image BtnBackground;
    public Sprite ThisWeekIcon;
    public Sprite LastWeekIcon;

    int restTime;
    int timeDisplayStatus;

    public event EventHandler<TimeEventArgs> WeekTimeChange;
    // Use this for initialization
    void Start () {
        if (CurrentDataType.DayCountFromService == -1)
        {
            int weekly = (int)DateTime.Now.DayOfWeek;

            if (weekly != 0)
            {
                // DayOfWeek runs from Sunday=0 to Saturday=6, so this gives 8 minus the weekday:
                // Monday gives 7, Wednesday 5 and Saturday 2, while Sunday is set to 1 below.
                restTime = 7 - weekly + 1;
            }
            else
            {
                restTime = 1;
            }

            RestTime.text = string.Format("<color=#FFFFFF>剩余时间：</color><color=#FCA228>{0}</color><color=#FFFFFF>天</color>", restTime);
        }
        else
        {
            RestTime.text = string.Format("<color=#FFFFFF>剩余时间：</color><color=#FCA228>{0}</color><color=#FFFFFF>天</color>", CurrentDataType.DayCountFromService);
        }

        

    }

    public void setRestTimeText(int DaytFromService)
    {
        // A count of zero or less leaves the current text unchanged.
        if(DaytFromService > 0)
        {
            RestTime.text = string.Format("<color=#FFFFFF>剩余时间：</color><color=#FCA228>{0}</color><color=#FFFFFF>天</color>", DaytFromService);
        }
    }

    int ShowingWeek;

    public void onTimeBtnClick()
    {
        if(ShowingWeek == PublicDataType.LAST_WEEK)
        {
            ShowingWeek = PublicDataType.THIS_WEEK;
            // While this week is shown, the button carries the last-week icon, and the reverse
            // while last week is shown.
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
                RestTime.text = string.Format("<color=#FFFFFF>剩余时间：</color><color=#FCA228>{0}</color><color=#FFFFFF>天</color>", restTime);
            }
            else
            {
                RestTime.text = string.Format("<color=#FFFFFF>剩余时间：</color><color=#FCA228>{0}</color><color=#FFFFFF>天</color>", CurrentDataType.DayCountFromService);
            }

            TimeEventArgs TimeArgs = new TimeEventArgs();
            TimeArgs.Time = PublicDataType.THIS_WEEK;
            // Raised after the text is updated, carrying the week now shown.
            WeekTimeChange.Invoke(this, TimeArgs);
        }
        else
        {
            ShowingWeek = PublicDataType.LAST_WEEK;
            BtnBackground.sprite = ThisWeekIcon;
            RestTime.text = string.Format("<color=#434A5C>剩余时间：0天</color>");

            TimeEventArgs TimeArgs = new TimeEventArgs();
            TimeArgs.Time = PublicDataType.LAST_WEEK;
            WeekTimeChange.Invoke(this, TimeArgs);
        }
    }

    public class TimeEventArgs : EventArgs
    {
        public int Time { set; get; }
    }
}
