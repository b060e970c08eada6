/*
 * Darkens the answer icons, then brightens one per answered question. The newest fades to white
 * over unscaled time and earlier ones turn white at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class answerDucks : MonoBehaviour {
	public static Image[] ducks;
	static bool addDuck;
	static int duckId;

	void Start () {
		ducks = GetComponentsInChildren<Image> ();

		foreach (var duck in ducks)
			duck.color = new Color (0, 0, 0, 0.8f);

		addDuck=false;
	}

	void FixedUpdate () {
		if (addDuck) {
			ducks [duckId].color = Color.Lerp (ducks [duckId].color, Color.white, Time.unscaledDeltaTime*3);
			if (ducks [duckId].color.a > 0.99f) {
				addDuck = false;
			}
		}
	}

	public static void addQuestionDuck() {
		// With 3 answered, icons 0 and 1 turn white and icon 2 fades.
		duckId = PlayerPrefs.GetInt ("QuestionsAnswered") - 1;
		for (int i = 0; i < duckId; i++)
			ducks [i].color = Color.white;
		addDuck = true;
	}
}
