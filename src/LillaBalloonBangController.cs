/*
 * Plays a bang at a randomized pitch near 1, removes its sprite after 0.05 seconds, and destroys
 * itself after one second.
 */
using UnityEngine;

public class LillaBalloonBangController : MonoBehaviour
{
	void Start()
	{
		var audio = GetComponent<AudioSource>();
		audio.pitch = Util.RandomInNeighbourhood(1f, .5f);
		audio.Play();

		Destroy(GetComponent<SpriteRenderer>(), .05f);
		Destroy(gameObject, 1f);
	}
}
