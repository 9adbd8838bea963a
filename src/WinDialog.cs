/*
 * Result screen for a finished game. On enable it gathers score, accuracy and health figures from
 * HUDController and Tank3D and starts a coroutine that counts each up on screen, then the total.
 * After a win the coroutine grades a medal, awards gold, saves the mission result and shows the
 * buttons, which stop it and load a scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class WinDialog : MonoBehaviour {
	public Text score;
	public Text accuracy;
	public Text health;
	public Text total;
	public Image medal;
	public Sprite[] medals = new Sprite[3];
	private int scoreMe = 0;
	private int scoreAll = 0;
	private int accuracyMe;
	private int accuracyAll;
	private int heartMe;
	private int heartAll;

	public GameObject buttonField;

	public GameObject rewardGold;
	public Text rewardGoldAmount;
	public bool isLost;

	private int rewardedGold;

	private void OnEnable()
	{
		// Only a win hides the buttons and reward panel until grading finishes.
		if(!isLost)
		{
			buttonField.SetActive(false);
			rewardGold.SetActive(false);
		}
		BGGameMusic.instance.Pause();
		JoystickController.instance.joystick.enabled = false;
		scoreMe = HUDController.instance.GetScore();
		scoreAll = HUDController.instance.ScoreAll; 
		// Each enemy tank is worth 100 accuracy points, scaled by hits over shots: 10 tanks with
		// 15 hits from 30 shots give 500 of 1000.
		accuracyAll = HUDController.instance.NumberOfOppTank * 100;
		// If the player never fired, the accuracy is 0.
		float accuracy = Tank3D.myCannonFiringTime == 0 ? 0 : (float)Tank3D.myCannonFiringTimeTarget / (float)Tank3D.myCannonFiringTime;
		accuracyMe = (int)(accuracy * accuracyAll);
		heartMe = int.Parse(HUDController.instance.heart.text);
		heartAll = HUDController.instance.HeartAll;

		rewardedGold = HUDController.instance.NumberOfOppTank / 3;

		StartCoroutine(_EffectRunScore());

		AnalysticManager.instance.SendEventHit(AnalysticCategory.ResultGame, (isLost ? "Lost " : "Win ") + " " +UserData.instance.PlayingMission+ " " +UserData.instance.PlayingLevel, "win");

		AdController.instance.ShowBanner();
	}

	private void OnDisable()
	{
		AdController.instance.HideBanner();
	}

	private IEnumerator _EffectRunScore()
	{
		medal.gameObject.SetActive(false);

		score.text = "0 / " + scoreAll;
		accuracy.text = "0 / " + accuracyAll;
		health.text = "0 / 1000";
		int totalAll = scoreAll + accuracyAll + 1000;
		total.text = "0 / " + totalAll;

		int i = 0;
		// Steps of a fiftieth finish each count in about 50 ticks. A score of 1230 steps by 24 and
		// is capped on the 52nd tick; a score of 0 skips the loop.
		int step = scoreMe /50;
		if(step == 0)
			step = scoreMe;

		while(i<scoreMe)
		{
			i += step;
			if(i > scoreMe)
			{
				i = scoreMe;
			}
			score.text = i + " / " + scoreAll;
			yield return new WaitForSeconds(0.01f);
		}

		i = 0;
		step = accuracyMe /50;
		if(step == 0)
			step = 2;
		while(i<accuracyMe)
		{
			i += step;
			if(i > accuracyMe)
			{
				i = accuracyMe;
			}
			accuracy.text = i + " / " + accuracyAll;
			yield return new WaitForSeconds(0.01f);
		}

		i = 0;
		// Health is scaled to 1000, so 60 of 120 hearts counts to 500.
		float hp = (float)heartMe / (float)heartAll;
		int heartTo = (int)(hp * 1000);
		step = heartTo /50;
		if(step == 0)
			step = 2;
		
		while(i<heartTo)
		{
			i += step;
			if(i > heartTo)
			{
				i = heartTo;
			}
			health.text = i + " / 1000";
			yield return new WaitForSeconds(0.01f);
		}

		i = 0;
		int totalMe = heartTo + accuracyMe + scoreMe;
		step = totalMe /50;
		if(step == 0)
			step = 2;
		while(i<totalMe)
		{
			i += step;
			if(i > totalMe)
			{
				i = totalMe;
			}
			total.text = i + " / " + totalAll;
			yield return new WaitForSeconds(0.01f);
		}

		if(!isLost)
		{
			//biểu diễn sao vào = mức độ hoàn thành
			yield return new WaitForSeconds(0.5f);
			//xac nhan cho 1 sao
			int tenth = totalAll/10;
			// rank 0, 1 or 2 picks the medal. With totalAll 3000, tenth is 300, so a total above
			// 1500 earns rank 1 and above 2400 rank 2.
			int rank = 0;
			//xac nhan cho 2 sao
			if(totalMe > (tenth * 5))
			{
				rank = 1;
			}
			//xac nhan cho 3 sao
			if(totalMe > (tenth * 8))
			{
				rank = 2;
			}
			
			medal.sprite = medals[rank];
			medal.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			
			// Only rank 2 adds its value, then -2 to 1 is added at random and negatives become 0.
			// Ten enemy tanks at rank 2 give 3+2, so 3 to 6 gold.
			rewardedGold += rank > 1 ? rank : 0;
			rewardedGold += UnityEngine.Random.Range(-2, 2);
			if (rewardedGold < 0)
				rewardedGold = 0;
			rewardGoldAmount.text = rewardedGold.ToString();
			rewardGold.SetActive(true);
			if (rewardedGold > 0)
			{
				UserData.instance.GoldBar += rewardedGold;
			}
			
			yield return new WaitForSeconds(0.5f);
			
			// The result is stored, with rank + 1 as the medal value, before the totals are read,
			// so the submitted totals include this game.
			UserData.instance.SetMissionData(totalMe, rank + 1);
			//save completed data
			GameServiceManager.instance.SubmitTopScore(UserData.instance.GetTotalScore());
			GameServiceManager.instance.SubmitTopGoldMedal(UserData.instance.GetTotalGoldMedal());
			
			
			buttonField.SetActive(true);
		}
	}

	public void OnMenuButton()
	{
		// Leaving before the coroutine ends skips the gold reward and saving for a win.
		StopAllCoroutines();
		SceneManager.instance.LoadScene(SceneName.menu);
	}

	public void OnReplayButton()
	{
		StopAllCoroutines();
		SceneManager.instance.LoadScene(SceneName.game);
	}

	public void OnNextButton()
	{
		StopAllCoroutines();
		int level = UserData.instance.PlayingLevel;
		string mission = UserData.instance.PlayingMission;
		int max = Tank3D.maxLevelInMisson[mission];
		// On the last level the menu opens on the next mission, and supper_war falls back to the
		// finished mission. A level above the maximum does nothing.
		if(level == max)
		{
			Tank3D.currentCommand = UserData.instance.GetNextMission(mission);
			if(Tank3D.currentCommand.ToLower() == "supper_war")
			{
				Tank3D.currentCommand = mission;
			}
			SceneManager.instance.LoadScene(SceneName.menu);
		}
		else if(level < max)
		{
			UserData.instance.PlayingLevel = level + 1;
			SceneManager.instance.LoadScene(SceneName.game);
		}
	}
}
