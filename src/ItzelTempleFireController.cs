/*
 * Flickers a light with Perlin noise, varying its intensity upward from 1.5 and nudging its
 * horizontal position.
 */
using UnityEngine;

public class ItzelTempleFireController : MonoBehaviour
{
	Light fireLight;

	void Awake()
	{
		fireLight = GetComponent<Light>();
	}

	void Update()
	{
		var t = Time.time * 2f;
		fireLight.intensity = 1.5f + Mathf.PerlinNoise(t, t) / 2f;
		fireLight.transform.position = new Vector3(Mathf.PerlinNoise(t, 0f) / 10f, 2.3f, Mathf.PerlinNoise(0f, t) / 10f);
	}
}
