/*
 * Instantiates a copy of each prefab in locationObjects at that prefab's own position and
 * rotation, then parents every copy under this object.
 */
using UnityEngine;

public class ObjectsLoader : MonoBehaviour {

	public GameObject[] locationObjects;

	private Transform selfTransform;

	void Start () {
		if (locationObjects.Length <= 0)
			return;

		selfTransform = transform;
		for(int i = 0; i < locationObjects.Length; i++){
			Transform obj = Instantiate(locationObjects [i], 
				locationObjects [i].transform.position, 
				locationObjects [i].transform.rotation).transform;
			if (obj != null)
				obj.SetParent (selfTransform);
		}
	}
}
