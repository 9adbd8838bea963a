/*
 * Drives a stronger enemy that keeps DumpTank's fields but adds its own Turn and physics step.
 * Each step it may fire a delayed laser along a clear ray to the player, then moves, may re-roll
 * its heading, and dodges when a sphere cast toward the player meets one of the player's shots.
 * The isAvoidedCannon flag, which a coroutine clears, holds a dodge heading for 1.5 s by pausing
 * both the random turns and any new dodge checks.
 */
using UnityEngine;
using System.Collections;

public class IntelliTank : DumpTank
{
    protected int FOLLOW_RATE = -1;
    private bool mustGoFar;
    private bool isAvoidedCannon;
    // Use this for initialization
    void Start()
    {
        AILevel = 3;
        heart = 6;
        speed = 1.8f;
        scoreDestroyed = 400;
        cannonType = CannonType.Laser_Cannon;

        TURN_RATE = 40;
        FIRE_RATE = 95;
        // STAND_RATE and FOLLOW_RATE of -1 are never greater than a draw of 0 to 99, so
        // Turn(false) neither stops nor follows and always picks a random heading.
        STAND_RATE = -1;

        Init();
        Turn(false);
    } //fun


    // Update is called once per frame
    void FixedUpdate()
    {

        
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
                        IsWaitToFire = true;
                        Fire(dir.normalized);
                    }
                }
            }
        }
        Move(movingDirect.x, movingDirect.z);
        if (Random.Range(0, 1000) < TURN_RATE && !isAvoidedCannon)
        {
            Turn(false);
        }

        if (!isAvoidedCannon && Tank3D.myTank != null)
        {
            //WALL > tank > backward > dump away --> use dump
            RaycastHit[] hits = Physics.SphereCastAll(transform.position, 40, Tank3D.myTank.transform.position - transform.position);
            foreach (RaycastHit hit in hits)
            {
                //detect bullet
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("MyCannon"))
                {
                    float xAxis = Random.Range(-1.0f, 1.0f);
                    float zAxis = Random.Range(-1.0f, 1.0f);
                    movingDirect = new Vector3(xAxis, 0, zAxis);
                    movingDirect.Normalize();
                    // Once the flag is set, only the collision callbacks can change this heading
                    // until the coroutine clears it.
                    isAvoidedCannon = true;
                    StartCoroutine(_WaitToResumeCheckCannon());
                    break;
                }
            }
        }
        
    } //fri

    IEnumerator _WaitToResumeCheckCannon()
    {
        yield return new WaitForSeconds(1.5f);
        isAvoidedCannon = false;
    } //fri

    protected void Turn(bool mustTurn = false)
    {
        StopMove();
        // With no player tank only StopMove runs, and movingDirect keeps its old value, so the
        // next step resumes that heading.
        if (Tank3D.myTank != null)
        {
            if (mustTurn)
            {
                float xAxis = Random.Range(-1.0f, 1.0f);
                float zAxis = Random.Range(-1.0f, 1.0f);

                movingDirect = new Vector3(xAxis, 0, zAxis);
                movingDirect.Normalize();
            }
            else
            {
                Vector3 dir = Tank3D.myTank.transform.position - transform.position;

                if (Random.Range(0, 100) < STAND_RATE)
                {
                    movingDirect = Vector3.zero;
                }
                else if (Random.Range(0, 100) < FOLLOW_RATE && !mustGoFar)
                {
                    movingDirect = dir.normalized;
                }
                else
                {
                    float xAxis = Random.Range(-1.0f, 1.0f);
                    float zAxis = Random.Range(-1.0f, 1.0f);

                    movingDirect = new Vector3(xAxis, 0, zAxis);
                    movingDirect.Normalize();

                }

            }

        }

    } //fri

    public void OnControllerColliderHit(ControllerColliderHit hit)
    {

        Turn(false);
    } //fun

    public void OnCollisionEnter(Collision colli)
    {
        Turn(true);
    }
} //cls
