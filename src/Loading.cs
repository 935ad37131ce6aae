/*
 * Spins the object clockwise by speed degrees on every physics step.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
	public float speed = 5;

	void FixedUpdate()
	{
		transform.Rotate(Vector3.back, speed);
	}
}
