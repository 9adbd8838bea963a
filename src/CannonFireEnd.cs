/*
 * Shows the fire sprite while this pooled object is active, and returns the object to the "Cannon"
 * pool one second after each enable.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class CannonFireEnd : MonoBehaviour
{
    public GameObject spriteAnim;

    void OnEnable()
    {
        spriteAnim.SetActive(true);
		StartCoroutine(_WaitToDeSpawnFireEffectEnd());
    }

    void OnDisable()
    {
        spriteAnim.SetActive(false);
    }
	
	IEnumerator _WaitToDeSpawnFireEffectEnd () {
		yield return new WaitForSeconds(1f);
        SpawnPool pool = PoolManager.Pools["Cannon"];
        pool.Despawn(this.gameObject.transform);
	}
}
