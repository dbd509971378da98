using System.Collections.Generic;
using UnityEngine;
using Xunit;

// AlertTimer: the countdown of a friend challenge's cancel button (HighLadderMatchPage, BattleMatchController),
// run by its page's coroutine.
public class AlertTimerTests
{
    [Fact]
    public void CountsDownEachSecondThenCallsTimeOver()
    {
        Host.Reset();
        MonoBehaviour page = new GameObject("HighLadderMatchPage").AddComponent<ControlTester>();
        List<int> rest = new List<int>();
        object over = null;
        AlertTimer timer = new AlertTimer(page, "btncancel");
        timer.SetRepeatCallback((tag, restSecond) => rest.Add(restSecond));
        timer.SetTimeOverCallback(tag => over = tag);

        // Start reports the full count at once, before any frame has run.
        timer.Start(2);
        Assert.Equal(new[] { 2 }, rest);
        // Fifteen frames of 0.1 s make 1.5 s, which is one whole second, so exactly one more tick
        // is reported.
        for (int i = 0; i < 15; i++) Host.Frame(0.1f);
        Assert.Equal(new[] { 2, 1 }, rest);
        Assert.Null(over);
        // Ten more frames bring the total to 2.5 s. The count reaches 0 and the time-over callback
        // gets the tag.
        for (int i = 0; i < 10; i++) Host.Frame(0.1f);
        Assert.Equal(new[] { 2, 1, 0 }, rest);
        Assert.Equal("btncancel", over);
    }
}
