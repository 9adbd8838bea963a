/*
 * Mission button that, on Start, locks itself and disables its Button when UserData holds no
 * completion records for its mission; otherwise a click opens that mission's level dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionItem : MonoBehaviour {

	public GameObject locked;
	public GameObject unlocked;
	public MissionType missionType;

	private void Start()
	{
		MissionCompletedData data = UserData.instance.GetMissionData(missionType);
		int len = 0;
		if(data.data != null)
		{
			len = data.data.Length;
		}

		if(len == 0)
		{
			locked.SetActive(true);
			unlocked.SetActive(false);
			GetComponent<Button>().enabled = false;
		}
		else
		{
			locked.SetActive(false);
			unlocked.SetActive(true);
		}
	}

	public void OnSelect()
	{
		HUDMenuController.instance.OnShowMissonLevel(missionType);
	}

}
