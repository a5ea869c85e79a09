/// <summary>
/// The score line: goal score, the two sides' scores (kills of the local player and 0 in
/// individual play, the training score in training) and the round.
/// </summary>
public class UIWnd_Score : UIWndBase
{
	public UILabel uiGoalScore;
	public UILabel uiScoreA;
	public UILabel uiScoreB;
	public UILabel uiRound;

	public void SetGoalScore(int goalScore)
	{
		uiGoalScore.text = goalScore.ToString();
	}

	public void SetScore(int scoreA, int scoreB)
	{
		uiScoreA.text = scoreA.ToString();
		uiScoreB.text = scoreB.ToString();
	}

	public void SetRound(int round)
	{
		uiRound.text = round.ToString();
	}
}
