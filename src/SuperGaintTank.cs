/*
 * Sets level-1 AI stats (heart 5, speed 0.6, 300 points) and rates with Trap_Cannon, then runs
 * Init and Turn.
 */
using UnityEngine;

public class SuperGaintTank : GiantTank
{
    void Start()
    {
        this.AILevel = 1;
        this.heart = 5;
        this.speed = 0.6f;
        this.scoreDestroyed = 300;
        this.cannonType = CannonType.Trap_Cannon;
        this.TURN_RATE = 10;
        this.FIRE_RATE = 30;
        this.STAND_RATE = 30;
        this.Init();
        this.Turn();
    }
}
