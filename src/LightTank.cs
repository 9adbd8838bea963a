/*
 * Drives a fast enemy derived straight from BaseTank. Each physics step it fires along a ray to
 * the player when the first hit is the player or a ColorWall, then moves along its heading and
 * re-rolls it with a 4% chance. Turn(false) either heads straight at the player or picks a random
 * direction, while physics collisions force the random one.
 */
using UnityEngine;

public class LightTank : BaseTank
{
    protected int TURN_RATE = 40;
    protected int FIRE_RATE = 100;
    protected int STAND_RATE = -1;
    protected int FOLLOW_RATE = 50;
    private bool mustGoFar;
    // Use this for initialization
    void Start()
    {
        AILevel = 2;
        heart = 1;
        speed = 1.5f;
        scoreDestroyed = 200;
        cannonType = CannonType.Default_Cannon;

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
                    // A FIRE_RATE of 100 beats every draw of 0 to 99, so the tank tries to fire on
                    // every step with a clear ray; real shots are limited by BaseTank's
                    // firedNumber slots, each freed after a cannonData delay.
                    if (Random.Range(0, 100) < FIRE_RATE)
                    {
                        Fire(dir.normalized);
                    }
                }
            }


            
        }
        Move(movingDirect.x, movingDirect.z);
        if (Random.Range(0, 1000) < TURN_RATE)
        {
            Turn(false);
        }


    } //fun

    protected void Turn(bool mustTurn = false)
    {
        StopMove();
        // Without a player tank, movingDirect is left unchanged.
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
