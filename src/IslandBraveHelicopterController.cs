using UnityEngine;
using UnityEngine.UI;

public class IslandBraveHelicopterController : MonoBehaviour {

	private void Start() {
		// Bobs the object one unit up and back, 2 s each way, endlessly.
		LeanTween.moveLocalY(gameObject, transform.localPosition.y + 1f, 2).setEaseInOutSine().setLoopPingPong();
	}

}
