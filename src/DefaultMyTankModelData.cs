/*
 * Scene singleton exposing one TankDataModel field for other code to read.
 */
using UnityEngine;

public class DefaultMyTankModelData : MonoSingleton<DefaultMyTankModelData> {
	public TankDataModel myTankModelData;
}
