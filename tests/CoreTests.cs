using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Commands;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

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

        Core.PushCommand(new PingCommand(), 2);
        PlayerLoop.RunFrame(Frame);
        Assert.Equal(1, calls);
        PlayerLoop.RunFrame(Frame);
        Assert.Equal(2, calls);
    }
}
