/*
 * Moves the Target rigidbody from keyboard axes on desktop or device tilt elsewhere, as a
 * camera-relative horizontal force applied only while on the ground. The tilt baseline is static
 * and shared by every instance.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	static private float DeadZone = 0.05f;
	public bool IsPaused;

	public float Speed = 1000.0f;
	public GameObject Target;

	private Rigidbody _rb;
	static private Vector3 initialRotation;

	public bool drunkenMode;
	public bool OnGround;

	void Start()
	{
		if (SystemInfo.deviceType != DeviceType.Desktop) {
			// Mobile uses the saved Tilt value as its baseline; desktop reads the current
			// acceleration.
			initialRotation = new Vector3 (0, 0, PlayerPrefs.GetFloat ("Tilt"));
		} else {
			CalibrateAccelerometer ();
		}
		_rb = Target.GetComponent<Rigidbody>();
	}

	void Update () {
		// Counts as grounded below height 0.6.
		if (transform.position.y < 0.6f)
			OnGround = true;
		else
			OnGround = false;
	}

	void FixedUpdate()
	{
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			if (IsPaused)
				return;
			var Horizontal = Input.GetAxis ("Horizontal");
			var Vertical = Input.GetAxis ("Vertical");
			var dir = (new Vector3 (Horizontal, 0, Vertical));
			dir = GetAccelerometer (dir);

			// Move object
			Vector3 move = Camera.main.transform.TransformDirection (dir);
			move.y = 0;
			move.Normalize ();
			if (OnGround) {
				if (drunkenMode)
					_rb.AddForce (move * Speed * Time.deltaTime * 2 * (Random.value - 0.25f));
				else if (move != Vector3.zero) {
					_rb.AddForce (move * Speed * Time.deltaTime);
				}
			}
		} else {
			if (IsPaused)
				return;
			// remap the device acceleration axis to game coordinates:
			//  XY plane of the device is mapped onto XZ plane
			var dir = (new Vector3 (Input.acceleration.x , 0, Input.acceleration.y));
			dir = GetAccelerometer (dir);

			// Move object
			Vector3 move = Camera.main.transform.TransformDirection (dir);
			move.y = 0;
			move.Normalize ();
			if (OnGround && move != Vector3.zero) {
				Target.GetComponent<Rigidbody> ().AddForce (move * Speed * Time.deltaTime);
			}
		}
	}

	public void CalibrateAccelerometer()
	{
		// Stores the vertical tilt in z, which GetAccelerometer subtracts from the forward axis.
		initialRotation = new Vector3 (0, 0, Input.acceleration.y);
	}

	/// <summary>
	/// Subtracts the baseline, zeroes axes within 0.05 (0.03 becomes 0), and caps the length at 1.
	/// </summary>
	static private Vector3 GetAccelerometer(Vector3 accelerator) {
		float x = accelerator.x - initialRotation.x;
		float y = accelerator.z - initialRotation.z;

		if (x > -DeadZone && x < DeadZone)
			x = 0;
		if (y > -DeadZone && y < DeadZone)
			y = 0;

		Vector3 dir = (new Vector3 (x,0,y));

		if (dir.sqrMagnitude > 1)
			dir.Normalize ();

		return dir;
	}
}
