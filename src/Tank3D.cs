/*
 * Holds static game-wide state shared across scripts: the online flag, the player's tank
 * references, the cannon stats table, per-mission level caps, the pause and vibrate flags and the
 * list of opponent tanks. The static constructor fills the cannon table before any member is first
 * used. GetScoreByOppTank adds up scores over the opponent list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tank3D
{
	public static bool isOnlinePlaying = false;

	public static Vector3 myPosition;
	public static BaseTank myTank;
	public static BaseTank saveMyTank;
	/// <summary>
	/// Keyed by the CannonType name from ToString rather than the enum value, so every lookup must
	/// convert the type the same way.
	/// </summary>
	public static Dictionary<string, CannonData> allCannonData;
    /// <summary>
    /// Keyed by MissionType name: GREAT_WAR is capped at 30 and the other four at 50. Any other
    /// name is missing, and looking it up with the indexer throws.
    /// </summary>
    public static Dictionary<string, int> maxLevelInMisson = new Dictionary<string, int>()
    {
        {MissionType.GREAT_WAR.ToString(), 30},
        {MissionType.WORLD_WAR.ToString(), 50},
        {MissionType.MODERN_WAR.ToString(), 50},
        {MissionType.COLD_WAR.ToString(), 50},
        {MissionType.LASER_WAR.ToString(), 50}
    };

	/// <summary>
	/// JoystickController skips all movement and firing while this is true.
	/// </summary>
	public static bool isPause = false;
    public static bool isVibrate = true;
    public static List<GameObject> oppTank = new List<GameObject>();
    public static int myCannonFiringTime = 0, myCannonFiringTimeTarget = 0;
	public static string currentCommand;

	/// <summary>
	/// Fly and Trap cannons differ only in trapTime, and Pierce is the only entry with trigger set.
	/// A new cannon type needs its row here, and a repeated key throws when the class is first
	/// touched.
	/// </summary>
	static Tank3D()
	{
		allCannonData = new Dictionary<string, CannonData>()
		{
			{CannonType.Default_Cannon.ToString(), new CannonData() { amount = 1, damage = 1, delayItTank = 3, delay = 3, followTime = 0, reflect = 1, trapTime = 0, trigger = 0, number = 1, numberMe= 3}},
			{CannonType.Reflect_Level1.ToString(), new CannonData() { amount = 1, damage = 1,	delayItTank = 3, delay = 1.3f, followTime = 0, reflect = 1, trapTime = 0, trigger = 0, number = 3, numberMe= 3}},
			{CannonType.Reflect_Level2.ToString(), new CannonData() { amount = 1, damage = 1,	delayItTank = 3, delay = 1.3f, followTime = 0, reflect = 2, trapTime = 0, trigger = 0, number = 2, numberMe= 3}},
			{CannonType.Follow_Cannon.ToString(), new CannonData() { amount = 1, damage = 1,	delayItTank = 3, delay = 1.5f, followTime = 4, reflect = 0, trapTime = 0, trigger = 0, number = 1, numberMe= 3}},
			{CannonType.Double_Cannon.ToString(), new CannonData() { amount = 2, damage = 1,	delayItTank = 3, delay = 1.5f, followTime = 0, reflect = 0, trapTime = 0, trigger = 0, number = 1, numberMe= 2}},
			{CannonType.Multiple_Cannon.ToString(), new CannonData() { amount = 3, damage = 1,	delayItTank = 2.5f, delay = 1.5f, followTime = 0, reflect = 0, trapTime = 0, trigger = 0, number = 1, numberMe= 2}},
			{CannonType.Fly_Cannon.ToString(), new CannonData() { amount = 1, damage = 3,	delayItTank = 4, delay = 2f, followTime = 0, reflect = 0, trapTime = 0, trigger = 0, number = 1, numberMe= 1}},
			{CannonType.Trap_Cannon.ToString(), new CannonData() { amount = 1, damage = 3,	delayItTank = 4, delay = 2f, followTime = 0, reflect = 0, trapTime = 5, trigger = 0, number = 1, numberMe= 1}},
			{CannonType.Laser_Cannon.ToString(), new CannonData() { amount = 1, damage = 4,	delayItTank = 3, delay = 1f, followTime = 0, reflect = 0, trapTime = 0, trigger = 0, number = 1, numberMe= 1}},
			{CannonType.Speed_Cannon.ToString(), new CannonData() { amount = 1, damage = 1,	delayItTank = 2, delay = 1f, followTime = 0, reflect = 0, trapTime = 0, trigger = 0, number = 1, numberMe= 2}},
			{CannonType.Pierce_Cannon.ToString(), new CannonData() { amount = 1, damage = 5,	delayItTank = 3, delay = 1.6f, followTime = 0, reflect = 0, trapTime = 0, trigger = 1, number = 1, numberMe= 1}},
		};
	}

	/// <summary>
	/// Adds up GetScoreDestroyed from the opponents' BaseTank components and returns 0 when oppTank
	/// is empty.
	/// </summary>
	public static int GetScoreByOppTank()
	{
		int result = 0;
		foreach (GameObject g in oppTank)
		{
			BaseTank tank = g.GetComponent<BaseTank>();
			if (tank == null) break;
			result += tank.GetScoreDestroyed();
		}
		return result;
	}
}
