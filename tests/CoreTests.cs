/*
 * Sets process-wide state for the test run and checks the Core's command queue. The module
 * initializer runs before any test code and gives UNITY_PERSISTENT_DATA_PATH a new temp folder for
 * each run. Parallel tests are switched off for the whole assembly because the tests share static
 * state such as Core, PlayerLoop, CommandRegister and the servers in BootTests. CoreTests resets
 * that state around each test and checks that a pushed command reaches its callback on the frame
 * it is due.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Commands;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class TestRun
{
    // Each run keeps the game's saved files in a folder of its own, so that no earlier run's
    // account or settings leak in.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init()
    {
        System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N")));
    }
}

public class CoreTests : System.IDisposable
{
    private const float Frame = 1f / 30f;

    private class PingCommand : Command
    {
    }

    public CoreTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
        // Removes every registered callback, so a callback from one test never counts calls in
        // another.
        CommandRegister.RemoveCallbackAll();
    }

    [Fact]
    public void PushedCommandReachesItsCallbackAfterTheGivenFrames()
    {
        int calls = 0;
        CommandRegister.AddCallback<PingCommand>(command => calls++);

        Core.PushCommand(new PingCommand());
        PlayerLoop.RunFrame(Frame);
        Assert.Equal(1, calls);

        // With a delay of 2 the callback does not run after one frame, only after the second.
        Core.PushCommand(new PingCommand(), 2);
        PlayerLoop.RunFrame(Frame);
        Assert.Equal(1, calls);
        PlayerLoop.RunFrame(Frame);
        Assert.Equal(2, calls);
    }
}
