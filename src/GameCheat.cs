/// <summary>
/// Keeps an on/off flag for each cheat type in a static bool array indexed by the enum value.
/// EnterCheat toggles a flag for a known command only when Util.IsMobileConfig("ENABLE_CHEAT") is
/// true, and ignores any other command. initialize clears every flag, and the remaining methods
/// set, clear, toggle or read a single flag.
/// </summary>
public static class GameCheat
{
    [System.Serializable]
    public enum ECheatType_Boolean
    {
        Damage,
        Immune,
        Restart,
    }

    public static bool initialize()
    {
        for (int i = 0; i < CheatType_Boolean_Count; ++i)
        {
            CheatValue[i] = false;
        }
		return true;
    }

	public static void EnterCheat(string command)
	{
		if (!Assets.Scripts.Utility.Util.IsMobileConfig("ENABLE_CHEAT"))
			return;

		if (command == "damageup")
		{
			ToggleCheat(ECheatType_Boolean.Damage);
		}
		else if (command == "immune")
		{
			ToggleCheat(ECheatType_Boolean.Immune);
		}
		else if (command == "restart")
		{
			ToggleCheat(ECheatType_Boolean.Restart);
		}
	}

	public static void CheatOn(ECheatType_Boolean type)
    {
        CheatValue[(int)type] = true;
    }

    public static void CheatOff(ECheatType_Boolean type)
    {
        CheatValue[(int)type] = false;
    }

    public static void SetCheat(ECheatType_Boolean type, bool on)
    {
        CheatValue[(int)type] = on;
    }

    public static void ToggleCheat(ECheatType_Boolean type)
    {
        CheatValue[(int)type] = !CheatValue[(int)type];
    }

    public static bool IsOnCheat(ECheatType_Boolean type)
    {
        return CheatValue[(int)type];
    }

    /// <summary>
    /// Must equal the number of ECheatType_Boolean members, since each enum value indexes
    /// CheatValue directly.
    /// </summary>
    private static readonly int CheatType_Boolean_Count = 3;
    private static bool[] CheatValue = new bool[CheatType_Boolean_Count];
}
