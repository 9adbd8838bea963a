/*
 * Sets level-1 AI stats (heart 3, speed 0.7, 210 points) and rates with Follow_Cannon, then runs
 * Init and Turn.
 */
using UnityEngine;

public class SniperTank : DumpTank
{
    void Start()
    {
        this.AILevel = 1;
        this.heart = 3;
        this.speed = 0.7f;
        this.scoreDestroyed = 210;
        this.cannonType = CannonType.Follow_Cannon;
        this.TURN_RATE = 50;
        this.FIRE_RATE = 100;
        this.STAND_RATE = -1;
        this.Init();
        this.Turn();
    }
}
