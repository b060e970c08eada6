/*
 * Spins an object about its up or forward axis and bobs it along that axis with a random
 * per-object spin rate; objects named quiz are removed when Trivia is 0.
 */
using UnityEngine;

public class itemRotator : MonoBehaviour {
    public bool isVertical;
    Vector3 axis;
    public float amplitude;
    public bool isAnimated;

    public float angle = 0.5f;
    public float randomAngleRange = 0.25f;
    public float animSpeed = 1;

	// Use this for initialization
	void Start () {
        if (isVertical)
        {
            axis = Vector3.up;
        }
        else
        {
            axis = Vector3.forward;
        }

        // A positive angle shifts by up to ±randomAngleRange, so 0.5 becomes 0.25 to 0.75 degrees
        // per step. Zero or below gives no motion, only a fixed pose at 270 degrees on x with a
        // small random yaw.
        if(angle > 0)
        {
            angle += Random.Range(-randomAngleRange, randomAngleRange);
        }
        else
        {
            transform.rotation = Quaternion.Euler(new Vector3(270, Random.Range(-randomAngleRange, randomAngleRange), 0));
        }

        if(PlayerPrefs.GetInt("Trivia") == 0) // if game is not questions mode - delete all rounds of questions
        {
            if(name == "quiz")
            {
                Destroy(gameObject);
            }
        }
	}
	
	void FixedUpdate () {
        if (angle > 0)
        {
            transform.Rotate(axis * angle);
            // Adds the change in sin(2π·amplitude·t) since the last step, so the offset follows
            // one sine wave without drift: its peak is 1 unit and it runs at amplitude cycles per
            // second.
            transform.localPosition += amplitude * (Mathf.Sin(6.28f * amplitude * Time.time) - Mathf.Sin(6.28f * amplitude * (Time.time - Time.deltaTime))) * axis;
        }
	}
}
