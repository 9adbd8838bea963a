/*
 * Sets level-1 AI stats (heart 2, speed 0.7, 170 points) and rates with Multiple_Cannon, then runs
 * Init and Turn.
 */
using UnityEngine;

public class RichTank : DumpTank
{
    void Start()
    {
        this.AILevel = 1;
        this.heart = 2;
        this.speed = 0.7f;
        this.scoreDestroyed = 170;
        this.cannonType = CannonType.Multiple_Cannon;
        this.TURN_RATE = 30;
        this.FIRE_RATE = 40;
        this.STAND_RATE = -1;
        this.Init();
        this.Turn();
    }
}
