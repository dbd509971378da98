using UnityEngine;
using Xunit;

// The score ratio bar of a ladder round (job 22): UserInfoManager sends updateRatioBar after each score,
// and the opponent's part of the bar scales to its share over half a second of frames.
public class ScoreRatioBarTests
{
    [Fact]
    public void OpponentBarScalesToItsShareOverHalfASecond()
    {
        Host.Reset();
        GameObject bar = new GameObject("ScoreRatioBar");
        GameObject opponent = new GameObject("OpponentBar");
        opponent.transform.parent = bar.transform;
        bar.AddComponent<ScoreRatioBarChange>().mOpponentObject = opponent;
        // A frame first, so the component's Start has run before the message arrives.
        Host.Frame(0.125f);

        // 0.8 is the player's share; the opponent's part ends at 1 - 0.8 = 0.2.
        bar.SendMessage("updateRatioBar", 0.8f);
        Host.Frame(0.125f);
        Host.Frame(0.125f);
        // After two of the four 0.125 s frames (0.25 of 0.5 s), the scale must be strictly between
        // the start and the end.
        float half = opponent.transform.localScale.x;
        Assert.True(half < 1f && half > 0.2f, "half-way scale " + half);
        Host.Frame(0.125f);
        Host.Frame(0.125f);
        Assert.Equal(0.2f, opponent.transform.localScale.x, 5);
        // Only x scales; y stays 1.
        Assert.Equal(1f, opponent.transform.localScale.y);
        Assert.Empty(Host.Errors);
    }
}
