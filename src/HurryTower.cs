/*
 * Sets up a stationary tower from its inspector fields, then after Init limits it to one shot with
 * delayItTank 0.8.
 */
using UnityEngine;

public class HurryTower : Tower
{
    
    void Start ()
    {
        
        this.AILevel = 0;
        this.heart = this.heartAmount;
        this.speed = 0;
        this.scoreDestroyed = this.score;
        this.cannonType = this.towerCannon;
        this.Init();
        
        this.cannonData.number = 1;
        this.cannonData.delayItTank = 0.8f;
        this.firedNumber = new bool[1];

	}
}
