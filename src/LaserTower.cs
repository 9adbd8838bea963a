/*
 * Tower variant that, on each physics step, aims at the player tank and fires whenever its ray
 * reaches the player first, otherwise letting the cannon sweep.
 */
using UnityEngine;

public class LaserTower : Tower
{
    private int layerInt;

    void Start()
    {
        // Mask of every layer except "ItsTank", so the raycast passes through colliders on that
        // layer.
        layerInt = ~(1 << LayerMask.NameToLayer("ItsTank"));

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


    protected void FixedUpdate()
    {
        if (Tank3D.myTank != null)
        {
            Vector3 direction = Tank3D.myTank.transform.position - this.transform.position;
            direction.Normalize();
            this.cannonDirect = direction;

            RaycastHit hit;
            // Range is capped at 2000 units; a miss or any non-player hit sets rotateArround so
            // Tower.Update spins the cannon.
            if(Physics.Raycast(this.cannonPart.transform.position, direction, out hit, 2000f, layerInt))
            {
                // Random.Range(0, FIRE_RATE) is always below FIRE_RATE, so this test depends only on
                // the tag.
                if (hit.collider.tag == "MyTank" && Random.Range(0, FIRE_RATE) < FIRE_RATE)
                {
                    IsWaitToFire = true;
                    Fire(direction.normalized);
                    this.rotateArround = false;
                }else
                {
                    this.rotateArround = true;
                }
            }
            else
            {
                this.rotateArround = true;
            }
        }
    }
}
