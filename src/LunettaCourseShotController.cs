/*
 * A projectile that flies right at a set speed, stops colliding after 1.25 seconds and destroys
 * itself after 3. Vanish halts and hides it at once and stops its particles, then destroys it a
 * second later.
 */
using UnityEngine;
using System.Collections;

public class LunettaCourseShotController: MonoBehaviour {
	public float speed;

	Rigidbody2D body;

	void Awake() {
		body = GetComponent<Rigidbody2D>();
	}

	IEnumerator Start() {
		body.velocity = Vector2.right * speed;
		GetComponent<TrailRenderer>().sortingLayerName = SortingLayers.Overlay.ToString();
		Destroy(gameObject, 3);
		yield return new WaitForSeconds(1.25f);
		GetComponent<Collider2D>().enabled = false;
	}

	public void Vanish() {
		body.velocity = Vector2.zero;
		GetComponent<Collider2D>().enabled = false;
		GetComponent<SpriteRenderer>().enabled = false;
		GetComponent<ParticleSystem>().Stop();
		Destroy(gameObject, 1);
	}
}
