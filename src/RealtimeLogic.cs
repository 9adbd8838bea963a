/// <summary>
/// Applies realtime game events to OnlineTanker records held by TankOnline, and sends the local
/// player's own direction, position, fire and hit reports. Direction, position and fire packets
/// arrive and leave over UDP. Death, respawn and hit-result packets arrive over TCP, and hit
/// reports are sent over TCP. Handlers only set fields and flags or queue fire data on the tankers.
/// When a position or fire packet names an unknown player, the handler asks the server for that
/// player's info instead of creating a tanker.
/// </summary>
public class RealtimeLogic
{
    private TankOnline tankOnline;

    public RealtimeLogic(TankOnline tankOnline)
    {
        this.tankOnline = tankOnline;
    }


    public void HandlePlayerDirection(byte[] bytes)
    {
        S_DIRECTION directionInfo = NetworkUtils.ByteArrayToStructure<S_DIRECTION>(bytes);

        // Copies of this client's own reports are skipped so they never overwrite the local
        // player's entry.
        if (directionInfo.playerid == TankOnline.instance.myId)
        {
            return;
        }

        OnlineTanker tank = this.tankOnline.GetTankerById(directionInfo.playerid);
        if (tank != null)
        {
            tank.xDirect = directionInfo.xDirect;
            tank.zDirect = directionInfo.zDirect;
        }

    }

    public void HandlePlayerPosition(byte[] bytes)
    {
        S_POSITION position = NetworkUtils.ByteArrayToStructure<S_POSITION>(bytes);

        if (position.playerid == TankOnline.instance.myId)
        {
            return;
        }

        OnlineTanker tank = tankOnline.GetTankerById(position.playerid);
        if (tank != null)
        {
            // Out-of-order datagrams are dropped: with a stored requestTime of 100, a packet
            // stamped 90 or 100 is ignored and one stamped 110 is applied.
            if (tank.requestTime < position.requestTime)
            {
                tank.xAxis = position.x;
                tank.zAxis = position.z;
                tank.willUpdatePosition = true;
                tank.requestTime = position.requestTime;
            }
        }
        else
        {
            // The tanker is added later by HandleReveivedPlayerInfo when the info reply arrives,
            // so this packet's data is lost and only later packets apply.
            TankOnline.instance.RequestPlayersInfo(position.playerid);
        }
    }

    public void HandleReceiveFire(byte[] bytes)
    {
        S_OK_FIRE_IN fireData = NetworkUtils.ByteArrayToStructure<S_OK_FIRE_IN>(bytes);

        OnlineTanker tanker = tankOnline.GetTankerById(fireData.playerid);
        if (tanker != null)
        {
            // Shots are queued, so several fire packets that arrive before the queue is read are
            // all kept in arrival order.
            tanker.fireData.Enqueue(new FireData()
            {
                xFireDirect = fireData.directX,
                zFireDirect = fireData.directZ,
                fireCannon = fireData.cannonType
            });
        }
        else
        {
            TankOnline.instance.RequestPlayersInfo(fireData.playerid);
        }
    }

    public void HandleReceiveDeath(byte[] bytes)
    {
        S_DEATH death = NetworkUtils.ByteArrayToStructure<S_DEATH>(bytes);

        OnlineTanker deather = this.tankOnline.GetTankerById(death.playerid);
        if (deather != null)
        {
            deather.willDie = true;
            deather.death += 1; // increase death count
            deather.health = 0;
            deather.lastDestroyerId = death.destroyerId;
        }

        // The killer is looked up separately, so the kill is still counted when the dead player is
        // unknown, and the reverse also holds.
        OnlineTanker killer = this.tankOnline.GetTankerById(death.destroyerId);
        if (killer != null)
        {
            killer.kill += 1;// increase kill count
            killer.lastKilledId = death.playerid;
        }
    }

    public void HandleReborn(byte[] bytes)
    {
        S_REBORN reborn = NetworkUtils.ByteArrayToStructure<S_REBORN>(bytes);

        OnlineTanker deather = tankOnline.GetTankerById(reborn.playerid);
        if (deather != null)
        {
            // willDie is cleared and willReborn is set, so a respawn that follows a death replaces
            // the pending death state on that tanker.
            deather.willDie = false;
            deather.willReborn = true;
            deather.rebornX = reborn.posX;
            deather.rebornZ = reborn.posZ;
        }
    }

    public void HandleHitResult(byte[] bytes)
    {
        S_HIT_RESULT hitResult = NetworkUtils.ByteArrayToStructure<S_HIT_RESULT>(bytes);

        OnlineTanker deather = this.tankOnline.GetTankerById(hitResult.playerid);
        if (deather != null)
        {
            deather.health = hitResult.health;
        }
    }
    //-------------------------------------------------------------------------------

    public void SendMyDirection(float x, float z)
    {
        S_DIRECTION pos;
        pos.playerid = tankOnline.myId;
        pos.xDirect = x;
        pos.zDirect = z;

        byte[] bytes = NetworkUtils.StructureToByteArray((byte)RequestType.REQ_MY_DIRECTION, pos);
        this.tankOnline.udp.Send(bytes);
    }

    public void SendMyPosition(float x, float z, ulong requestTime)
    {
        //Send my tank
        S_POSITION pos;
        pos.playerid = tankOnline.myId;
        pos.x = x;
        pos.z = z;
        // Receivers apply a position only if its requestTime is greater than the last one they
        // applied, so callers must raise this value with each send.
        pos.requestTime = requestTime;

        byte[] bytes = NetworkUtils.StructureToByteArray((byte)RequestType.REQ_MY_POSITION, pos);
        this.tankOnline.udp.Send(bytes);
    }

    public void SendMyFire(float x, float z)
    {
        S_WANT_TO_FIRE_OUT pos;
        pos.playerid = tankOnline.myId;
        pos.directX = x;
        pos.directZ = z;

        byte[] bytes = NetworkUtils.StructureToByteArray((byte)RequestType.S_WANT_TO_FIRE, pos);
        this.tankOnline.udp.Send(bytes);
    }

    public void SendMyHit(byte damage, uint firerId)
    {
        S_HIT hitValue;
        hitValue.playerid = tankOnline.myId;
        hitValue.destroyerId = firerId;
        hitValue.damage = damage;


        byte[] bytes = NetworkUtils.StructureToByteArray((byte)RequestType.S_HIT, hitValue);
        // Unlike the other sends in this class, hit reports go over TCP rather than UDP.
        this.tankOnline.tcp.Send(bytes);
    }


    //-------------------------------------------------------------------------------
}
