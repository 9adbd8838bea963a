/*
 * A remote player's tank driven entirely by its OnlineTanker record: each frame it faces and
 * glides toward the network position and replays one queued shot, and on death it explodes, hides
 * and posts a kill message.
 */
using UnityEngine;
using PathologicalGames;

public class OnlineTankController : BaseTank
{
    [HideInInspector]
    public OnlineTanker onlineData;
    public uint playerId { get; set; }
    
    void Start()
    {
        this.heart = this.onlineData.maxHealth;
        this.speed = this.onlineData.speed;
        this.cannonType = NetworkUtils.ByteToCannonType(this.onlineData.cannonType);
        this.Init();
        // Shot slots are sized by numberMe, and delayItTank copies delay, here and again whenever
        // the cannon type changes.
        this.firedNumber = new bool[this.cannonData.numberMe];
        this.cannonData.delayItTank = this.cannonData.delay;
    }

	protected void Update ()
    {
        Vector3 direction = new Vector3(this.onlineData.xAxis - this.transform.position.x, 0, this.onlineData.zAxis - this.transform.position.z);
        // Heading is the angle from +z with the sign taken from x, so a target directly in +x
        // gives 90 and one in -x gives -90.
        float angleBetween = Vector3.Angle(new Vector3(0, 0, 1), direction);
        if(this.onlineData.xAxis < this.transform.position.x)
        {
            angleBetween = -angleBetween;
        }

        this.bodyDirect = new Vector3(0, angleBetween, 0);

        base.Update();
        // Moves 10% of the remaining gap each frame with y pinned at 0; a tank 10 units away is 9
        // away on the next frame.
        this.transform.position = new Vector3(Mathf.Lerp(this.transform.position.x, this.onlineData.xAxis, 0.1f), 0, Mathf.Lerp(this.transform.position.z, this.onlineData.zAxis, 0.1f));

        if (this.onlineData.fireData.Count > 0)
        {
            FireData firedData = this.onlineData.fireData.Dequeue();
            CannonType firedCannon = NetworkUtils.ByteToCannonType(firedData.fireCannon);
            
            if (this.cannonType != firedCannon)
            {
                this.cannonType = firedCannon;
                this.cannonData = Tank3D.allCannonData[this.cannonType.ToString()];
                this.cannonData.delayItTank = this.cannonData.delay;
            }

            // false and the remote tank's id are passed where the local tank passes true and its
            // own id.
            this.Fire(new Vector3(firedData.xFireDirect, 0, firedData.zFireDirect), false, new Vector3(firedData.xFireDirect, 0, firedData.zFireDirect), this.onlineData.id);
        }


        if (this.onlineData.willDie)
        {
            SmoothFollowCam.instance.VibrateCamera(1);
            SpawnPool pool = PoolManager.Pools["Cannon"];
            Transform bodyTankExp = pool.Spawn("TankExplode");

            bodyTankExp.position = new Vector3(this.transform.position.x, 0, this.transform.position.z);
            this.StopMove();
            gameObject.SetActive(false);

            // The message pairs the destroyer's name and the victim's name around the localized,
            // lower-cased "kill" string.
            string msgStr = "[<b>" + TankOnline.instance.GetTankerById(this.onlineData.lastDestroyerId).playerName + "</b>] <color=\"red\"> " + LanguageManager.instance.GetStringByKey("kill").ToLower() + " </color>[<b>" + this.onlineData.playerName + "</b>]";

            GameMsgText.instance.PushMsg(msgStr);
            AnalysticManager.instance.SendEventHit(AnalysticCategory.Online, "Kill", "Kill");
        }
	}

    /// <summary>
    /// Empty: hits on remote tanks are not reported from this client.
    /// </summary>
    public override void SendHittingByCannon(Vector3 point, byte damage = 1, CannonType cannon = CannonType.Default_Cannon, uint firerId = 0)
    {
    }

    private void OnDisable()
    {
        IsWaitToFire = false;
        WasWaitedToFire = false;
        firedNumber = new bool[firedNumber.Length];
        currFire = 0;
    }
}
