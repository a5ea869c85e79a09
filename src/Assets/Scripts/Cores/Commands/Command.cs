namespace Assets.Scripts.Cores.Commands
{
    /// <summary>
    /// A request pushed through Core.PushCommand; the callbacks registered for its type carry it
    /// out.
    /// </summary>
    public abstract class Command
    {
    }
}
