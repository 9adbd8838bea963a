using UnityEngine;

public class MyTank : BaseTank
{
	public TankDataModel tankDataModel;



	public EnergyShield shield;

	public static MyTankType[] myTankType = { MyTankType.MyTank, MyTankType.MyTank_ParallelPowerTank, MyTankType.MyTank_ApocalypseTank,
		MyTankType.MyTank_AgileTank, MyTankType.MyTank_PrismTank, MyTankType.MyTank_GiantTank, MyTankType.MyTank_SupperTank };
    protected void Awake()
	{
        if(tankDataModel == null)
        {
            tankDataModel = DefaultMyTankModelData.instance.myTankModelData;
        }
		// Registered before any swap, so the replacement's own Awake overwrites this entry with
		// itself.
		Tank3D.myTank = this;
		string myTankSelectedName = UserData.instance.SelectedTank;
		
		string tankPath = string.Empty;
		// Compares the selected tank against this prefab's type, using tankId as a 1-based index
		// into myTankType. On a mismatch, the matching prefab is spawned here and this object is
		// destroyed.
		if (myTankSelectedName != myTankType[this.tankDataModel.tankId - 1].ToString())
		{
			if (Application.loadedLevelName.Contains("online"))
            {
                tankPath = "Prefabs/TankOnline/" + myTankSelectedName + "Online";
            }
            else
            {
                tankPath = "Prefabs/Tank/" + myTankSelectedName;
            }
		
			GameObject go = Instantiate(Resources.Load(tankPath)) as GameObject;
			go.transform.position = transform.position;
			
			Destroy(gameObject);
		}

    }
	
    // Use this for initialization
    protected void Start ()
	{
		
		SmoothFollowCam.instance.target = gameObject;
		SmoothFollowCamExplode.instance.target = gameObject;
		JoystickController.instance.playerTank = this;
		
		speed = tankDataModel.speed;
		//For fixing bug highspeed
		if (UserData.instance.IsHighSpeed)
		{
			// Stored buffs from UserData are reapplied here, and death clears them again.
			speed += 0.2f;
		}
		
		heart = tankDataModel.heart;
		//For fixing bug extra health
		if (UserData.instance.IsExtraHealth)
		{
			heart += 2;
		}
		
		//Update HUD
		HUDController.instance.UpdateHeart(heart);
		
		cannonType = tankDataModel.cannon;
		Tank3D.myPosition = transform.position;
		Init();
		
		// The tank starts shielded. IsShield stays true until ShowShield's callback clears it.
		IsShield = true;
    } //fun
	
	/// <summary>
	/// Special Shield: After this is called, the energy shield will be displayed around player tank in the given seconds( When someone cannon hit this tank, it cannot destroyed)
	/// </summary>
	public void ShowShield(float second)
	{
        if(!gameObject.activeSelf)
        {
            return;
        }
        IsShield = true;
		shield.gameObject.SetActive(true);
        //Bat nut shield
        HUDController.instance.shieldSlot.gameObject.SetActive(true);
		// The callback lifts the damage immunity and hides the HUD slot when the shield timer
		// ends.
		shield.StartShield(second, () => {IsShield = false; HUDController.instance.shieldSlot.gameObject.SetActive(false); });
		
		
		
	}
	
	public void OnControllerColliderHit(ControllerColliderHit hit) {
		if (hit.collider.gameObject.layer == LayerMask.NameToLayer("ItsCannon"))
		{
			//Need get damage from cannon - On offline - it need nut shield
			BaseCannon bc = hit.collider.gameObject.GetComponent<BaseCannon>();
			// Only the Trap cannon deals damage through the controller hit here. The trap object
			// is removed first, so it counts only once.
			if (bc != null && bc.cannonType == CannonType.Trap_Cannon)
			{
				byte damage = bc.cannonData.damage;
				bc.HitWallAndDestroyImmediate();
				SendHittingByCannon(transform.position, damage, CannonType.Trap_Cannon);
			}
		}
	}
	
	/// <summary>
	/// If i own this cannon, it will be not use the cannon
	/// If i not own this cannon, it will be use the cannon
	/// </summary>
	/// <returns>
	/// If true, the cannon must comsume
	/// </returns>
	public bool MustComsumeCannon ()
	{
		// The tank's own default cannon is never charged from stock.
		if (tankDataModel.cannon == cannonType)
		{
			return false;
		}
		return true;
	}
} //cls
