/*
 * While active, spins and lowers the object by fixed amounts each frame.
 */
using UnityEngine;

public class Jumper : MonoBehaviour {
	public bool active;

	void Update () {
		if (active) {
			transform.Rotate (Vector3.up * 50);
			transform.Translate (Vector3.down * 0.005f);
		}
	}
}
