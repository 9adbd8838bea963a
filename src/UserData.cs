/*
 * Wraps PlayerPrefs in one shared instance. Each property reads its key with a default. Each
 * setter writes the key and saves at once, through the private SetInt, SetString and SetBool
 * helpers or directly for the two volume floats. Mission progress is parsed from its text record
 * on every read by GetMissionData and written back whole by SetMissionData. The two totals sum
 * that progress over the missions listed in Tank3D.maxLevelInMisson. The purchase pairs hold at
 * most one pending purchase per platform, and a non-empty product id marks that one is waiting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's saved data. Every value lives in PlayerPrefs and is saved when it changes.
/// Progress is kept per mission under "mission_" + its MissionType name as one "score,medal"
/// record per unlocked level, joined by ';'. A new player has GREAT_WAR level 1 unlocked.
/// </summary>
public class UserData
{
	private static UserData _instance = new UserData();
	public static UserData instance
	{
		get { return _instance; }
	}

	public int GoldBar { get { return PlayerPrefs.GetInt("gold_bar", 0); } set { SetInt("gold_bar", value); } }
	public float Music { get { return PlayerPrefs.GetFloat("music", 1f); } set { PlayerPrefs.SetFloat("music", value); PlayerPrefs.Save(); } }
	public float Sound { get { return PlayerPrefs.GetFloat("sound", 1f); } set { PlayerPrefs.SetFloat("sound", value); PlayerPrefs.Save(); } }
	public bool IsVibrated { get { return GetBool("vibrate", true); } set { SetBool("vibrate", value); } }
	public bool JoystickLeft { get { return GetBool("joystick_left", true); } set { SetBool("joystick_left", value); } }
	public bool IsNoAd { get { return GetBool("no_ad", false); } set { SetBool("no_ad", value); } }
	public bool IsNoAdVer2 { get { return GetBool("no_ad_ver2", false); } set { SetBool("no_ad_ver2", value); } }
	public bool IsExtraHealth { get { return GetBool("extra_health", false); } set { SetBool("extra_health", value); } }
	public bool IsHighSpeed { get { return GetBool("high_speed", false); } set { SetBool("high_speed", value); } }

	/// <summary>The MyTankType name of the tank in use.</summary>
	public string SelectedTank { get { return PlayerPrefs.GetString("selected_tank", MyTankType.MyTank.ToString()); } set { SetString("selected_tank", value); } }
	/// <summary>The MyTankType names of the bought tanks, each followed by ','.</summary>
	public string BoughtTanks { get { return PlayerPrefs.GetString("bought_tanks", string.Empty); } }

	/// <summary>
	/// Counts of each owned item; IsHaveItem reports whether any of these is above zero.
	/// </summary>
	public int DoubleCannon { get { return PlayerPrefs.GetInt("double_cannon", 0); } set { SetInt("double_cannon", value); } }
	public int MultipleCannon { get { return PlayerPrefs.GetInt("multiple_cannon", 0); } set { SetInt("multiple_cannon", value); } }
	public int FollowCannon { get { return PlayerPrefs.GetInt("follow_cannon", 0); } set { SetInt("follow_cannon", value); } }
	public int HeavenCannon { get { return PlayerPrefs.GetInt("heaven_cannon", 0); } set { SetInt("heaven_cannon", value); } }
	public int TrapCannon { get { return PlayerPrefs.GetInt("trap_cannon", 0); } set { SetInt("trap_cannon", value); } }
	public int LaserCannon { get { return PlayerPrefs.GetInt("laser_cannon", 0); } set { SetInt("laser_cannon", value); } }
	public int ReflectX2Amount { get { return PlayerPrefs.GetInt("reflectx2_cannon", 0); } set { SetInt("reflectx2_cannon", value); } }
	public int EnergyShieldSecond { get { return PlayerPrefs.GetInt("energy_shield_second", 0); } set { SetInt("energy_shield_second", value); } }

	/// <summary>The ItemId names in the three quick slots; empty when free.</summary>
	public string Slot1 { get { return PlayerPrefs.GetString("slot1", string.Empty); } set { SetString("slot1", value); } }
	public string Slot2 { get { return PlayerPrefs.GetString("slot2", string.Empty); } set { SetString("slot2", value); } }
	public string Slot3 { get { return PlayerPrefs.GetString("slot3", string.Empty); } set { SetString("slot3", value); } }

	/// <summary>The MissionType name and level being played, and the mission last looked at.</summary>
	public string PlayingMission { get { return PlayerPrefs.GetString("playing_mission", MissionType.GREAT_WAR.ToString()); } set { SetString("playing_mission", value); } }
	public int PlayingLevel { get { return PlayerPrefs.GetInt("playing_level", 1); } set { SetInt("playing_level", value); } }
	public string LastMission { get { return PlayerPrefs.GetString("last_mission", string.Empty); } set { SetString("last_mission", value); } }

	/// <summary>
	/// The three quick slots are not looked at, only the eight item counts.
	/// </summary>
	public bool IsHaveItem()
	{
		return EnergyShieldSecond > 0 || ReflectX2Amount > 0 || DoubleCannon > 0 || MultipleCannon > 0
			|| FollowCannon > 0 || HeavenCannon > 0 || TrapCannon > 0 || LaserCannon > 0;
	}

	public void AddBoughtTank(string tank)
	{
		// The trailing comma keeps the list format, so adding "MyTank" to "" gives "MyTank,", and
		// adding it again leaves the text unchanged.
		if(!BoughtTanks.Contains(tank + ","))
		{
			SetString("bought_tanks", BoughtTanks + tank + ",");
		}
	}

	public MissionCompletedData GetMissionData(MissionType mission)
	{
		return GetMissionData(mission.ToString());
	}

	/// <summary>
	/// The number of records returned is the number of unlocked levels of that mission, so a
	/// mission with no saved key and no default has zero.
	/// </summary>
	private MissionCompletedData GetMissionData(string mission)
	{
		// Only GREAT_WAR falls back to one empty record, which is why a new player can start its
		// first level; every other mission stays locked until SetMissionData writes it.
		string saved = PlayerPrefs.GetString("mission_" + mission, mission == MissionType.GREAT_WAR.ToString() ? "0,0" : string.Empty);
		// The empty check matters because Split on "" yields one empty record, and int.Parse would
		// throw on it.
		string[] records = saved == string.Empty ? new string[0] : saved.Split(';');
		MissionCompletedData data = new MissionCompletedData();
		data.data = new MissonCompletedItem[records.Length];
		for(int i = 0; i < records.Length; i++)
		{
			string[] r = records[i].Split(',');
			// For example, "120,2;0,0" gives two items, (120, 2) for level 1 and (0, 0) for the
			// unlocked but unplayed level 2.
			data.data[i] = new MissonCompletedItem() { score = int.Parse(r[0]), medal = int.Parse(r[1]) };
		}
		return data;
	}

	/// <summary>
	/// Keeps the best score and medal of the playing level, then unlocks the next level, or after
	/// the mission's last level the first level of the next mission.
	/// </summary>
	public void SetMissionData(int score, int medal)
	{
		string mission = PlayingMission;
		int level = PlayingLevel;
		List<MissonCompletedItem> items = new List<MissonCompletedItem>(GetMissionData(mission).data);
		// Pads with empty records so the playing level has an index; with one saved record and
		// level 3, two are added.
		while(items.Count < level)
		{
			items.Add(new MissonCompletedItem());
		}
		MissonCompletedItem item = items[level - 1];
		// Takes the larger of the saved and new values, so replaying a level never lowers its
		// score or medal.
		item.score = Math.Max(item.score, score);
		item.medal = Math.Max(item.medal, medal);

		// Below the last level, the next level is unlocked by appending an empty record, but only
		// when the played level is the last unlocked one. With max 10, level 3 and three records,
		// a fourth is added, while replaying level 1 adds nothing.
		if(level < Tank3D.maxLevelInMisson[mission])
		{
			if(items.Count == level)
			{
				items.Add(new MissonCompletedItem());
			}
		}
		else
		{
			string next = GetNextMission(mission);
			// The next mission is unlocked only if it has no records yet, so existing progress
			// there is not reset, and SUPPER_WAR is never given a record.
			if(next != MissionType.SUPPER_WAR.ToString() && GetMissionData(next).data.Length == 0)
			{
				SetString("mission_" + next, "0,0");
			}
		}

		List<string> records = new List<string>();
		foreach(MissonCompletedItem i in items)
		{
			records.Add(i.score + "," + i.medal);
		}
		// The whole list is rebuilt and written, padding included, as "score,medal" joined by ';'.
		SetString("mission_" + mission, string.Join(";", records.ToArray()));
	}

	/// <summary>
	/// The MissionType name after the given one; SUPPER_WAR after the last war.
	/// </summary>
	public string GetNextMission(string mission)
	{
		// Enum.Parse throws on a name that is not a MissionType member.
		MissionType type = (MissionType)Enum.Parse(typeof(MissionType), mission);
		// Relies on the declaration order of MissionType. The next one is simply the numeric value
		// plus one, and a value with no member renders as its digits.
		return ((MissionType)((int)type + 1)).ToString();
	}

	public int GetTotalScore()
	{
		int total = 0;
		// Only missions that are keys of Tank3D.maxLevelInMisson are counted; the same holds for
		// GetTotalGoldMedal.
		foreach(string mission in Tank3D.maxLevelInMisson.Keys)
		{
			foreach(MissonCompletedItem item in GetMissionData(mission).data)
			{
				total += item.score;
			}
		}
		return total;
	}

	/// <summary>
	/// Levels won with the top medal (3).
	/// </summary>
	public int GetTotalGoldMedal()
	{
		int total = 0;
		foreach(string mission in Tank3D.maxLevelInMisson.Keys)
		{
			foreach(MissonCompletedItem item in GetMissionData(mission).data)
			{
				// Only an exact medal of 3 counts.
				if(item.medal == 3)
				{
					total++;
				}
			}
		}
		return total;
	}

	/// <summary>
	/// A purchase still to be checked is handed out once; a check that fails adds it back.
	/// </summary>
	public AndroidPurchaseData GetAndroidPurchaseData()
	{
		// An empty id means nothing is waiting.
		string productId = PlayerPrefs.GetString("android_purchase_id", string.Empty);
		if(productId == string.Empty)
		{
			return null;
		}
		AndroidPurchaseData data = new AndroidPurchaseData(productId, PlayerPrefs.GetString("android_purchase_json", string.Empty), PlayerPrefs.GetString("android_purchase_signature", string.Empty));
		// Only the id is cleared. The JSON and signature keys stay stored but are not read again
		// until a new id is written.
		SetString("android_purchase_id", string.Empty);
		return data;
	}

	public void AddAndroidPurchaseData(AndroidPurchaseData data)
	{
		// The JSON and signature are set before the id, whose SetString call saves all three. A
		// second purchase added before the first is fetched overwrites it.
		PlayerPrefs.SetString("android_purchase_json", data.originJson);
		PlayerPrefs.SetString("android_purchase_signature", data.signature);
		SetString("android_purchase_id", data.productId);
	}

	public iOSPurchaseData GetiOSPurchaseData()
	{
		string productId = PlayerPrefs.GetString("ios_purchase_id", string.Empty);
		if(productId == string.Empty)
		{
			return null;
		}
		// The iOS pair works like the Android one, with the receipt under "ios_purchase_recept".
		iOSPurchaseData data = new iOSPurchaseData(productId, PlayerPrefs.GetString("ios_purchase_recept", string.Empty));
		SetString("ios_purchase_id", string.Empty);
		return data;
	}

	public void AddiOSPurchaseData(iOSPurchaseData data)
	{
		PlayerPrefs.SetString("ios_purchase_recept", data.recept);
		SetString("ios_purchase_id", data.productId);
	}

	/// <summary>
	/// Booleans are stored as the ints 1 and 0; any other stored int reads as false.
	/// </summary>
	private static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	private static void SetBool(string key, bool value)
	{
		SetInt(key, value ? 1 : 0);
	}

	/// <summary>
	/// Saving after each write puts the value on disk at once, at the cost of a save per property
	/// change.
	/// </summary>
	private static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	private static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}
}
