// Stand-in for TGTools' leaderboard ids (the maker's platform kit).
public enum TGLeaderBoardID
{
	MONEY
}
