/*
 * Shows the ground plane and walls for the mission stored in UserData. Every plane is hidden
 * first, then the one matching the lowercased mission name is shown, with wall1234 for the first
 * four missions and wall5 for laser_war. An empty mission falls back to great_war, and an unknown
 * name leaves every plane hidden and the walls untouched. Nothing happens while SceneManager has
 * no instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainController : MonoBehaviour {

	public GameObject planeGreatWar;
	public GameObject planeWorldWar;
	public GameObject planeModernWar;
	public GameObject planeColdWar;
	public GameObject planeLaserWar;

	public GameObject wall1234;

	public GameObject wall5;

	private List<GameObject> list = new List<GameObject> ();

	void Start () 
	{
		if(SceneManager.instance == null)
			return;

		list.Add (planeGreatWar);
		list.Add (planeWorldWar);
		list.Add (planeModernWar);
		list.Add (planeColdWar);
		list.Add (planeLaserWar);
	
		HideAllPlane ();

		string mission = UserData.instance.PlayingMission;

		if(string.IsNullOrEmpty(mission))
		{
			mission = "great_war";
		}

		// Lowercasing lets names such as "Great_War" match.
		mission = mission.ToLower ();
		if(mission == "great_war")
		{
			planeGreatWar.SetActive (true);
			wall1234.SetActive (true);
			wall5.SetActive (false);
		}
		else if(mission == "world_war")
		{
			planeWorldWar.SetActive (true);
			wall1234.SetActive (true);
			wall5.SetActive (false);
		}
		else if(mission == "modern_war")
		{
			planeModernWar.SetActive (true);
			wall1234.SetActive (true);
			wall5.SetActive (false);
		}
		else if(mission == "cold_war")
		{
			planeColdWar.SetActive (true);
			wall1234.SetActive (true);
			wall5.SetActive (false);
		}
		else if(mission == "laser_war")
		{
			wall1234.SetActive (false);
			wall5.SetActive (true);

			planeLaserWar.SetActive (true);

		}
	}

	private void HideAllPlane ()
	{
		foreach(GameObject plane in list)
		{
			plane.SetActive (false);
		}
	}
}
