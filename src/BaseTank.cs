using UnityEngine;
using System.Collections;
using PathologicalGames;
using System.Collections.Generic;
public abstract class BaseTank : MonoBehaviour
{
	
	/// <summary>
	/// Per-second rate for the body turn and the cannon recoil lerp. Multiplied by Time.deltaTime,
	/// it covers about a sixth of the remaining gap per frame at 60 fps.
	/// </summary>
	public const float ROTATE_DAM = 10;
	/// <summary>
	/// Much slower than ROTATE_DAM, so an AI cannon turret trails the player instead of snapping
	/// onto them.
	/// </summary>
	public const float ROTATE_DAM_CANNON = 1.5f;
	
	protected byte AILevel;
	protected float speed = 1;
	public byte heart = 1;
	/// <summary>
	/// The type of the cannon use
	/// </summary>
	protected CannonType cannonType = CannonType.Reflect_Level1;
	/// <summary>
	/// Score when this tank is destroyed
	/// </summary>
	protected int scoreDestroyed = 100;
	protected Vector3 movingDirect = Vector3.zero;
	protected Vector3 translateVector;
	protected Vector3 cannonDirect;
	protected Vector3 bodyDirect = Vector3.zero;
	//define property of tank*************************
	public GameObject bodyPart;
	public GameObject cannonPart;
	public GameObject muzzlePart;
	public GameObject fireLight;
	public Color cannonTrailColor;
	public CannonData cannonData;
	/// <summary>
	/// The flag to check whether the cannon was fired compared with the optimized number of the cannon
	/// </summary>
	protected bool[] firedNumber;
	protected int currFire;
	
	/// <summary>
	/// The direction for moving the tank
	/// </summary>
	protected Vector3 moveDirection = Vector3.zero;
	CharacterController charController;
	
	/// <summary>
	/// Init when this instance started
	/// </summary>
	public void Init ()
	{
		cannonData = Tank3D.allCannonData[cannonType.ToString()];
		byte fireNumber = 0;
        // The player's tank and the AI tanks take their shot counts from different fields of the
        // same cannon data.
        if (tag == "MyTank")
        {
			fireNumber = cannonData.numberMe;
        }
        else
        {
            fireNumber = cannonData.number;
        }
        
		firedNumber = new bool[fireNumber];
		if (this.tag == "MyTank")
        {
			HUDController.instance.UpdateHeart(heart);
        }
        else
        {
            // Only enemy tanks join oppTank. They leave it again when destroyed in
            // SendHittingByCannon.
            Tank3D.oppTank.Add(gameObject);
        }
		charController = GetComponent<CharacterController>();
		
	}
	
	/// <summary>
	/// Move the tank with the specified xAxis and zAxis. This method will be called by the AI or Joystick of player.
	/// </summary>
	/// <param name='xAxis'>
	/// X axis.
	/// </param>
	/// <param name='zAxis'>
	/// Z axis.
	/// </param>
	public void Move (float xAxis, float zAxis)
	{
        if(Tank3D.isPause)
        {
            return;
        }
		moveDirection = new Vector3 (xAxis, 0, zAxis);
		// Vector3.Angle is unsigned (0 to 180), so the sign comes from x. For example, (-1,0,0)
		// gives 90, which is flipped to -90 for a yaw about Y.
		float angle = Vector3.Angle(new Vector3(0, 0, 1), moveDirection);
		if (xAxis < 0)
		{
			angle = -angle;
		}
        bodyDirect = new Vector3(0, angle, 0);
    }
    
	/// <summary>
	/// Stop to move the tank
	/// </summary>
	public void StopMove()
	{
        moveDirection = Vector3.zero;
    }


    #region AI Usage for Dump Tank

    /// <summary>
    /// Gets or sets a value indicating whether this instance is wait to fire.
    /// This applied for Highest tank
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is wait to fire; otherwise, <c>false</c>.
    /// </value>
    public bool IsWaitToFire  { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance was waited to fire.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance was waited to fire; otherwise, <c>false</c>.
    /// /// This applied for Highest tank, this instance will be reset after fired
    /// </value>
    protected bool WasWaitedToFire { get; set; }


    /// <summary>
    /// Delays a queued shot by 0.35 s. Clearing both flags before calling Fire lets this call take
    /// the normal firing path instead of queueing again.
    /// </summary>
    protected IEnumerator _WaitToLaserFire(Vector3 direct, bool isMe, Vector3 targetPoint)
    {
        yield return new WaitForSeconds(0.35f);
        // ReSharper disable once RedundantAssignment
        WasWaitedToFire = false;
        IsWaitToFire = false;
        Fire(direct, isMe, targetPoint, 0);
    }
    #endregion
	/// <summary>
	/// Fire cannon
	/// </summary>
	/// <param name='direct'>
	/// Direct of the cannon
	/// </param>
	/// <param name='isMe'>
	/// If true, the cannon was fired by player
	/// </param>
	public void Fire (Vector3 direct, bool isMe = false, Vector3 targetPoint = new Vector3(),uint firerId = 0)
	{
        // The checks run in order: pause, inactive object, then the current slot still reloading.
        // A blocked shot is dropped, not queued.
        if(Tank3D.isPause)
        {
            return;
        }
        if (!gameObject.activeSelf)
        {
            return;
        }
		if (firedNumber[currFire])
		{
			return;
		}
        // While IsWaitToFire is set, the first call starts one delayed shot and later calls
        // return, so only a single coroutine is pending.
        if(IsWaitToFire)
        {
            if(!WasWaitedToFire)
            {
                WasWaitedToFire = true;
                StartCoroutine(_WaitToLaserFire(direct, isMe, targetPoint));
            }
            return;
        }
		// When the player's stock of a bought cannon runs out, the tank falls back to
		// Reflect_Level1. The shot still fires this time with the old cannon type.
		if (tag == "MyTank" && !ConsumeCannon() && ((MyTank)this).MustComsumeCannon())
		{
            HUDController.instance.RemoveExpiredSlot();
			UseCannon(CannonType.Reflect_Level1);
		}
		float angle = Vector3.Angle(new Vector3(0, 0, 1), direct);
		if (direct.x < 0)
		{
			angle = -angle;
		}
        cannonPart.transform.eulerAngles = new Vector3(0, angle, 0);
        // The recoil offset is skipped for types whose name contains "Tower". Update lerps this
        // offset back to zero.
        if (GetType().FullName.IndexOf("Tower") == -1)//If it is not Dump tank in map Level 1
        {
            cannonPart.transform.localPosition = -direct * 3; //Push cannon a bit to body of tank for making "fire effect" like in real
        }
		SpawnPool pool = PoolManager.Pools["Cannon"];
		//Create fire effect
		Transform tf = pool.Spawn("FireEffect");
		CannonFire cf = tf.GetComponent<CannonFire>();
		if (cf != null)
		{
			if (cannonType == CannonType.Laser_Cannon)
			{
				cf.light.color = cannonTrailColor;
			}
		}
		// The effect and the bullet are spawned at a fixed height of 4.62, whatever the tank's own
		// y is.
		tf.position = new Vector3(fireLight.transform.position.x, 4.62f, fireLight.transform.position.z);
		//Create cannon bullet
		
		Transform bullet = pool.Spawn(cannonType.ToString());
		bullet.position = new Vector3(muzzlePart.transform.position.x, 4.62f, muzzlePart.transform.position.z);
		//Set owner
		BaseCannon cannon = bullet.GetComponent<BaseCannon>();
		cannon.UpdateColorTrail(cannonTrailColor);
		cannon.isMyCannon = isMe;
		
		if (!isMe)
		{
			// The layer tells the shot's owner apart. IntelliTank dodges only "MyCannon" shots,
			// and MyTank takes trap damage only from "ItsCannon".
			bullet.gameObject.layer = LayerMask.NameToLayer("ItsCannon");
		}
		else
		{
			bullet.gameObject.layer = LayerMask.NameToLayer("MyCannon");
			Tank3D.myCannonFiringTime++;
		}
		cannon.firerId = firerId;
		//Call fire with direct
		if (cannonType == CannonType.Fly_Cannon || cannonType == CannonType.Trap_Cannon)
		{
			
			cannon.FireTarget(targetPoint);
		}
		else
		{
			cannon.Fire(direct);
		}
		
		// A coroutine cannot start on an inactive object. If the tank is inactive, the slot below
		// stays true until SaveLife or UseCannon rebuilds the array.
		if (gameObject.activeSelf)
		{
			StartCoroutine(_WaitToResumeFire(currFire));
		}
		
		firedNumber[currFire] = true;
		// Shots rotate through the slots round-robin. For example, with 3 slots the order is
		// 0,1,2,0; firing waits on slot 0's reload.
		currFire ++;
		if (currFire >= firedNumber.Length)
		{
			currFire = 0;
		}
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		//Set rotate of body part
		float newAngle = Mathf.LerpAngle(bodyPart.transform.eulerAngles.y,bodyDirect.y, ROTATE_DAM * Time.deltaTime);
		bodyPart.transform.eulerAngles = new Vector3(0, newAngle, 0);
		
		//Hit the cannon backward and set back to the original state
		Vector3 partTranslate = Vector3.Lerp(cannonPart.transform.localPosition, Vector3.zero, ROTATE_DAM * Time.deltaTime);
		cannonPart.transform.localPosition = partTranslate;
		
        //Rotate the cannon for Dump tank
        
        if (tag == "tank" && Tank3D.myTank != null && TankOnline.instance.status != ConnectStatus.OnPlaying)
        {
            //Because we use manual By UNIX time stamp, so i must check if it is not translated from the Server - for Tank AI
            Vector3 dir = Tank3D.myTank.gameObject.transform.position - transform.position;
            float angleCannon = Vector3.Angle(new Vector3(0, 0, 1), dir);
            if (dir.x < 0)
            {
                angleCannon = -angleCannon;
            }
            float newAngleCannon = Mathf.LerpAngle(cannonPart.transform.eulerAngles.y, angleCannon, ROTATE_DAM_CANNON * Time.deltaTime);
            cannonPart.transform.eulerAngles = new Vector3(0, newAngleCannon, 0);
        }
        //Move tank
        var movement = moveDirection * speed * Time.deltaTime * 21;
        charController.Move(movement);
        // Keeps the tank on the ground plane at y=0 after the controller moves it.
        transform.position = new Vector3(transform.position.x,0,transform.position.z);
	} //fri
	
	IEnumerator _WaitToResumeFire (int firePos)
	{
		float delay = 0;
		
		if (this.tag == "tank")
		{
			delay = cannonData.delayItTank;
		}
		else
		{
			delay = cannonData.delay;
		}
		// Enemy tanks use delayItTank and the player uses delay, so the same cannon can reload at
		// different rates.
		yield return new WaitForSeconds(delay);
		
		firedNumber[firePos] = false;
	} //fri
	
	/// <summary>
	/// Send the damage Cannon
	/// </summary>
	public void SendHittingByCannon (Collision colli, byte damage = 1, CannonType cannon = CannonType.Default_Cannon, 
	                                 uint firerId = 0)
	{
        

        Vector3 point = Vector3.zero;
		
		// A collision with no contact points falls back to the origin for the effect.
		if (colli.contacts.Length > 0)
		{
			point = colli.contacts[0].point;
		}
        SendHittingByCannon(point, damage, cannon, firerId);
	}

    /// <summary>
    /// Sends the hitting by cannon.
    /// </summary>
    /// <param name="point">Point.</param>
    /// <param name="damage">Damage.</param>
    /// <param name="cannon">Cannon.</param>
    /// <param name="firerId">Firer identifier.</param>
    public virtual void SendHittingByCannon(Vector3 point, byte damage = 1, CannonType cannon = CannonType.Default_Cannon,
	                                 uint firerId = 0)
    {
        // While the shield is on, hits do no damage and spawn no effect.
        if (IsShield)
        {
            return;
        }
        // The tank dies when damage reaches heart, not only when it exceeds it. For example, heart
        // 2 and damage 2 destroys the tank. The check also stops the byte from underflowing.
        if (heart > damage)
        {
            heart -= damage;
            SpawnPool pool = PoolManager.Pools["Cannon"];
            string effectName = string.Empty;
            if (cannon == CannonType.Fly_Cannon || cannon == CannonType.Trap_Cannon)
            {
                effectName = "TankExplode";

                SmoothFollowCam.instance.VibrateCamera(1);
            }
            else
            {
                effectName = "CannonFireEndEffect";
            }

            Transform tf = pool.Spawn(effectName);
            tf.position = point;

            if (this.tag == "MyTank")
            {
                //Update HUD
                HUDController.instance.UpdateHeart(heart);
                //If it vibrated, I check in other place Tank3D.isVibrate
                if (Tank3D.isVibrate)
                {
                    Handheld.Vibrate();
                }
            }
        }
        else
        {
            //Explode, destroy the tank
            SmoothFollowCam.instance.VibrateCamera(1);
            SpawnPool pool = PoolManager.Pools["Cannon"];
            //Call particle destroy
            Transform tf = pool.Spawn("TankExplode");
            tf.transform.position = new Vector3(transform.position.x,0,transform.position.z);
            StopMove(); //Must call this - Stop move when destroy - This tank will be can revive when Special Heart activate

            // The player's tank is only deactivated, not destroyed, so SaveLife can bring it back.
            // This runs only if the level is not already won.
            if (this.tag == "MyTank" && !HUDController.instance.isWin && Tank3D.myTank != null)
            {
                HUDController.instance.UpdateHeart(0); //Update to zero

                //If it vibrated, I check in other place Tank3D.isVibrate
                if(Tank3D.isVibrate)
                {
                    Handheld.Vibrate();
                }

                //This code must before destroy my tank
                HUDController.instance.ShowSaveLifeDialog(); //Show dialog save my life
                // Must come before clearing myTank, so the save-life dialog can still reach this
                // tank.
                Tank3D.saveMyTank = Tank3D.myTank; //Save to myTank in dialog ShowSaveLifeDialog is null, so i save it for this loop

                Tank3D.myTank = null; //for checking - that means that my tank was destroyed
                
                // Any fire-slot coroutines end with the deactivation. SaveLife resets the slots
                // afterward.
                gameObject.SetActive(false);
                //For fixing bug destroy extra more 2 heart if player use this special heart twice
                UserData.instance.IsExtraHealth = false;

                //For fixing bug HighSpeed
                UserData.instance.IsHighSpeed = false;
                // Removes the high-speed bonus so a revived tank moves at its base speed.
                speed = ((MyTank)this).tankDataModel.speed;
                HUDController.instance.speedSlot.gameObject.SetActive(false);
            }
            
            else if (tag == "tank")
            {
                //Update score
                HUDController.instance.AddScore(scoreDestroyed);
                //Update to list
                Tank3D.oppTank.Remove(gameObject);
                // oppTank must drop this tank before CheckIsWin counts the remaining enemies.
                Destroy(gameObject);
                //Call update room - If all tanks destroyed, this player will be win
                
                HUDController.instance.CheckIsWin();
            }
        }
    }
    #region special Heart:as health(add 2), shield(10s), get 1 life when life by zero, all cannon with double level
    /// <summary>
    /// Special Heart: 3- Get 1 life when you game over, need call at ShowSaveLifeDialog: must after "Tank3D.myTank = null" 
    /// </summary>
    /// /// <summary>
    /// I can also save with just 1 mana
    /// </summary>
    /// <param name="fullLife">If set to <c>true</c> save life will be full heart.</param>
    public void SaveLife (bool fullLife = true)
    {
        // Assumes this is a MyTank. A full revive restores the model's heart, otherwise the tank
        // gets one heart.
        if (fullLife)
        {
            heart = ((MyTank)this).tankDataModel.heart;
        }
        else
        {
            heart = 1;
        }
        HUDController.instance.UpdateHeart(heart);
		
		//Reset bullet
		StopAllCoroutines();
		byte fireNumber = 0;
        if (tag == "MyTank")
        {
			fireNumber = cannonData.numberMe;
        }
        else
        {
            fireNumber = cannonData.number;
        }
        firedNumber = new bool[fireNumber];
        currFire = 0;
    }
    #endregion
    /// <summary>
    /// Get the scrore when this tank destroyed
    /// </summary>
    /// <returns>
    /// This value will be added to total score
    /// </returns>
    public int GetScoreDestroyed ()
	{
		return scoreDestroyed;
	} //fri

	#region special Shield: 10s

    /// <summary>
    /// Gets or sets a value indicating whether this instance is shield.
    /// I made this for others tank AI can use when the cannon exploded cannot push this tank
    /// </summary>
    /// <value><c>true</c> if this instance is shield; otherwise, <c>false</c>.</value>
    protected bool IsShield { get; set; }

	#endregion

	#region check cannon using - charging cannon
	//This code will check status of consuming OR using special cannon
	/// <summary>
	/// Consume cannon if it is special cannon
	/// </summary>
	/// <returns>
	/// If true this cannon is allowed to use - OR is exist in inventory if it is special cannon
	/// <c>true</c> if this instance do have enough cannon; otherwise, <c>false</c>.
	/// </returns>
	protected bool ConsumeCannon ()
	{
		// Each special cannon costs one unit of its matching UserData stock per shot.
		// Reflect_Level1 is always free, and any other type returns false.
		int amount = 0;
		switch (cannonType)
		{
		case CannonType.Double_Cannon:
			amount = UserData.instance.DoubleCannon;
			if (amount > 0)
			{
				UserData.instance.DoubleCannon --;
				return true;
			}
			break;
		case CannonType.Multiple_Cannon:
			amount = UserData.instance.MultipleCannon;
			if (amount > 0)
			{
				UserData.instance.MultipleCannon --;
				return true;
			}
			break;
		case CannonType.Follow_Cannon:
			amount = UserData.instance.FollowCannon;
			if (amount > 0)
			{
				UserData.instance.FollowCannon --;
				return true;
			}
			break;
		case CannonType.Fly_Cannon:
			amount = UserData.instance.HeavenCannon;
			if (amount > 0)
			{
				UserData.instance.HeavenCannon --;
				return true;
			}
			break;
		case CannonType.Trap_Cannon:
			amount = UserData.instance.TrapCannon;
			if (amount > 0)
			{
				UserData.instance.TrapCannon --;
				return true;
			}
			break;
		case CannonType.Laser_Cannon:
			amount = UserData.instance.LaserCannon;
			if (amount > 0)
			{
				UserData.instance.LaserCannon --;
				return true;
			}
			break;
            case CannonType.Reflect_Level2:
                amount = UserData.instance.ReflectX2Amount;
                if (amount > 0)
                {
                    UserData.instance.ReflectX2Amount--;
                    return true;
                }
                break;
            case CannonType.Reflect_Level1:
			return true;
		}
		return false;
	} //fri
	
	/// <summary>
	/// Switching the cannon resets every fire slot and cancels all coroutines on this tank,
	/// including a queued laser shot.
	/// </summary>
	public void UseCannon (CannonType type)
	{
		cannonType = type;
		cannonData = Tank3D.allCannonData[cannonType.ToString()];
		
		byte fireNumber = 0;
		if (tag == "MyTank")
		{
			fireNumber = cannonData.numberMe;
		}
		else
		{
			fireNumber = cannonData.number;
		}
		
		firedNumber = new bool[fireNumber];
		//Reset bullet
		currFire = 0;
		StopAllCoroutines();
		
        // In an online level, the peer is told about the new cannon.
        if (Application.loadedLevelName.Contains("online"))
        {
            TankOnline.instance.SendUpdateCannon(NetworkUtils.CannonTypeToByte(type));
        }
	}
	
	/// <summary>
	/// Gets the cannon 
	/// </summary>
	/// <returns>
	/// The cannon type.
	/// </returns>
	public CannonType GetCannonType ()
	{
		return cannonType;
	}//fri
	#endregion
} //cls
