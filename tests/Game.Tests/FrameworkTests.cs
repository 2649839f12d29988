using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    [Fact]
    public void UnityTimerFiresOnTheFrameClockAndStopsByPid()
    {
        EngineLoop.Reset();
        var fired = new List<string>();
        UnityTimer.Instance.StartTimer(0.5f, () => fired.Add("delay"));
        int pid = Singleton<UnityTimer>.Instance.StartTimerInPID(0.5f, () => fired.Add("stopped"));
        UnityTimer.Instance.WaitForFrame(2, () => fired.Add("frames"));
        Singleton<UnityTimer>.Instance.Stop(pid);

        EngineLoop.Step();
        Assert.Empty(fired);
        EngineLoop.Step();
        Assert.Equal(new[] { "frames" }, fired);
        EngineLoop.Run(0.4f);
        Assert.Single(fired);
        EngineLoop.Run(0.2f);
        Assert.Equal(new[] { "frames", "delay" }, fired);
    }
}
