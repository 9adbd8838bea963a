using UnityEngine;

public class SniperTower : Tower
{
	// Use this for initialization
	void Start ()
	{
		//Tells the tower that uses this AI what level it is.
		AILevel = 0;

		//Sets the hearts it has, and the speed rotation.
		heart = heartAmount;
		speed = 0;

		//Sets the amount of score given when destroyed.
		scoreDestroyed = score;

		//This sets the type of projectile it fires.
		cannonType = towerCannon;

		//Init.
		Init ();
		// These are assigned after Init, so they are the values in place once Start finishes.
		cannonData.number = 1;
		cannonData.amount = 1;
		// One flag per projectile, so this length stays equal to cannonData.number.
		firedNumber = new bool[1];
	}
}
