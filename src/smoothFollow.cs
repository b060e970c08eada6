using UnityEngine;

/// <summary>
/// Follows the ball smoothly and turns about y to rotation, which gameController sets to the
/// camera's yaw.
/// </summary>
public class smoothFollow : MonoBehaviour {
	public float rotation;
	public float smooth = 5f;
	private Transform _target;

	void Start () {
		_target = GameObject.FindGameObjectWithTag ("Player").transform;
	}

	void LateUpdate () {
		transform.position = Vector3.Lerp (transform.position, _target.position, Time.deltaTime * smooth);
		transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (0, rotation, 0), Time.deltaTime * smooth);
	}
}
