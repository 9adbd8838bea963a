using System;

/// <summary>
/// The wars in play order; SUPPER_WAR marks the end, after the last war.
/// </summary>
public enum MissionType
{
	GREAT_WAR,
	WORLD_WAR,
	MODERN_WAR,
	COLD_WAR,
	LASER_WAR,
	SUPPER_WAR
}

/// <summary>
/// The saved progress of one mission: one record per unlocked level, data[level - 1].
/// </summary>
public class MissionCompletedData
{
	public MissonCompletedItem[] data;
}

/// <summary>
/// Best score and medal of one level; medal 0 means not won yet, 1..3 the medal won.
/// </summary>
[Serializable]
public class MissonCompletedItem
{
	public int score;
	public int medal;
}
