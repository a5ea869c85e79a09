/// <summary>
/// Unknown (also None) is 0 and is the default. Count is 18, one past DemModeBombTracer.
/// </summary>
public enum eUIWndType
{
	Unknown,
	None = Unknown,
	HpBar,
	SimpleInfo,
	Score,
	Skill,
	KillInfo,
	Timer,
	ScoreBoardWnd,
	ResultWnd,
	TrainingStart,
	TrainingClear,
	GameOver,
	SimpleNotice,
	DemModeRoundResult,
	Scoreboard_Bt,
	DemModeCountdown,
	DemModeSpectating,
	DemModeBombTracer,
	Count
}
