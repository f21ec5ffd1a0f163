using UnityEngine;
using UnityEngine.UI;

public class IslandBraveAerialController : MonoBehaviour {

	private void Start() {
		// Rocks the object to -40 degrees on Z and back, endlessly.
		LeanTween.rotateZ(gameObject, -40, 10).setEase(LeanTweenType.easeInOutCirc).setLoopPingPong();
	}

}
