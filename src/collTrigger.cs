using UnityEngine;

/// <summary>
/// Sets trigger on a collision with either non-empty tag; it stays set until another script clears
/// it.
/// </summary>
public class collTrigger : MonoBehaviour {
	public bool trigger;
	public string _tag1, _tag2;

	void OnCollisionEnter(Collision coll) {
		if (!string.IsNullOrEmpty (_tag1) && coll.gameObject.tag == _tag1)
			trigger = true;
		if (!string.IsNullOrEmpty (_tag2) && coll.gameObject.tag == _tag2)
			trigger = true;
	}
}
