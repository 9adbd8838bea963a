// Stand-in for the game services (leaderboards) plugin: init and score submits only log.
using UnityEngine;

public class GameServiceManager : MonoSingleton<GameServiceManager>
{
	public void InitGameService() { Debug.Log("GameServiceManager.InitGameService"); }
	public void SubmitTopScore(long score) { Debug.Log("GameServiceManager.SubmitTopScore " + score); }
	public void SubmitTopGoldMedal(long medals) { Debug.Log("GameServiceManager.SubmitTopGoldMedal " + medals); }
}
