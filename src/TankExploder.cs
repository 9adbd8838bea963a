/*
 * A pooled explosion effect. Enabling it shows the sprite animation and sets the light range to
 * 600, which Update eases toward zero. After 4 seconds the object returns itself to the "Cannon"
 * pool.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class TankExploder : MonoBehaviour {

	public const int LIGHT_DAMP = 2;

	public GameObject spriteAnim;
	public Light light;

	void OnEnable ()
	{
		spriteAnim.SetActive (true);
		light.range = 600f;
		StartCoroutine (_DeSpawnTankExploder ());
	}

	void OnDisable()
	{
		spriteAnim.SetActive (false);
	}

	void Update ()
	{
		// Lerp by 2*deltaTime removes that fraction of the remaining range each frame, about 3.3%
		// at 60 fps, so the light fades exponentially.
		float range = Mathf.Lerp (light.range, 0, LIGHT_DAMP * Time.deltaTime);
		light.range = range;
	}

	IEnumerator _DeSpawnTankExploder ()
	{
		yield return new WaitForSeconds (4f);
		SpawnPool pool = PoolManager.Pools["Cannon"];
		pool.Despawn (this.gameObject.transform);
	}

}
