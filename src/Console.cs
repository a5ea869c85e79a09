using Assets.Scripts.Cores;

/// <summary>
/// The game's debug console: the on-screen log window and the memory tracker of GUIConsole.cs.
/// </summary>
public static class Console
{
    public static GUIConsole GUI { get { return Core.Presenter.Get<GUIConsole>(); } }

    public static MemoryTracker Memory { get { return Core.Presenter.Get<MemoryTracker>(); } }

    public static string ReadLine()
    {
        return System.Console.ReadLine();
    }
}
