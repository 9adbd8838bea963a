/*
 * The local player's tank in online play. It registers with the network listener, builds its
 * OnlineTanker record from tank data and upgrades, and stays hidden until SpawnAndStartGame places
 * it. After that, Update sends its position, replays queued shots from onlineData, and reacts to
 * the death flag and kill count held in that same record.
 */
using UnityEngine;
using PathologicalGames;

public class OnlineMyTank : MyTank
{
    [HideInInspector]
    public OnlineTanker onlineData;
    private Vector3 lastPositionSent;
    private ushort currentKill;
    private bool isFirstLauch = true;
    
    protected void Awake()
    {
        base.Awake();
        // Registration happens in Awake, before this tank's own Start requests a spawn.
        GameNetworkListener.instance.myTank = this;
    }

    protected void Start ()
    {
        base.Start();
        float speed = tankDataModel.speed;
        byte heart = tankDataModel.heart;
        byte cannonTypeByte = NetworkUtils.CannonTypeToByte(tankDataModel.cannon);

        onlineData = new OnlineTanker()
        {
            wasRendered = true,
            death = 0,
            kill = 0,
            playerName = TankOnline.instance.myName,
            id = TankOnline.instance.myId,
            tankType = tankDataModel.tankId,
            speed = speed,
            maxHealth = heart,
            health = heart,
            cannonType = cannonTypeByte,
            xAxis = this.transform.position.x,
            zAxis = this.transform.position.z,
            willUpdatePosition = false,
            countryCode = TankOnline.instance.currentLocale
        };

        // Upgrades raise the stats sent: high speed adds 0.2 to speed, and extra health adds 2 to
        // both max and current health, so a heart of 3 becomes 5.
        if (UserData.instance.IsHighSpeed)
        {
            this.onlineData.speed += 0.2f;
        }

        if (UserData.instance.IsExtraHealth)
        {
            this.onlineData.maxHealth += 2;
            this.onlineData.health += 2;
        }

        TankOnline.instance.TankList.Add(onlineData);
        
        lastPositionSent = Vector3.zero;

        // The tank and joystick stay hidden until SpawnAndStartGame runs.
        gameObject.SetActive(false);
        JoystickController.instance.joystick.visible = false;

        TankOnline.instance.RequestFirstSpawn();
    }

    public void SpawnAndStartGame()
    {
        // The spawn point comes from onlineData.xAxis and zAxis, keeping the current height.
        this.transform.position = new Vector3(this.onlineData.xAxis, this.transform.position.y, this.onlineData.zAxis);
        gameObject.SetActive(true);
        JoystickController.instance.joystick.visible = true;
        TankOnline.instance.SendMyInfo(this.transform.position.x, 
                             this.transform.position.z, 
                             this.onlineData.speed, 
                             this.onlineData.maxHealth,
                             this.tankDataModel.tankId, 
                             this.onlineData.cannonType
        );
        // Clearing the flag enables Update's network work; before that, Update returns at once.
        isFirstLauch = false;
    }
	
	void Update ()
    {
        if(isFirstLauch) return;

        // Position is sent only when it has changed; requestTime is pre-incremented, so each send
        // carries a number one higher than the last. Starting from Vector3.zero means the first
        // frame after spawn sends unless the tank sits at the origin.
        if (lastPositionSent != this.transform.position)
        {
            lastPositionSent = this.transform.position;
            TankOnline.instance.SendMyPosition(this.transform.position.x, this.transform.position.z, ++this.onlineData.requestTime);
        }
	  
        // At most one queued shot is replayed per frame; a different cannon type swaps in that
        // cannon's data first.
        if (this.onlineData.fireData.Count > 0)
        {
            FireData firedData = this.onlineData.fireData.Dequeue();
            CannonType firedCannon = NetworkUtils.ByteToCannonType(firedData.fireCannon);

            if(this.cannonType != firedCannon)
            {
                this.cannonType = firedCannon;
                this.cannonData = Tank3D.allCannonData[this.cannonType.ToString()];
            }

            this.Fire(new Vector3(firedData.xFireDirect, 0, firedData.zFireDirect), true, new Vector3(firedData.xFireDirect, 0, firedData.zFireDirect), TankOnline.instance.myId);
        }
        
        if(this.onlineData.willDie)
        {
            SmoothFollowCam.instance.VibrateCamera(1);
            SpawnPool pool = PoolManager.Pools["Cannon"];
            Transform bodyTankExp = pool.Spawn("TankExplode");

            bodyTankExp.position = new Vector3(this.transform.position.x, 0, this.transform.position.z);
            JoystickController.instance.joystick.visible = false;
            this.StopMove();
            gameObject.SetActive(false);

            RebornEffectText.instance.StartEffect();
            AnalysticManager.instance.SendEventHit(AnalysticCategory.Online, "Death", "Death");
        }
        
        // Kills are announced one per frame until currentKill catches up, so two kills arriving
        // together show over two frames.
        if(currentKill < this.onlineData.kill)
        {
            currentKill++;
            DestroyMsgEffectText.instance.StartEffect(TankOnline.instance.GetTankerById(this.onlineData.lastKilledId).playerName);
        }

        HUDController.instance.UpdateHeart(this.onlineData.health);
        base.Update();
	}


    public void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.collider.gameObject.layer == LayerMask.NameToLayer("ItsCannon"))
        {
            BaseCannon cannon = hit.collider.gameObject.GetComponent<BaseCannon>();

            if (cannon != null && cannon.cannonType == CannonType.Trap_Cannon)
            {
                byte damaged = cannon.cannonData.damage;
                cannon.HitWallAndDestroyImmediate();

                // Trap hits are reported through SendMyHit with the trap's damage, while firerId
                // keeps its default 0.
                this.SendHittingByCannon(transform.position, damaged, CannonType.Trap_Cannon);
            }
        }
    }

    public override void SendHittingByCannon(Vector3 point, byte damage = 1, CannonType cannon = CannonType.Default_Cannon, uint firerId = 0)
    {
        // Hits are only passed on through SendMyHit; point and cannon are not used here.
        TankOnline.instance.SendMyHit(damage, firerId);
    }

    private void OnDisable()
    {
        // Resets fire state on disable so the tank starts clean when spawned again; firedNumber
        // keeps its length.
        IsWaitToFire = false;
        WasWaitedToFire = false;
        firedNumber = new bool[firedNumber.Length];
        currFire = 0;
    }
}
