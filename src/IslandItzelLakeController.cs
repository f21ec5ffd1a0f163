using UnityEngine;
using UnityEngine.UI;

public class IslandItzelLakeController : MonoBehaviour {

	private void Start() {
		// Fades the object's alpha to zero and back over 5 s, endlessly.
		LeanTween.alpha(gameObject, 0, 5).setEaseInOutQuad().setLoopPingPong();
	}

}
