/*
 * Offsets the calibration point by tilt minus the saved Tilt, times 200: 0.1 moves it 20 units.
 */
using UnityEngine;

public class calibrationCircle : MonoBehaviour {
	private float yAdd;
	private Transform point;

	void Start () {
		resetCalibration ();
		point = transform.Find ("calibrationPoint");
	}

	public void resetCalibration() {
		yAdd = PlayerPrefs.GetFloat("Tilt");
	}

	void Update () {
		point.localPosition = new Vector2 (0, (Input.acceleration.y - yAdd))*200;
	}
}
