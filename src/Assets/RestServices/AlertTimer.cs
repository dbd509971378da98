/*
 * Counts down whole seconds in a coroutine on the supplied MonoBehaviour. It reports the seconds
 * left to an optional repeat callback, then calls an optional time-over callback.
 */
using UnityEngine;
using System.Collections;

public delegate void onMinitePass(object tag, int restSecond);
public delegate void onTimeOver(object tag);

public class AlertTimer
{
    onMinitePass mMiniteCallback;
    onTimeOver mTimeOverCallback;
    MonoBehaviour mBehaviour;
    object mTag;
    int mTime;
    bool isStop;

    public AlertTimer(MonoBehaviour behaviour, object tag)
    {
        mBehaviour = behaviour;
        mTag = tag;
        isStop = false;
    }

    public void SetRepeatCallback(onMinitePass miniteCallback)
    {
        mMiniteCallback = miniteCallback;
    }

    public void SetTimeOverCallback(onTimeOver timeOver)
    {
        mTimeOverCallback = timeOver;
    }

    public void Start(int time)
    {
        mBehaviour.StartCoroutine(WaitOneSecond(time));
    }

    public void Stop()
    {
        isStop = true;
    }

    /// <summary>
    /// Reports the full count as soon as it starts. Each iteration then yields frames until more
    /// than a second of deltaTime has passed and reports time - i, so time 3 gives 3, 2, 1, 0. Stop
    /// is checked after each report: that second's report still fires, then the loop ends and
    /// time-over is skipped.
    /// </summary>
    IEnumerator WaitOneSecond(int time)
    {
        if (mMiniteCallback != null)
        {
            mMiniteCallback(mTag, time);
        }
        for (int i = 1; i <= time; i ++)
        {
            float second = 1;
            while (second >= 0)
            {
                yield return 0;
                second -= Time.deltaTime;
            }
            if (mMiniteCallback != null)
            {
                mMiniteCallback(mTag, time - i);
            }
            if (isStop == true)
            {
                break;
            }
        }
        if (isStop == false && mTimeOverCallback != null)
            mTimeOverCallback(mTag);
    }
}
