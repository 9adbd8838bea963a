/*
 * Reuses DumpTank's random walk and turning with a Laser_Cannon, more standing (60%) and a 90%
 * fire chance, and replaces the physics step so that each shot is delayed.
 */
using UnityEngine;

public class HyperTank : DumpTank
{
    // Use this for initialization
    void Start()
    {
        AILevel = 1;
        heart = 2;
        speed = 0.8f;
        scoreDestroyed = 350;
        cannonType = CannonType.Laser_Cannon;
        TURN_RATE = 10;
        FIRE_RATE = 90;
        STAND_RATE = 60;

        Init();
        Turn();
    } //fun

    // Update is called once per frame
    protected new void FixedUpdate()
    {
        Move(movingDirect.x, movingDirect.z);

        if (Random.Range(0, 1000) < TURN_RATE)
        {
            Turn();
        }

        if (Tank3D.myTank != null)
        {
            RaycastHit hit;
            Vector3 dir = Tank3D.myTank.transform.position - transform.position;
            if (Physics.Raycast(transform.position, dir, out hit))
            {
                if (hit.collider.tag == "MyTank" || hit.collider.tag == "ColorWall")
                {
                    if (Random.Range(0, 100) < FIRE_RATE)
                    {
                        // Setting IsWaitToFire makes BaseTank.Fire start one 0.35 s coroutine
                        // instead of firing at once; WasWaitedToFire stops later calls from
                        // stacking more coroutines until that shot goes off.
                        IsWaitToFire = true;
                        Fire(dir.normalized);
                    }
                }
            }
        }
    } //heart
} //cls
