/*
 * Checks the engine's frame-driven services against EngineLoop's clock. UnityTimer callbacks can
 * be queued by delay, by frame count, or under a process id that can be stopped. A PuzzleFXManager
 * fly effect tweens towards its target and goes back to AssetManager's pool. Each test resets
 * EngineLoop first, so no timer or frame count carries over between tests.
 */
using System.Collections.Generic;
using Garvibex;
using Garvibex.Core;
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
        // Stop cancels only the timer registered under this pid, so "stopped" never appears while
        // the plain StartTimer delay still fires.
        Singleton<UnityTimer>.Instance.Stop(pid);

        EngineLoop.Step();
        Assert.Empty(fired);
        EngineLoop.Step();
        // A two-frame wait fires on the second Step, not the first.
        Assert.Equal(new[] { "frames" }, fired);
        EngineLoop.Run(0.4f);
        // At 30 frames a second, two steps plus 0.4 s is about 0.47 s, still short of the 0.5 s
        // delay.
        Assert.Single(fired);
        EngineLoop.Run(0.2f);
        // Another 0.2 s brings the total to about 0.67 s, past the delay, so "delay" lands after
        // "frames".
        Assert.Equal(new[] { "frames", "delay" }, fired);
    }

    [Fact]
    public void FlyEffectTweensToItsTargetAndIsDespawnedOnComplete()
    {
        EngineLoop.Reset();
        Singleton<AssetManager>.Instance.Init();
        PuzzleFXManager fx = new GameObject("FX").AddComponent<PuzzleFXManager>();
        fx.FrontRoot = new GameObject("Front");
        fx.PlayBlockFlyToPanFX(Vector3.zero, new Vector3(30f, 0f, 0f), 0.5f);
        GameObject fly = fx.FrontRoot.transform.GetChild(0).gameObject;

        // 0.5 s at 30 frames a second: on its way after 14 frames, despawned into the pool on the 15th.
        for (int i = 0; i < 14; i++)
        {
            EngineLoop.Step();
        }
        Assert.True(fly.activeSelf);
        Assert.InRange(fly.transform.localPosition.x, 20f, 30f);
        EngineLoop.Step();
        Assert.False(fly.activeSelf);
        // Despawning reparents the object under AssetManager's own transform as well as
        // deactivating it.
        Assert.Same(AssetManager.Instance.transform, fly.transform.parent);
    }
}
