/*
 * Moves its object to x 0, z 0, five units below the minimap's MapHeight, otherwise height 50.
 */
using UnityEngine;

public class MapMark : MonoBehaviour {

	void Start () {
		float h = 50f;
		if(MinimapController.Instance)
			h = MinimapController.Instance.MapHeight - 5f;
		transform.position = new Vector3(0f, h, 0f);
	}

}
