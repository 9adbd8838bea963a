/*
 * Runs a heavier enemy that fires a Fly_Cannon: Start sets its stats and cannon before Init, and
 * each physics step moves along the chosen heading, may re-roll it, and may fire at the player
 * with no line-of-sight check.
 */
using UnityEngine;
using PathologicalGames;
/// <summary>
/// Giant tank: shoot with "Fly cannon" tank AI has level.
/// </summary>
public class GiantTank : BaseTank
{
    protected int TURN_RATE = 10;
    protected int FIRE_RATE = 30;
    protected int STAND_RATE = 30;

    // Use this for initialization
    void Start()
    {
        AILevel = 1;
        heart = 5;
        speed = 0.6f;
        scoreDestroyed = 300;
        cannonType = CannonType.Fly_Cannon;
        Init();
        Turn();
    } //fun


    // Update is called once per frame
    protected void FixedUpdate()
    {
        Move(movingDirect.x, movingDirect.z);

        if (Random.Range(0, 1000) < TURN_RATE)
        {
            Turn();
        }
        if (Tank3D.myTank != null && Random.Range(0, 100) < FIRE_RATE)
        {
            Vector3 dir = Tank3D.myTank.transform.position - transform.position;
            // The player's position is passed as the target because BaseTank.Fire sends Fly_Cannon
            // shots to FireTarget rather than along the direction; each shot still needs a free
            // slot in firedNumber.
            Fire(dir.normalized, false, Tank3D.myTank.transform.position);
        }
    } //heart

    protected void Turn()
    {
        StopMove();
        float xAxis = Random.Range(-1.0f, 1.0f);
        float zAxis = Random.Range(-1.0f, 1.0f);

        if (Random.Range(0, 100) < STAND_RATE)
        {
            movingDirect = Vector3.zero;
        }
        else
        {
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
