// Stand-in for the leaderboard UI of the game services plugin: showing it only logs.
using UnityEngine;

public class RankingManager : MonoSingleton<RankingManager>
{
	public void ShowLeaderBoard() { Debug.Log("RankingManager.ShowLeaderBoard"); }
}
