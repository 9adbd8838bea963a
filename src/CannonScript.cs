/*
 * Implements pooled projectile behaviours for a tank game: an abstract base moves a fired shell
 * each physics step and routes its collisions, and subclasses change speed, path, spread or hit
 * handling. A shell is spawned from the "Cannon" pool and set up by its owner (isMyCannon,
 * firerId, colour). It is then started with Fire or FireTarget, which call the OnBeforeFire hook
 * before isFired turns on movement. Contacts with the opposing tank's tag go to HitTank, which
 * reports damage to that tank, while other non-floor contacts go to each subclass's HitContact.
 * Most ending paths call Reset, which reloads cannonData by the shell's type name, and then
 * despawn the shell, sometimes after the hit sound's length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;

public abstract class BaseCannon : MonoBehaviour
{
    /// <summary>
    /// True for shells fired by the local player's tank. When true the target tag is "tank", when
    /// false it is "MyTank", and the spawning subclasses use it to pick the layer of their copies.
    /// </summary>
    public bool isMyCannon { get; set; }

    /// <summary>
    /// Per-type tuning reloaded by Reset from Tank3D.allCannonData. trigger and reflect are counted
    /// down during flight, while damage, followTime and trapTime are read by subclasses.
    /// </summary>
    public CannonData cannonData;
    /// <summary>
    /// Fire stores a unit per-step displacement here, but FireTarget stores a target position,
    /// which FlyCannon and TrapCannon read as their landing point.
    /// </summary>
    public Vector3 cannonDirect { get; set; }
    public TrailRenderer trail;
    public AudioSource audio;
    /// <summary>
    /// Gates movement and collision handling, so a pooled shell that has not been fired ignores
    /// contacts in OnCollisionEnter.
    /// </summary>
    protected bool isFired = false;
    abstract protected void HitContact(Collision colli);
    /// <summary>
    /// Its enum name is the key into Tank3D.allCannonData and the pool prefab name used when a
    /// subclass spawns copies of itself. Most subclasses overwrite it in Awake.
    /// </summary>
    public CannonType cannonType = CannonType.Reflect_Level1;

    [HideInInspector]
    public uint firerId;

    /// <summary>
    /// Runs on each respawn from the pool: it resets state and turns back on the renderers a hit
    /// had hidden, skipping any whose name contains "Trail".
    /// </summary>
    protected void OnEnable()
    {
        this.Reset();
        Renderer[] rs = this.GetComponentsInChildren<Renderer>();
        foreach(Renderer r in rs)
        {
            if (r.name.Contains("Trail"))
            {
                continue;
            }
            r.enabled = true;
        }
    }
    /// <summary>
    /// The lookup uses the type's name, so CannonType.Reflect_Level1 reads the "Reflect_Level1"
    /// entry. Clearing isFired stops movement until the next Fire.
    /// </summary>
    virtual protected void Reset()
    {
        this.isFired = false;
        this.cannonData = Tank3D.allCannonData [cannonType.ToString()];
        this.cannonDirect = Vector3.zero;
    }


    /// <summary>
    /// Normalising makes a straight shell move one unit per FixedUpdate before any subclass
    /// multiplier. OnBeforeFire runs before isFired is set, so hooks can reposition the shell or
    /// read cannonDirect before the first step.
    /// </summary>
    public void Fire(Vector3 direct)
    {
        this.cannonDirect = direct.normalized;
        OnBeforeFire();
        this.isFired = true;
    }

    /// <summary>
    /// The target is stored without normalising, so the base FixedUpdate would translate by the
    /// whole vector each step; this suits subclasses that read cannonDirect as an end point.
    /// </summary>
    public void FireTarget(Vector3 target)
    {
        this.cannonDirect = target;
        OnBeforeFire();
        this.isFired = true;
    }
    public void FixedUpdate()
    {
        if (isFired)
        {
            // Translate without a Space argument moves in local space, so the step is applied
            // relative to the shell's own rotation.
            this.transform.Translate(this.cannonDirect);
        }
    }

    virtual protected void OnBeforeFire()
    {
        
    }
    virtual protected void OnAfterCannonHit()
    {
    }
    
    /// <summary>
    /// Contacts before firing are ignored. A local player's shell that reaches an opposing tank
    /// also adds to Tank3D.myCannonFiringTimeTarget, and any collider except the "Plane" floor goes
    /// to the subclass's HitContact.
    /// </summary>
    public void OnCollisionEnter(Collision colli)
    {
        if (!this.isFired)
        {
            return;
        }
        if((this.isMyCannon && colli.collider.tag == "tank") || (!this.isMyCannon && colli.collider.tag == "MyTank"))
        {
            HitTank(colli.collider.gameObject.GetComponent<BaseTank>(), colli);
            if(isMyCannon)
            {
                Tank3D.myCannonFiringTimeTarget++;
            }
        }
        else if (colli.collider.tag != "Plane")
        {
            HitContact(colli);
        }
    }

    /// <summary>
    /// The shell is retired when no trigger count is left or the tank has more heart than the
    /// damage; otherwise one trigger is spent and the shell flies on. Example: with trigger 1,
    /// damage 3 and heart 2, trigger drops to 0 and the shell passes; a later hit on heart 5
    /// retires it. The damage report is sent in both cases.
    /// </summary>
    protected void HitTank(BaseTank tank,Collision colli)
    {
        if (this.cannonData.trigger <= 0 || tank.heart > this.cannonData.damage)
        {
            this.Reset();
            SpawnPool pool = PoolManager.Pools["Cannon"];
            Renderer[] rs = this.GetComponentsInChildren<Renderer>();
            foreach(Renderer r in rs)
            {
                if (r.name.Contains("Trail"))
                {
                    continue;
                }
                r.enabled = false;
            }
            // The hidden shell stays in the scene for the hit sound's length before returning to
            // the pool.
            pool.Despawn(this.transform, audio.clip.length);
        }
        else
        {
            this.cannonData.trigger--;
        }
        
        tank.SendHittingByCannon(colli, this.cannonData.damage, this.cannonType, this.firerId);
    }
    /// <summary>
    /// Ends an arc shell where it lands: it despawns at once and spawns "TankExplode" at its
    /// position flattened to y = 0.
    /// </summary>
    protected void HitPlane()
    {
        this.Reset();
        SpawnPool pool = PoolManager.Pools["Cannon"];
        pool.Despawn(this.transform);
        Transform end = pool.Spawn("TankExplode");
        end.transform.position = new Vector3(this.transform.position.x, 0, this.transform.position.z);
    }
    /// <summary>
    /// The end effect goes to the first contact point when the collision has one, otherwise to the
    /// shell's position. Pierce_Cannon swaps in "TankExplode".
    /// </summary>
    public void HitWall(Collision colli=null)
    {
        this.Reset();
        SpawnPool pool = PoolManager.Pools["Cannon"];
        var effName = "CannonFireEndEffect";
        if (this.cannonType == CannonType.Pierce_Cannon)
        {
            effName = "TankExplode";
        }
        Transform end = pool.Spawn(effName);
        if (colli != null && colli.contacts.Length > 0)
        {
            end.position = colli.contacts[0].point;
        }else
        {
            end.position = this.transform.position;
        }

        Renderer[] rs = this.GetComponentsInChildren<Renderer>();
        foreach(Renderer r in rs)
        {
            if(r.name.Contains("Trail"))
            {
                continue;
            }
            r.enabled = false;
        }
        pool.Despawn(this.transform, audio.clip.length);

        // Lets subclasses stop their own timers once the despawn is scheduled; FollowCannon stops
        // its lifetime coroutine here.
        this.OnAfterCannonHit();
    }
    /// <summary>
    /// Same effect choice as HitWall, but placed at the shell's own position and with no despawn
    /// delay. It is used for "ColorWall" contacts and when a trap expires.
    /// </summary>
    public void HitWallNoDelay()
    {
        this.Reset();
        SpawnPool pool = PoolManager.Pools["Cannon"];
        var effName = "CannonFireEndEffect";
        if (this.cannonType == CannonType.Pierce_Cannon)
        {
            effName = "TankExplode";
        }
        Transform end = pool.Spawn(effName);
        end.position = this.transform.position;
        pool.Despawn(this.transform);

        this.OnAfterCannonHit();
    }
    /// <summary>
    /// Removes the shell with no effect, but still runs the cleanup hook.
    /// </summary>
    public void HitWallAndDestroyImmediate()
    {
        this.Reset();
        SpawnPool pool = PoolManager.Pools["Cannon"];
        pool.Despawn(this.transform);

        this.OnAfterCannonHit();
    }
    /// <summary>
    /// Spawning subclasses copy the parent's trail colour onto their copies through this;
    /// LaserCannon overrides it to tint its line instead.
    /// </summary>
    public virtual void UpdateColorTrail(Color color)
    {
        if(this.trail != null)
        {
            this.trail.material.color = color;
        }
    }
    /// <summary>
    /// Ends the shell at once on any physics step in which one of its contacts is a
    /// "ColorWall"-tagged collider. Unlike OnCollisionEnter, this has no isFired check.
    /// </summary>
    private void OnCollisionStay(Collision collisionInfo)
    {
        foreach (ContactPoint contact in collisionInfo.contacts)
        {
            if(contact.otherCollider.gameObject.tag == "ColorWall")
            {
                this.HitWallNoDelay();
                break;
            }
        }
    }
}

/// <summary>
/// Straight shell that breaks boxes and bounces off other surfaces while cannonData.reflect lasts.
/// </summary>
public class DefaultCannon : BaseCannon
{
    void Awake()
    {
        this.cannonType = CannonType.Default_Cannon;
    }
    /// <summary>
    /// Boxes take one point of break and end the shell. Other surfaces reflect it while reflect is
    /// above zero: with reflect 2 the first two wall hits bounce and the third ends it through
    /// HitWall.
    /// </summary>
    protected override void HitContact(Collision colli)
    {
        if (colli.collider.gameObject.tag == "Box")
        {
            WoodBox box = colli.collider.GetComponent<WoodBox>();
            box.MakeBreak(1);
            this.HitWall(colli);
        }
        else if (this.cannonData.reflect > 0)
        {
            this.cannonData.reflect--;
            // With no contact points a bounce is still spent, but the direction is kept.
            if (colli.contacts.Length > 0)
            {
                
                Vector3 hitNormal = colli.contacts[0].normal;
                Vector3 afterVelocity = Vector3.Reflect(this.cannonDirect, hitNormal);
                afterVelocity.Normalize();
                // y is dropped after normalising, so an upward-tilted reflection leaves a flat
                // vector shorter than one unit and the shell slows.
                this.cannonDirect = new Vector3(afterVelocity.x, 0, afterVelocity.z);
            }			
        }
        else
        {
            this.HitWall(colli);
        }        
    }
}


public class DoubleCannon : DefaultCannon
{
    [HideInInspector]
    public bool willMultiple = true;

    void Awake()
    {
        this.cannonType = CannonType.Double_Cannon;
    }
    protected override void Reset()
    {
        base.Reset();
        willMultiple = true;
    }
    /// <summary>
    /// The two shells are pushed 1.5 units sideways in opposite directions. The first turns its
    /// direction 90 degrees about the up axis and steps that way, after saving its start point for
    /// the copy. The copy, fired from that point, steps at -90 degrees, so with equal rotations the
    /// pair flies in parallel 3 units apart.
    /// </summary>
    protected override void OnBeforeFire()
    {
        base.OnBeforeFire();
        Vector3 otherStartPoint = this.transform.position;
        
        if (willMultiple)
        {
            var angle = 90f;
            var quad = Quaternion.AngleAxis(angle, Vector3.up);
            Vector3 v = quad * this.cannonDirect;
            v.Normalize();
            v = v * 1.5f;
            this.transform.Translate(v);

            SpawnPool pool = PoolManager.Pools["Cannon"];
            Transform otherCannon = pool.Spawn(this.cannonType.ToString());
            otherCannon.position = otherStartPoint;
            DoubleCannon otherCannonComp = otherCannon.GetComponent<DoubleCannon>();
            otherCannonComp.UpdateColorTrail(this.trail.material.color);
            otherCannonComp.willMultiple = false;
            otherCannonComp.isMyCannon = this.isMyCannon;
            otherCannonComp.firerId = this.firerId;
            // The copy takes its parent's side layer so the layer ignore rules set in InitPhysic
            // apply to it too.
            if (!this.isMyCannon)
            {
                otherCannon.gameObject.layer = LayerMask.NameToLayer("ItsCannon");
            }else
            {
                otherCannon.gameObject.layer = LayerMask.NameToLayer("MyCannon");                
            }
            
            otherCannonComp.Fire(this.cannonDirect);
        }
        else
        {
            var angle = -90f;
            var quad = Quaternion.AngleAxis(angle, Vector3.up);
            Vector3 v = quad * this.cannonDirect;
            v.Normalize();
            v = v * 1.5f;
            this.transform.Translate(v);
        }
    }
}

/// <summary>
/// Lobbed shell that flies an arc from the muzzle to the point given through FireTarget and
/// explodes where it lands.
/// </summary>
public class FlyCannon : DefaultCannon
{
    private Vector3 startPoint;
    private Vector3 endPoint;
    private float startTime = 0;
    private float durationTime = 0;

    void Awake()
    {
        this.cannonType = CannonType.Fly_Cannon;
    }
    /// <summary>
    /// Treats cannonDirect as the landing point at y = 0 and sets the flight time to distance / 50
    /// seconds; a point 100 units away gives 2 seconds.
    /// </summary>
    protected override void OnBeforeFire()
    {
        this.startPoint = this.transform.position;
        this.endPoint = new Vector3(this.cannonDirect.x, 0, this.cannonDirect.z);
        this.startTime = Time.time;
        this.durationTime = Vector3.Distance(this.startPoint, this.endPoint) / 50;
    }
    /// <summary>
    /// Replaces straight movement with a spherical interpolation around a centre 20 units below the
    /// midpoint, so the path bulges upward. u is elapsed time over duration, and at u &gt;= 1
    /// flight stops and HitPlane ends the shell.
    /// </summary>
    public void FixedUpdate()
    {
        if(this.isFired)
        {
            var center = (startPoint + endPoint) * 0.5f;
            center -= new Vector3(0, 20, 0);
            var startRelCenter = startPoint - center;
            var endRelCenter = endPoint - center;
            var u = (Time.time - startTime) / durationTime;
            this.transform.position = Vector3.Slerp(startRelCenter, endRelCenter, u);
            this.transform.position += center;            

            if(u >= 1)
            {
                this.isFired = false;
                this.HitPlane();
            }
        }
    }
    /// <summary>
    /// "Wall" triggers are ignored. The opposing tank takes the damage at the shell's position,
    /// with firer id 0, and a box breaks by the damage; both hide the root renderer and despawn
    /// after the sound. Anything else except the floor ends the shell as a landing.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != "Wall")
        {
            if ((this.isMyCannon && other.tag == "tank") || (!this.isMyCannon && other.tag == "MyTank"))
            {
                this.Reset();
                SpawnPool pool = PoolManager.Pools["Cannon"];
                this.GetComponent<Renderer>().enabled = false;
                pool.Despawn(this.transform, audio.clip.length);
                BaseTank tank = other.GetComponent<BaseTank>();
                tank.SendHittingByCannon(this.transform.position, this.cannonData.damage, 
                    this.cannonType, 0);
                if(this.isMyCannon)
                {
                    Tank3D.myCannonFiringTimeTarget++;
                }
            }
            else if(other.tag == "Box")
            {
                this.Reset();
                SpawnPool pool = PoolManager.Pools["Cannon"];
                this.GetComponent<Renderer>().enabled = false;
                pool.Despawn(this.transform, audio.clip.length);
                var woodBox = other.GetComponent<WoodBox>();
                woodBox.MakeBreak(cannonData.damage);
            }
            else if (other.tag != "Plane")
            {
                this.HitPlane();
            }
        }
    }

    /// <summary>
    /// Also clears the arc, so a reused shell starts with no leftover path.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();
        this.startTime = 0;
        this.startPoint = Vector3.zero;
        this.endPoint = Vector3.zero;
    }
}

/// <summary>
/// Homing shell with a limited lifetime.
/// </summary>
public class FollowCannon : DefaultCannon
{
    void Awake()
    {
        this.cannonType = CannonType.Follow_Cannon;
    }
    void OnEnable()
    {
        // The base reset runs first, so the timer reads followTime from freshly loaded cannonData.
        base.OnEnable();
        StartCoroutine(_WaitToDestroy());
    }


    /// <summary>
    /// Moves two thirds of a unit of direction per step, then picks a target. Enemy shells aim at
    /// the local tank. The player's shells aim at the nearest opposing tank whose ray is not first
    /// blocked by a "Wall"; a ray that hits nothing also counts.
    /// </summary>
    public void FixedUpdate()
    {
        if (isFired)
        {
            this.transform.Translate(this.cannonDirect * 2 / 3);
            // Find Nearest target
            var dist = 10000f;
            var direct = new Vector3();
            if (Tank3D.myTank != null && !isMyCannon)
            {
                direct = Tank3D.myTank.transform.position - this.transform.position;
                dist = direct.magnitude;
            }
            else if(isMyCannon && Tank3D.oppTank.Count > 0)
            {
                foreach(var tank in Tank3D.oppTank)
                {
                    var targetDirect = tank.transform.position - this.transform.position;
                    if(targetDirect.magnitude < dist)
                    {
                        RaycastHit hit;
                        if(Physics.Raycast(this.transform.position, targetDirect, out hit))
                        {
                            if(hit.collider.tag != "Wall")
                            {                                
                                dist = targetDirect.magnitude;
                                direct = targetDirect;
                            }
                        }
                        else
                        {
                            dist = targetDirect.magnitude;
                            direct = targetDirect;
                        }
                    }
                }
            }
            
            if(dist <= 30f)
            {
                direct.Normalize();
                // change current direct
                var angle = Vector3.Angle(this.cannonDirect, direct);
                var ratioAngle = Mathf.LerpAngle(0, angle, Time.deltaTime * 2);
                var sign = Mathf.Sign(Vector3.Cross(this.cannonDirect, direct).y);
                ratioAngle *= sign;
                var quad = Quaternion.AngleAxis(ratioAngle, Vector3.up);
                this.cannonDirect = quad * this.cannonDirect;
            }
            
        }
    }

    /// <summary>
    /// Ends the shell with an end effect where it is after followTime seconds. HitWall,
    /// HitWallNoDelay and HitWallAndDestroyImmediate stop this through OnAfterCannonHit.
    /// </summary>
    IEnumerator _WaitToDestroy()
    {
        yield return new WaitForSeconds(cannonData.followTime);

        SpawnPool pool = PoolManager.Pools["Cannon"];
        Transform end = pool.Spawn("CannonFireEndEffect");
        end.position = this.transform.position;
        pool.Despawn(this.transform);
        this.Reset();
    }
    protected override void OnAfterCannonHit()
    {
        this.StopAllCoroutines();
    }
}

/// <summary>
/// Instant beam that resolves all its hits by raycast when fired and draws a fading line.
/// </summary>
public class LaserCannon : DefaultCannon
{
    public LineRenderer line;
    void Awake()
    {
        this.cannonType = CannonType.Laser_Cannon;
    }
    /// <summary>
    /// Collapses the line to the shell and restores full alpha, undoing the fade from an earlier
    /// use.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();
        line.SetPosition(0, this.transform.position);
        line.SetPosition(1, this.transform.position);
        this.line.material.color = new Color(this.line.material.color.r, this.line.material.color.g,
            this.line.material.color.b, 1f);
    }
    protected override void OnBeforeFire()
    {
        base.OnBeforeFire();
        // Hits are resolved before the line's start is set; the coroutine then fades the line and
        // despawns the shell.
        FireRayCast(this.transform.position);
        line.SetPosition(0, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z));
        StartCoroutine(_WaitToDestroyLaser());
    }
    void FireRayCast(Vector3 origin)
    {
        // Casts up to 2000 units along cannonDirect against every layer except both shell layers
        // and "YellowWall".
        var layer = ~LayerMask.GetMask("MyCannon","ItsCannon","YellowWall");
        RaycastHit[] raycast = Physics.RaycastAll(origin, cannonDirect, 2000, layer);
        if (raycast.Length > 0)
        {
            var query = raycast.ToList();
            // RaycastAll gives no set order, so hits are sorted nearest first. Every opposing tank
            // and box along the way is hit, and the beam stops at the first other collider except
            // the floor. If nothing stops it, the line end keeps the point set by Reset.
            query = (from o in query orderby o.distance select o).ToList();
            foreach (var ray in query)
            {
                if ((this.isMyCannon && ray.collider.tag == "tank") || 
                    (!this.isMyCannon && ray.collider.tag == "MyTank"))
                {
                    BaseTank tank = ray.collider.GetComponent<BaseTank>();
                    tank.SendHittingByCannon(ray.point, this.cannonData.damage, CannonType.Laser_Cannon,
                        this.firerId);
                    if(this.isMyCannon)
                    {
                        Tank3D.myCannonFiringTimeTarget++;
                    }
                }
                else if(ray.collider.tag == "Box")
                {
                    var woodBox = ray.collider.GetComponent<WoodBox>();
                    woodBox.MakeBreak(cannonData.damage);
                }
                else if (ray.collider.tag != "Plane" && ray.collider.tag != "MyCannon")
                {
                    SpawnPool pool = PoolManager.Pools["Cannon"];
                    Transform end = pool.Spawn("CannonFireEndEffect");
                    end.position = ray.point;
                    // The end point keeps the shell's height so the line stays level.
                    line.SetPosition(1, new Vector3(ray.point.x, this.transform.position.y, ray.point.z));
                    break;
                }
            }
            
        }
    }

    public override void UpdateColorTrail(Color color)
    {
        if (this.line != null)
        {
            this.line.material.color = color;
        }
    }

    /// <summary>
    /// Holds the beam for 0.15 s, then lowers alpha by 0.04 per step, about 25 steps from full. A
    /// 0.001 s wait lasts at least a frame, so the fade takes about 25 frames. The shell despawns
    /// one second after the fade.
    /// </summary>
    IEnumerator _WaitToDestroyLaser()
    {
        yield return new WaitForSeconds(0.15f);
        float alpha = this.line.material.color.a;
        while(true)
        {
            alpha -= 0.04f;
            if (alpha < 0)
            {
                break;
            }
            this.line.material.color = new Color(this.line.material.color.r, this.line.material.color.g,
            this.line.material.color.b, alpha);
            yield return new WaitForSeconds(0.001f);
        }

        yield return new WaitForSeconds(1);

        SpawnPool pool = PoolManager.Pools["Cannon"];
        pool.Despawn(this.transform);
    }
    
}

/// <summary>
/// Three-way spread shell: the fired shell spawns two copies and keeps the centre line.
/// </summary>
public class MultipleCannon : DefaultCannon
{
    [HideInInspector]
    public bool willMultiple = true;

    void Awake()
    {
        this.cannonType = CannonType.Multiple_Cannon;
    }
    protected override void Reset()
    {
        base.Reset();
        willMultiple = true;
    }
    public void FixedUpdate()
    {
        if(this.isFired)
        {
            // Moves 8/9 of a unit of direction per step, slightly slower than the base shell.
            this.transform.Translate(this.cannonDirect * 8 / 9);
        }
    }

    protected override void OnBeforeFire()
    {
        base.OnBeforeFire();
        if(willMultiple)
        {
            // Each copy starts at the parent's position and takes its trail colour, side, firer id
            // and matching layer. It is then fired turned 9 degrees to one side, and with
            // willMultiple false it does not spread again.
            SpawnPool pool = PoolManager.Pools["Cannon"];
            Transform leftCannon = pool.Spawn(this.cannonType.ToString());
            leftCannon.position = this.transform.position;
            MultipleCannon leftCannonComp = leftCannon.GetComponent<MultipleCannon>();
            leftCannonComp.UpdateColorTrail(this.trail.material.color);
            leftCannonComp.willMultiple = false;
            leftCannonComp.isMyCannon = this.isMyCannon;
            leftCannonComp.firerId = this.firerId;
            if (!this.isMyCannon)
            {
                leftCannon.gameObject.layer = LayerMask.NameToLayer("ItsCannon");
            }
            else
            {
                leftCannon.gameObject.layer = LayerMask.NameToLayer("MyCannon");
            }
            var angle = 9f;
            var quad = Quaternion.AngleAxis(angle, Vector3.up);
            Vector3 v = quad * this.cannonDirect;
            leftCannonComp.Fire(v);

            Transform rightCannon = pool.Spawn(this.cannonType.ToString());
            rightCannon.position = this.transform.position;
            MultipleCannon rightCannonComp = rightCannon.GetComponent<MultipleCannon>();
            rightCannonComp.UpdateColorTrail(this.trail.material.color);
            rightCannonComp.willMultiple = false;
            rightCannonComp.isMyCannon = this.isMyCannon;
            rightCannonComp.firerId = this.firerId;
            if (!this.isMyCannon)
            {
                rightCannon.gameObject.layer = LayerMask.NameToLayer("ItsCannon");
            }
            else
            {
                rightCannon.gameObject.layer = LayerMask.NameToLayer("MyCannon");
            }
            angle = -9f;
            quad = Quaternion.AngleAxis(angle, Vector3.up);
            Vector3 v2 = quad * this.cannonDirect;
            rightCannonComp.Fire(v2);
        }
    }
}

/// <summary>
/// Its Awake sets nothing, so cannonType keeps its inspector or default value. HitWall and
/// HitWallNoDelay pick "TankExplode" when that value is Pierce_Cannon.
/// </summary>
public class PierceCannon : DefaultCannon
{
    public GameObject bullet;

    void Awake()
    {
        
    }
    protected override void OnBeforeFire()
    {
        base.OnBeforeFire();
        // Yaws the bullet model toward the flight direction. Vector3.Angle against +z only gives 0
        // to 180, so the sign comes from x; a direction of (-1,0,0) gives -90 degrees.
        var angle = Vector3.Angle(new Vector3(0, 0, 1), this.cannonDirect);
        if(this.cannonDirect.x < 0)
        {
            angle = -angle;
        }
        bullet.transform.eulerAngles = new Vector3(bullet.transform.eulerAngles.x, angle, 
            bullet.transform.eulerAngles.z);
    }
}

/// <summary>
/// Adds nothing to DefaultCannon; its type comes from the inspector or the base default
/// Reflect_Level1.
/// </summary>
public class ReflectCannon : DefaultCannon
{
    void Awake()
    {
        
    }
}

/// <summary>
/// Straight shell moving two units of direction per step, twice the base speed.
/// </summary>
public class SpeedCannon : DefaultCannon
{
    void Awake()
    {
        this.cannonType = CannonType.Speed_Cannon;
    }
    public void FixedUpdate()
    {
        if (this.isFired)
        {
            this.transform.Translate(this.cannonDirect * 2);
        }
    }
}

/// <summary>
/// Lobbed like FlyCannon, but on landing it stays in place as a trap until cannonData.trapTime has
/// passed.
/// </summary>
public class TrapCannon : DefaultCannon
{
    private Vector3 startPoint;
    private Vector3 endPoint;
    private float startTime = 0;
    private float durationTime = 0;

    void Awake()
    {
        this.cannonType = CannonType.Trap_Cannon;
    }
    protected override void OnBeforeFire()
    {
        this.startPoint = this.transform.position;
        this.endPoint = new Vector3(this.cannonDirect.x, 0, this.cannonDirect.z);
        this.startTime = Time.time;
        this.durationTime = Vector3.Distance(this.startPoint, this.endPoint) / 50;
    }
    public void FixedUpdate()
    {
        if (this.isFired)
        {
            var center = (startPoint + endPoint) * 0.5f;
            center -= new Vector3(0, 20, 0);
            var startRelCenter = startPoint - center;
            var endRelCenter = endPoint - center;
            var u = (Time.time - startTime) / durationTime;
            this.transform.position = Vector3.Slerp(startRelCenter, endRelCenter, u);
            this.transform.position += center;

            if (u >= 1)
            {
                // Movement stops on landing, but OnTriggerEnter does not check isFired, so the
                // trap still hits tanks and boxes until the timer ends it.
                this.isFired = false;
                StartCoroutine(_WaitToDestroy());
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != "Wall")
        {
            if ((this.isMyCannon && other.tag == "tank") || (!this.isMyCannon && other.tag == "MyTank"))
            {
                this.Reset();
                SpawnPool pool = PoolManager.Pools["Cannon"];
                this.GetComponent<Renderer>().enabled = false;
                pool.Despawn(this.transform, audio.clip.length);
                BaseTank tank = other.GetComponent<BaseTank>();
                tank.SendHittingByCannon(this.transform.position, this.cannonData.damage,
                    this.cannonType, 0);
                if (this.isMyCannon)
                {
                    Tank3D.myCannonFiringTimeTarget++;
                }
            }
            else if (other.tag == "Box")
            {
                this.Reset();
                SpawnPool pool = PoolManager.Pools["Cannon"];
                this.GetComponent<Renderer>().enabled = false;
                pool.Despawn(this.transform, audio.clip.length);
                var woodBox = other.GetComponent<WoodBox>();
                woodBox.MakeBreak(cannonData.damage);
            }
            else if (other.tag != "Plane")
            {
                this.HitPlane();
            }
        }
    }

    protected override void Reset()
    {
        base.Reset();
        this.startTime = 0;
        this.startPoint = Vector3.zero;
        this.endPoint = Vector3.zero;
    }

    IEnumerator _WaitToDestroy()
    {
        // Ends the trap with no despawn delay once trapTime has passed.
        yield return new WaitForSeconds(cannonData.trapTime);
        this.HitWallNoDelay();
    }

}
