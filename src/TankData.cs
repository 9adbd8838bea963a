using System;

/// <summary>
/// The player's tanks, in tankId order (MyTank.myTankType); each name is also its prefab name.
/// </summary>
public enum MyTankType
{
	MyTank,
	MyTank_ParallelPowerTank,
	MyTank_ApocalypseTank,
	MyTank_AgileTank,
	MyTank_PrismTank,
	MyTank_GiantTank,
	MyTank_SupperTank
}

/// <summary>
/// One player tank: stats, own cannon and price. No price means free; a dollar price wins over a
/// gold price.
/// </summary>
[Serializable]
public class TankDataModel
{
	public byte tankId;
	public string name;
	public byte heart;
	public float speed;
	public float damage;
	public CannonType cannon;
	public float goldPrice;
	public float dollarPrice;
}

/// <summary>
/// The seven tanks of the shop, in tankId order.
/// </summary>
[Serializable]
public class TankDataList
{
	public TankDataModel[] tankList = {
		new TankDataModel() { tankId = 1, name = "Tank", heart = 3, speed = 1f, damage = 1, cannon = CannonType.Reflect_Level1 },
		new TankDataModel() { tankId = 2, name = "Parallel Power Tank", heart = 4, speed = 1f, damage = 2, cannon = CannonType.Double_Cannon, goldPrice = 500 },
		new TankDataModel() { tankId = 3, name = "Apocalypse Tank", heart = 5, speed = 1f, damage = 3, cannon = CannonType.Multiple_Cannon, goldPrice = 1500 },
		new TankDataModel() { tankId = 4, name = "Agile Tank", heart = 4, speed = 1.4f, damage = 2, cannon = CannonType.Speed_Cannon, dollarPrice = 2.99f },
		new TankDataModel() { tankId = 5, name = "Prism Tank", heart = 5, speed = 1.2f, damage = 4, cannon = CannonType.Laser_Cannon, dollarPrice = 2.99f },
		new TankDataModel() { tankId = 6, name = "Giant Tank", heart = 8, speed = 0.9f, damage = 5, cannon = CannonType.Pierce_Cannon, dollarPrice = 4.99f },
		new TankDataModel() { tankId = 7, name = "Super Tank", heart = 8, speed = 1.3f, damage = 5, cannon = CannonType.Fly_Cannon, dollarPrice = 9.99f }
	};
}
