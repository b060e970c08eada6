/*
 * Drives a hazard that follows the ball while counting down, then drops and explodes. Once
 * activate is set, Update shows an alert each second for three seconds and drifts toward the ball.
 * It then enables physics and starts a three-second timer; a collision reported by collTrigger
 * costs a life. A negative timer makes the next frame spawn smoke, play the explosion sound and
 * destroy the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Obstacle : MonoBehaviour {
	public bool activate;
	private float _timer;
	private int currAction;

	private float _destroyTimer;

	public string _message;
	public int alertDeltaPosition;
	private Transform _ball, _canvas;

	public GameObject textPrefab, smokePrefab;
	private GameObject clone;

	private Rigidbody _Rb;
	public collTrigger _Coll;

	private GameObject _fakeShadow;
	private audioController _sound;

	void Start () {
		// Requires the spawned UI canvas, a child "Model" with a Rigidbody and collTrigger, a
		// shadow child, and a Player with audioController.
		_canvas = GameObject.Find ("CanvasUI(Clone)").transform;
		_Rb = transform.Find ("Model").GetComponent<Rigidbody>();
		_Coll = _Rb.GetComponent<collTrigger> ();
		_ball = GameObject.FindGameObjectWithTag ("Player").transform;
		_fakeShadow = transform.Find ("SoftShadowProjector").gameObject;
		_fakeShadow.SetActive (false);
		_sound = GameObject.FindGameObjectWithTag ("Player").GetComponent<audioController> ();
	}

	void Update () {
		if (activate) {
			_timer += Time.deltaTime;
			if (_timer < 3) {
				// Prints "3...", then "2..." once past one second, and "1..." past two.
				if (_timer > currAction) {
					ShowAlert (_message + (3 - currAction) + "...");
					currAction++;
				}
				// A ball above height 1 arms the explosion, which fires once activate goes false.
				if (_ball.position.y > 1) {
					_destroyTimer = -1;
				}
				else {
					transform.position = Vector3.Lerp (transform.position, _ball.position, Time.deltaTime * 1);
				}
			} else {
				_Rb.isKinematic = false;
				_destroyTimer = 3;
				activate = false;
				_fakeShadow.SetActive (true);
			}
		}

		//bomb hit
		else if (_destroyTimer < 0) {
			if (smokePrefab != null) {
				GameObject tmp = Instantiate (smokePrefab, _Rb.transform.position, Quaternion.identity);
				// Clearing smokePrefab lets the explosion run only once.
				smokePrefab = null;
				Destroy (tmp, 4);
				Destroy (this.gameObject);
				_sound.PlaySound ("explosion", transform.position);
			}
		}
		else if(_destroyTimer > 0)
			_destroyTimer -= Time.deltaTime;

		if (_Coll.trigger) {
			_ball.GetComponent<ballController> ().changeLifes (-1);
			_destroyTimer = -1;
			_Rb.GetComponent<Collider> ().enabled = false;
			_Coll.trigger = false;
			activate = false;
		}
	}

	private void ShowAlert(string _text) {
		clone = Instantiate (textPrefab, Vector2.zero, Quaternion.identity);
		// Placed first among the canvas children so it draws behind other UI; it is removed after
		// half a second.
		clone.transform.SetParent (_canvas);
		clone.transform.SetAsFirstSibling ();
		clone.transform.localPosition = new Vector2(0, alertDeltaPosition);
		clone.GetComponent<Text> ().text = _text;
		Destroy (clone.gameObject, 0.5f);
	}
}
