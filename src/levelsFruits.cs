using UnityEngine;
using UnityEngine.SceneManagement;

public class levelsFruits : MonoBehaviour {

	/// <summary>
	/// Resumes time and loads the next level through the loadingLevel scene.
	/// </summary>
	public static void ActivateFruitDrop() {
		Time.timeScale = 1f;
		SceneManager.LoadScene ("loadingLevel");
	}
}
