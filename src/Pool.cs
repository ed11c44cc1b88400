using UnityEngine;
using System.Collections.Generic;

/**
 * Hands out an inactive pooled clone of the prefab, activated, or a new one.
 * Obstacles deactivate themselves at the EndCollider and so return to the pool.
 * */
public class Pool {

	private GameObject prefab;
	private List<GameObject> objects = new List<GameObject>();

	public Pool(GameObject prefab)
	{
		this.prefab = prefab;
	}

	public GameObject getObject {
		get {
			foreach (GameObject pooled in objects) {
				if (pooled != null && !pooled.activeSelf) {
					pooled.SetActive(true);
					return pooled;
				}
			}
			GameObject newObject = GameObject.Instantiate(prefab);
			objects.Add(newObject);
			return newObject;
		}
	}
}
