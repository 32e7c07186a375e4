/*
 * Keeps a leaderboard object alive across scene loads and forwards session statistics to the
 * IxviRo service. Each report method rounds its float to the nearest integer and submits it under
 * its own leaderboard id.
 */
using UnityEngine;
using AlbeTix.IxviRo;

public class LeaderBoard : MonoBehaviour {

	public LeaderBoard()
	{
	}
	
	void Awake(){
		DontDestroyOnLoad(gameObject);
		
		Initialize();
	}
	
	void Initialize(){
	
	}
	
	public void reportScore(float pScore)
	{

	 	IxviRo.GetInstance().GPGReportScore(Mathf.RoundToInt(pScore), "LEADERBOARD_ID_SCORE");

	}

	public void reportMaxHighSpeedTime(float pScore)
	{

		IxviRo.GetInstance().GPGReportScore(Mathf.RoundToInt(pScore), "LEADERBOARD_ID_MAX_HIGH_SPEED_TIME");

	}

	public void reportDistance(float pScore)
	{

		IxviRo.GetInstance().GPGReportScore(Mathf.RoundToInt(pScore), "LEADERBOARD_ID_DISTANCE");

	}

	public void reportOppositeDistance(float pScore)
	{

		IxviRo.GetInstance().GPGReportScore(Mathf.RoundToInt(pScore), "LEADERBOARD_ID_OPPOSITE_DISTANCE");

	}
	
	public void showLeaderBoard()
	{

		// Opens the service's leaderboard display.
		IxviRo.GetInstance().GPGShowLeaderboards();

	}
}
