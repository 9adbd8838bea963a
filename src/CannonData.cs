using UnityEngine;
using System;

/// <summary>
/// Shell types; each name is also the key of its stats in Tank3D.allCannonData and the name of its
/// prefab in the "Cannon" pool.
/// </summary>
public enum CannonType
{
	Default_Cannon,
	Reflect_Level1,
	Reflect_Level2,
	Follow_Cannon,
	Double_Cannon,
	Multiple_Cannon,
	Fly_Cannon,
	Trap_Cannon,
	Laser_Cannon,
	Speed_Cannon,
	Pierce_Cannon
}

/// <summary>
/// Stats of one cannon. A struct, so every tank and shell changes only its own copy.
/// </summary>
[Serializable]
public struct CannonData
{
	public byte amount;
	public byte damage;
	/// <summary>Seconds between shots of an AI tank.</summary>
	public float delayItTank;
	/// <summary>Seconds between shots of the player's tank.</summary>
	public float delay;
	public float followTime;
	/// <summary>Bounces left.</summary>
	public byte reflect;
	public float trapTime;
	/// <summary>Tanks the shell may pass through.</summary>
	public byte trigger;
	/// <summary>Shots an AI tank may have in the air.</summary>
	public byte number;
	/// <summary>Shots the player's tank may have in the air.</summary>
	public byte numberMe;
}
