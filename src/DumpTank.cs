/*
 * Runs a simple random-walk enemy: Start sets its stats before Init, and each physics step passes
 * the chosen heading to Move, may re-roll it, and may fire along a ray to the player; collisions
 * re-roll the heading too.
 */
using UnityEngine;
public class DumpTank : BaseTank
{
	protected int TURN_RATE = 10;
	protected int FIRE_RATE = 40;
	protected int STAND_RATE = 30;

	// Use this for initialization
	void Start ()
	{
		AILevel = 1;
		heart = 1;
		speed = 0.7f;
		scoreDestroyed = 100;
		cannonType = CannonType.Default_Cannon;
		
		Init();
		Turn();
	} //fun
	// Update is called once per frame
	protected void FixedUpdate ()
	{
		Move(movingDirect.x, movingDirect.z);
		
		// Random.Range(0, 1000) returns 0 to 999, so a TURN_RATE of 10 gives about a 1% chance per
		// step.
		if (Random.Range(0, 1000) < TURN_RATE)
		{
			Turn();
		}
		
		if (Tank3D.myTank != null)
		{
			Vector3 dir = Tank3D.myTank.transform.position - transform.position;

            RaycastHit info;
            if(Physics.Raycast(transform.position, dir, out info))
            {
                if (info.collider.tag == "MyTank" || info.collider.tag == "ColorWall")
                {
                    if (Random.Range(0,100) < FIRE_RATE)
                    {
                        
                        Fire(dir.normalized);
                    }
                }
            }
		}
	} //heart
	
	protected void Turn ()
	{
		StopMove ();
		
		// Draws of 0 to 99 against a STAND_RATE of 30 leave the tank standing still about 30% of
		// the time.
		if (Random.Range(0, 100) < STAND_RATE)
		{
			movingDirect = Vector3.zero;
		}
		else
		{
			float xAxis = Random.Range(-1.0f, 1.0f);
			float zAxis = Random.Range(-1.0f, 1.0f);
            
			movingDirect = new Vector3(xAxis, 0, zAxis);
			movingDirect.Normalize();
		}
	} //fri
	
	public void OnControllerColliderHit(ControllerColliderHit hit) {
		
		Turn();
	} //fun
	
	public void OnCollisionEnter(Collision colli)
	{
		Turn();
	}
} //cls
