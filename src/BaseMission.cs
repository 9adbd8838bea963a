/*
 * Builds the level grid for one mission. FillData throws away earlier clones, reads the mission's
 * completion records from UserData, and then either shows the locked panel or clones the level
 * prototype once per level, up to the mission's maximum. Each clone is a LevelItem that is given
 * its level number and, when a record exists for it, that record and the unlocked state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Base mission.
/// </summary>
public class BaseMission : MonoBehaviour
{
	public SelectLevelDialog parent; 

	/// <summary>
	/// The type of the mission.
	/// </summary>
	public MissionType missionType;
	/// <summary>
	/// The level prototype.
	/// </summary>
	public LevelItem levelPrototype;
	/// <summary>
	/// The scroll view.
	/// </summary>
	public GameObject scrollView;
	/// <summary>
	/// The locked.
	/// </summary>
	public GameObject locked;

	public RectTransform contentRect;

	/// <summary>
	/// The level item.
	/// </summary>
	private List<GameObject> levelItem = new List<GameObject>();

	public void FillData()
	{
		// Clones from an earlier call are destroyed first, so repeated calls do not stack grids.
		foreach(GameObject g in levelItem)
		{
			Destroy(g);
		}
		levelItem.Clear();
		MissionCompletedData data = UserData.instance.GetMissionData(missionType);
		int len = 0;
		if(data.data != null)
		{
			len = data.data.Length;
		}

		if(len == 0)
		{
			locked.SetActive(true);
			scrollView.SetActive(false);
		}
		else
		{
			locked.SetActive(false);
			scrollView.SetActive(true);
			int maxLevel = Tank3D.maxLevelInMisson[missionType.ToString()];
			// A 50-level mission gets the taller content height so the scroll view can reach every
			// item.
			if(maxLevel == 50)
			{
				contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, 1330);
			}
			else
			{
				contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, 790);
			}
			// The prototype is active while cloning, so each clone's OnEnable runs at once and
			// reads the mission type. It is hidden again afterwards. With 3 records, levels 1 to 3
			// get data[0] to data[2] and the rest stay locked.
			levelPrototype.gameObject.SetActive(true);
			for(int i = 1; i <= maxLevel; i++)
			{
				GameObject g = Instantiate(levelPrototype.gameObject);
				g.transform.parent = transform;
				g.transform.localScale = Vector3.one;
				LevelItem item = g.GetComponent<LevelItem>();
				item.level = i;
				if(i <= len)
				{
					item.unlocked = true;
					item.data  = data.data[i - 1];
				}
				levelItem.Add(g);
				item.UpdateData();
			}
			levelPrototype.gameObject.SetActive(false);
		}
	}



}
