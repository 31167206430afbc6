// Stand-in for TGTools' social (the maker's platform kit): leaderboard scores kept on this device in PlayerPrefs; no signed-in user, so no avatar.
using UnityEngine;

public class TGSocial
{
	public void ReportScore(long score, TGLeaderBoardID board)
	{
		if (score > GetUserHighScore(board).score_number)
			PlayerPrefs.SetString("TGScore_" + board, score.ToString());
	}

	public TGLeaderboardScore GetUserHighScore(TGLeaderBoardID board)
	{
		TGLeaderboardScore result = new TGLeaderboardScore();
		long.TryParse(PlayerPrefs.GetString("TGScore_" + board), out result.score_number);
		return result;
	}

	public Texture GetUserAvatar()
	{
		return null;
	}
}

public class TGLeaderboardScore
{
	public long score_number;
}
