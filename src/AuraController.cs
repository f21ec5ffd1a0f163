using UnityEngine;

/// <summary>
/// The hero's glowing aura: particles along an arc round the mask, open at the bottom.
/// </summary>
[RequireComponent(typeof(ParticleSystem), typeof(ParticleSystemRenderer))]
public class AuraController : MonoBehaviour {

	public Heroes hero;
	public Vector3 scale = Vector3.one;
	public float arc = 360;
	public float radius = 1;

	public void Setup() {
		ParticleSystem particles = GetComponent<ParticleSystem>();
		ParticleSystem.ShapeModule shape = particles.shape;
		shape.arc = arc;
		shape.radius = radius;
		// The arc starts on the right and runs counter-clockwise; starting it half its length
		// before the top centres it over the head.
		transform.localEulerAngles = new Vector3(0, 0, 90 - arc / 2);
		transform.localScale = scale;
		GetComponent<ParticleSystemRenderer>().material = Util.FindAssetsIndex().GetMaterial("aura_" + HeroesMethods.Name(hero));
		particles.Play();
	}
}
