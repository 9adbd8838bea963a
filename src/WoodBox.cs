/*
 * A breakable box that takes hits: each MakeBreak call subtracts damage from amo. The hit that
 * would bring amo to zero or below spawns a fire effect, hides the box, shows the particle,
 * disables the collider and destroys the object after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WoodBox : MonoBehaviour
{

    public GameObject box;
    public GameObject particle;
    public int amo = 1;

    public void MakeBreak(int damage = 1)
    {
        // With amo 2, damage 1 leaves 1, and the next hit gives 1 - 1 = 0, which breaks the box.
        if (amo - damage <= 0)
        {
            var pool = PathologicalGames.PoolManager.Pools["Cannon"];
            var fireEffect = pool.Spawn("FireEffect");
            fireEffect.position = new Vector3(box.transform.position.x, 4, box.transform.position.z);
            this.box.SetActive(false);
            this.particle.SetActive(true);
            GetComponent<BoxCollider>().enabled = false;
            StartCoroutine(_WaitToDestroy());
        }
        else
        {
            amo -= damage;
        }
    }

    IEnumerator _WaitToDestroy()
    {
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }
}
