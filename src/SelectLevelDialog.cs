/*
 * Titles the level dialog from its mission type (a type named Cold_War becomes key coldwar), then
 * has BaseMission rebuild that mission's level grid.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SelectLevelDialog : BaseDialog
{
	public MissionType missionType;
	public Text title; 
	public BaseMission baseMission;



	public void UpdateLevel()
	{
		title.GetComponent<Localization>().key = missionType.ToString().Replace("_", string.Empty).ToLower();
		title.GetComponent<Localization>().UpdateLanguage();
		baseMission.missionType = missionType;
		baseMission.FillData();
	}	



}
