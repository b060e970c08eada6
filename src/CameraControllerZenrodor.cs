/*
 * Each frame, eases the camera toward its target until it is within distance, scaled by damp, and
 * keeps it facing the target.
 */
using UnityEngine;

public class CameraControllerZenrodor : MonoBehaviour
{

	public Transform target;

	public float damp = 0.2f;
	public float distance = 10f;

	// Update is called once per frame
	void Update()
	{
		damp = Mathf.Clamp(damp, 0.01f, 10f);


		Vector3 pos = transform.position;
		Vector3 posTarget = target.position;
		Vector3 move = posTarget - pos;
		float eucDist = move.magnitude;
		if (Mathf.Abs(move.y) < 0.7 * distance) {
			//want camera above char

			move.y = 0;
		}



		if (eucDist > distance) {
			// Keeps only the gap beyond distance; at 15 away with distance 10, move is scaled by
			// 1/3.
			move *= 1 - distance / eucDist;
			transform.position = pos + move * Time.deltaTime / damp;
		}
		transform.LookAt (posTarget);

	}
}
