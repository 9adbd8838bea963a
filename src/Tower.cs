/*
 * Base for stationary enemy turrets: stats come from inspector fields, FixedUpdate casts a ray
 * from the cannon toward the player tank, and Update either spins the cannon or turns it toward
 * the player, depending on the rotateArround flag that the ray sets.
 */
using UnityEngine;

public class Tower : BaseTank 
{
    protected const int FIRE_RATE = 100;
    public byte heartAmount;
    public CannonType towerCannon;
    public int score;
    protected bool rotateArround;

	void Start () 
	{
        this.AILevel = 0;
        this.heart = this.heartAmount;
        this.speed = 0;
        this.scoreDestroyed = this.score;
        this.cannonType = this.towerCannon;
        this.Init();

        this.cannonData.number = 1;
        this.firedNumber = new bool[1];
	}

    protected void FixedUpdate()
    {
        if(Tank3D.myTank != null)
        {
            Vector3 direction = Tank3D.myTank.transform.position - this.transform.position;
            direction.Normalize();
            this.cannonDirect = direction;

            RaycastHit hit;
            // The ray has no mask or range limit, so any collider in between blocks the shot;
            // Random.Range(0, FIRE_RATE) excludes its upper bound, so the random test always
            // passes.
            if (Physics.Raycast(this.cannonPart.transform.position, direction, out hit))
            {
                if (hit.collider.tag == "MyTank" && Random.Range(0, FIRE_RATE) < FIRE_RATE)
                {
                    this.Fire(direction.normalized);
                    this.rotateArround = false;
                }
                else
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

    protected void Update()
    {
        if (this.rotateArround)
        {
            // Idle sweep of one degree per frame around y.
            this.cannonPart.transform.Rotate(new Vector3(0, 1, 0));
        }
        else if(Tank3D.myTank != null)
        {
            Vector3 direction = Tank3D.myTank.transform.position - this.transform.position;
            direction.Normalize();
            Vector3 directionY = new Vector3(direction.x, 0, direction.z);

            // Yaw is measured from +z: direction (1, 0, 0) gives 90 and (-1, 0, 0) gives -90 after
            // the sign flip, since Vector3.Angle alone only returns 0 to 180.
            float angleBetween = Vector3.Angle(new Vector3(0, 0, 1), directionY);
            if (direction.x < 0)
            {
                angleBetween = -angleBetween;
            }

            this.cannonDirect = new Vector3(0, angleBetween, 0);

            // LerpAngle takes the short way around 360, closing 10 * deltaTime of the gap per
            // frame.
            float cannonDirY = Mathf.LerpAngle(this.cannonPart.transform.eulerAngles.y, this.cannonDirect.y, 10f * Time.deltaTime);
            this.cannonPart.transform.eulerAngles = new Vector3(0, cannonDirY, 0);
        }
	}
}
