using UnityEngine;

public class ballController : MonoBehaviour {

	/// <summary>
	/// Hands a change of lives on to the loaded game.
	/// </summary>
	public void changeLifes(int _lifes) {
		Singleton<gameController>.Instance.changeLifes (_lifes);
	}
}
