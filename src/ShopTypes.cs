/// <summary>
/// What the tank shop's button offers for the tank on show.
/// </summary>
public enum ModelPurchaseButtonStatus
{
	Purchased,
	Using,
	UnPurchasedByGold,
	UnPurchaseByDollar
}

/// <summary>
/// What BillingManager sells; Free is gold for a rewarded video.
/// </summary>
public enum PackageType
{
	Free,
	NoAd,
	GoldBar200,
	GoldBar500,
	GoldBar1500,
	GoldBar7000,
	GoldBar20000,
	AgileTank,
	PrismTank,
	GiantTank,
	SuperTank
}

/// <summary>
/// Items a level can take into its three slots; the names are what UserData's slots hold.
/// </summary>
public enum ItemId
{
	SHIELD,
	REFLECTX2,
	DOUBLE,
	MULTI,
	SNIPER,
	HEAVEN,
	TRAP,
	LASER
}
