using System;
using MiveVex;
using Xunit;

// The time and colour helpers that the timers, boxes and mission rows rest on.
public class MiveVexUtilTests
{
    // The time-span helpers read milliseconds (they were 10 000x too short).
    [Fact]
    public void TimeSpansAreMeasuredInMilliseconds()
    {
        long fiveMinutesAgo = DateTime.UtcNow.AddMinutes(-5).ToJavascriptTicks();
        Assert.InRange(MiveVexUtil.GetTimeSpan(fiveMinutesAgo).TotalMinutes, 4.9, 5.1);
        Assert.InRange(MiveVexUtil.TimeSpanMinute(DateTime.Now.AddMinutes(-5).ToJavascriptTicks()), 4.9, 5.1);
    }

    [Fact]
    public void RemainingTimeFoldsDaysIntoHours()
    {
        long end = DateTime.UtcNow.AddHours(26).AddMinutes(3).AddSeconds(5).ToJavascriptTicks();
        Assert.StartsWith("26:03:0", MiveVexUtil.GetRemainTimeString(end));
        Assert.Equal("00:00:00", MiveVexUtil.GetRemainTimeString(0));
    }

    // The dim mission colour keeps its alpha.
    [Fact]
    public void AlphaColourTextKeepsTheAlpha()
    {
        Assert.Equal("#FF0000BF", MiveVexUtil.ConvertColorToAlpha(UnityEngine.Color.red, 0.75f));
    }
}
