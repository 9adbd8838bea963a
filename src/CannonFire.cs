using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// Muzzle flash; BaseTank tints its light for the laser. Each spawn returns itself to the "Cannon"
/// pool after a moment.
/// </summary>
public class CannonFire : MonoBehaviour
{
	public Light light;

	void OnEnable()
	{
		StartCoroutine(_WaitToDeSpawnFireEffect());
	}

	IEnumerator _WaitToDeSpawnFireEffect () {
		yield return new WaitForSeconds(0.2f);
		SpawnPool pool = PoolManager.Pools["Cannon"];
		pool.Despawn(this.gameObject.transform);
	}
}
