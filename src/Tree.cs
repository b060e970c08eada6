/*
 * After half a second, disables the collider, stops the body, raises drag and destroys the tree
 * five seconds later, just once.
 */
using UnityEngine;

public class Tree : MonoBehaviour {
	private float _timer = 0.5f;

	void Update () {
		if (_timer > 0)
			_timer -= Time.deltaTime;
		else if (GetComponent<Collider>().enabled) {
			GetComponent<Collider>().enabled = false;
			GetComponent<Rigidbody> ().velocity = Vector2.zero;
			GetComponent<Rigidbody> ().drag = 5;
			Destroy (this.gameObject, 5);
		}
	}
}
