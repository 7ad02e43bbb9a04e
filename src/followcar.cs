/*
 * In LateUpdate, places this object at the car's position plus fixed offsets, after the car has
 * moved.
 */
using UnityEngine;

public class followcar : MonoBehaviour {
	public GameObject car;
	public float xOffset;
	public float yOffset;
	public float zOffset;
	void LateUpdate () {
		transform.position = new Vector3(car.transform.position.x + xOffset, car.transform.position.y + yOffset, car.transform.position.z + zOffset);
	}
}
