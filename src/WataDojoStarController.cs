/*
 * Drives a thrown star. Charge scales its particle emission while aiming. Shoot clears the charge,
 * spins the star and fires it at a target with speed and trail length from strength. On its first
 * collision it stops physics and sticks to whatever it hit.
 */
using UnityEngine;
using MelbeRia;

public class WataDojoStarController : MonoBehaviour
{
	Rigidbody body;
	ParticleSystem charge;
	TrailRenderer trail;

	void Start()
	{
		body = GetComponent<Rigidbody>();
		trail = GetComponent<TrailRenderer>();
		charge = GetComponent<ParticleSystem>();

		Charge(0f);
	}

	public void Shoot(float strength, Vector3 target)
	{
		trail.time = strength * 5f;

		charge.Stop();
		charge.Clear();

		transform.LookAt(target);
		body.AddTorque(transform.up * 360f, ForceMode.Impulse);
		// Speed is (0.5 + strength) * 40: strength 0 gives 20, and strength 1 gives 60.
		body.velocity = (target - transform.position).normalized * (0.5f + strength) * 40f;
	}

	public void Charge(float amount)
	{
		Util.Emission(charge, amount * 20f);
	}

	void OnCollisionEnter(Collision coll)
	{
		Util.RunCoroutine(Util.MuffleTrailCr(trail, 0.5f), gameObject);

		// The star turns kinematic and is parented to the hit object, so it rides along with a
		// moving panel.
		body.detectCollisions = false;
		body.isKinematic = true;
		transform.SetParent(coll.transform);

		GetComponent<AudioSource>().Play();
	}
}
