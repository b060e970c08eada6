using UnityEngine;

/// <summary>
/// Base of the scene's single controllers: Instance is the loaded scene's live T, looked up again
/// once the one it held is gone with its scene.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = (T)FindObjectOfType (typeof(T));
			}
			return _instance;
		}
	}
}
