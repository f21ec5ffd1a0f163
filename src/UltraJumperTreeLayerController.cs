/*
 * Builds one ring of platforms for a tree layer. It picks a random mesh and one of 16 yaw steps,
 * then instantiates platform prefabs spaced evenly around the circle. The choice is either the
 * default single platform, a progress-weighted mix from pool, or a sparse, often empty mix from
 * poolAlt. It keeps the spawned platforms and forwards lift-off, landing and sleep to each one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MelbeRia;

public class UltraJumperTreeLayerController : MonoBehaviour
{
	public GameObject[] platformPrefabs;
	public Mesh[] meshes;
	List<UltraJumperPlatform> platforms;
	/// <summary>
	/// Entries are prefab ids; in Setup, weights[i] is the chance weight of pool[i].
	/// </summary>
	int[] pool = new []{0, 2, 3, 4};
	int[] poolAlt = new []{0, 1, 5};

	void Awake()
	{
		platforms = new List<UltraJumperPlatform>();
	}

	void SetupLooks()
	{
		var m = meshes[UnityEngine.Random.Range(0, meshes.Length)];
		GetComponentInChildren<MeshFilter>().mesh = m;


		// Range(0, 16) is an int, so the yaw is a multiple of 22.5 degrees.
		float r = UnityEngine.Random.Range(0, 16) * 360f / 16f;
		transform.localEulerAngles = Vector3.up * r;
	}

	public void SpawnPlatform(int id, float rotation)
	{
		var prefab = platformPrefabs[id];
		var go = UnityEngine.Object.Instantiate(prefab, prefab.transform.position, Quaternion.Euler(0, rotation, 0));
		// With worldPositionStays false, the prefab's own position and the given yaw become local
		// to the rotated layer.
		go.transform.SetParent(transform, false);
		var platform = go.GetComponentInChildren<UltraJumperPlatform>();
		platform.Setup();
		platforms.Add(platform);
	}

	public void SpawnInCircle(List<int> ids)
	{
		for (int i = 0; i < ids.Count; i++)
		{
			// Integer division spaces the yaws: 3 platforms give 0, 120 and 240, and 7 give 0, 51,
			// 102, 154, 205, 257 and 308.
			SpawnPlatform(ids[i], (i * 360) / ids.Count);
		}
	}

	public void SetupEmpty()
	{
		SetupLooks();
	}

	public void SetupDefaultPlatform()
	{
		SetupLooks();

		// Subtracting the layer's yaw puts the starting platform under the camera's heading
		// despite the random layer rotation.
		float rotation = Camera.main.transform.eulerAngles.y - transform.localEulerAngles.y;
		SpawnPlatform(0, rotation);
	}

	public void Setup(float progress)
	{
		SetupLooks();

		// The last term adds 2 at progress 0, 1 at progress 0.5 and 0 at progress 1, so early
		// layers hold more platforms.
		int count = 2 + Util.RandomInt(3) + Mathf.FloorToInt((1f - progress) * 2f);

		var ids = new List<int>();
		// Prefab 0 fades out as progress rises, prefab 4 grows from 0.1 to about 0.77, prefab 3
		// stays at 1, and prefab 2 gets a small fixed weight.
		float[] weights = new[]
		{
			1f - progress,
			0.25f,
			1f,
			progress / 1.5f + 0.1f
		};

		if (Util.RandomBool(4))
		{
			ids.Add(2);
			// Once prefab 2 is placed, its slot weight is zero for the remaining picks.
			weights[1] = 0f;
		}
		else
		{
			ids.Add(0);
		}

		for(int i = 1; i < count; i++)
		{
			// The weighted draw returns a slot, and pool turns it into the prefab id.
			int idx = pool[Util.RandomWeighted(weights)];
			if (idx == 2)
				weights[1] = 0f;
			ids.Add(idx);
		}

		SpawnInCircle(ids);
	}

	public void SetupAlternative(float progress)
	{
		SetupLooks();
		// The layer stays empty unless a roll falls under progress + 0.2: about 80% empty at
		// progress 0, and never empty from progress 0.8.
		if (UnityEngine.Random.value > progress + 0.2f)
			return;

		int count = 2 + Util.RandomBoolAsInt();

		var ids = new List<int>();
		for(int i = 0; i < count; i++)
		{
			ids.Add(poolAlt[UnityEngine.Random.Range(0, poolAlt.Length)]);
		}

		SpawnInCircle(ids);
	}

	public void OnPlayerLiftOff(UltraJumperPlayerController player)
	{
		foreach (var p in platforms)
		{
			p.OnPlayerLiftOff(player);
		}
	}

	public void OnPlayerLanding(UltraJumperPlayerController player)
	{
		foreach (var p in platforms)
		{
			p.OnPlayerLanding(player);
		}
	}

	public void Sleep(bool sleep)
	{
		foreach (var p in platforms)
		{
			p.Sleep(sleep);
		}
	}
}
