/*
 * Holds process-wide static values: the current scene type, assigned through setCurrentType, and a
 * day count that starts at -1.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Events;


public class CurrentDataType
{
    public static int CurrentType;

    public CurrentDataType()
    {
    }

	public static int DayCountFromService = -1; 

    /// <summary>
    /// 记录当前场景的类型
    /// </summary>
    public static void setCurrentType(int value)
    {
        CurrentType = value;
    }
}
