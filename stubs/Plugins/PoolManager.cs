// Stand-in for the PathologicalGames PoolManager plugin: named spawn pools that keep and reuse
// instances of their prefabs (only the members the game calls).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		/// <summary>
		/// Unlike the plugin's SpawnPool, which takes its name from its GameObject when poolName is
		/// empty, this stub never reads the object name and defaults to "Cannon".
		/// </summary>
		public string poolName = "Cannon";
		Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
		Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();
		Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();
		int count;

		void Awake()
		{
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool p;
			if (PoolManager.Pools.TryGetValue(poolName, out p) && p == this) PoolManager.Pools.Remove(poolName);
		}

		public void AddPrefab(Transform prefab)
		{
			prefabs[prefab.name] = prefab;
			despawned[prefab.name] = new List<Transform>();
		}

		// Reuses a despawned instance or instantiates the prefab, under the pool, at the origin.
		public Transform Spawn(string prefabName)
		{
			Transform prefab = prefabs[prefabName];
			List<Transform> free = despawned[prefabName];
			free.RemoveAll(t => t == null);
			Transform inst;
			if (free.Count > 0)
			{
				inst = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
			}
			else
			{
				GameObject go = (GameObject)Object.Instantiate((Object)prefab.gameObject);
				go.name = prefabName + (++count).ToString("000");
				inst = go.transform;
			}
			inst.SetParent(transform);
			inst.position = Vector3.zero;
			inst.rotation = Quaternion.identity;
			spawned[inst] = prefabName;
			inst.gameObject.SetActive(true);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			string prefabName;
			if (!spawned.TryGetValue(instance, out prefabName))
			{
				Debug.Log("SpawnPool " + poolName + ": " + instance.name + " is not spawned, it cannot be despawned");
				return;
			}
			spawned.Remove(instance);
			despawned[prefabName].Add(instance);
			instance.gameObject.SetActive(false);
		}

		public void Despawn(Transform instance, float seconds)
		{
			StartCoroutine(DespawnAfter(instance, seconds));
		}

		// Gives up if the instance was deactivated (despawned) while waiting.
		IEnumerator DespawnAfter(Transform instance, float seconds)
		{
			GameObject go = instance.gameObject;
			while (seconds > 0)
			{
				yield return null;
				if (go == null || !go.activeInHierarchy) yield break;
				seconds -= Time.deltaTime;
			}
			Despawn(instance);
		}
	}
}
