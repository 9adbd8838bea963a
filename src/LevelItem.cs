/*
 * One button in the level grid. UpdateData shows either the locked look with the button disabled,
 * or the level number and a medal sprite chosen by the record's medal value. A click stores the
 * mission and level in UserData and opens the shop through the HUD controller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level item.
/// </summary>
public class LevelItem : MonoBehaviour
{
	/// <summary>
	/// The level.
	/// </summary>
	public int level = 1;

	/// <summary>
	/// The select level dialog.
	/// </summary>
	public SelectLevelDialog selectLevelDialog;
	private MissionType missionType;

	public Button button;
	public Image medal;
	public Text levelName;
	public Sprite[] medals = new Sprite[3];
	public Sprite locked;

	public bool unlocked;
	public MissonCompletedItem data;

	public GameObject lockedObj;
	public GameObject unlockedObj;

	private void OnEnable()
	{
		// Reads the mission from the dialog each time the item is enabled.
		missionType = selectLevelDialog.missionType;
	}

	public void OnClick()
	{
		UserData.instance.LastMission = missionType.ToString();
		UserData.instance.PlayingMission = missionType.ToString();
		UserData.instance.PlayingLevel = level;
		HUDMenuController.instance.OnShowShop();
	}

	public void UpdateData()
	{
		if(!unlocked)
		{
			unlockedObj.SetActive(false);
			lockedObj.SetActive(true);
			button.enabled = false;
		}
		else
		{
			unlockedObj.SetActive(true);
			lockedObj.SetActive(false);

			levelName.text = level.ToString();
			medal.sprite = medals[data.medal];
			button.enabled = true;
		}
	}
}
