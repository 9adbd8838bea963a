/*
 * Sets level-1 AI stats (heart 2, speed 0.7, 150 points) and rates with Double_Cannon, then runs
 * Init and Turn.
 */
using UnityEngine;

public class ParaTank : DumpTank
{
	void Start ()
    {
        this.AILevel = 1;
        this.heart = 2;
        this.speed = 0.7f;
        this.scoreDestroyed = 150;
        this.TURN_RATE = 20;
        this.FIRE_RATE = 40;
        this.STAND_RATE = -1;
        this.cannonType = CannonType.Double_Cannon;
        this.Init();
        this.Turn();
	}
}
