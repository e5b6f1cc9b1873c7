using UnityEngine;

/// <summary>
/// Spins the object by rotation, in degrees a second; Engine sets it for the wheels.
/// </summary>
public class Rotate : MonoBehaviour {

	public Vector3 rotation;

	void Update () {
		transform.Rotate(rotation * Time.deltaTime);
	}
}
