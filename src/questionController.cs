using UnityEngine;

public class questionController : Singleton<questionController> {
	public Animator windowAnimator;
}
