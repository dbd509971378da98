/*
 * Keeps a process-wide list of at most two participants (head URL, name, level) in a static
 * ArrayList. A third add logs a message and pauses the editor through Debug.Break instead of
 * adding. clear empties the list for the next match.
 */
using System.Collections;
using UnityEngine;
public class WarriorInfo
{
    private const int WARRIOR_COUNT = 2;

    public WarriorInfo()
    {
    }

    public struct Warrior
    {
        public string headUrl;
        public string name;
        public string level;
    }

	private static ArrayList mWarriorList = new ArrayList ();

	public static void setWarriorInfo(Warrior warrior)
	{
        if (mWarriorList.Count >= WARRIOR_COUNT)
        {
            Debug.Log("答题者数量超过2个");
            Debug.Break();
        }
        else
        {
            mWarriorList.Add(warrior);
        }
	}

	public static ArrayList getWarriorInfo()
	{
		return mWarriorList;
	}

	public static void clear()
	{
		mWarriorList.Clear ();
	}
}
