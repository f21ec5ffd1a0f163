/*
 * Sprites, prefabs and materials are found by scanning their inspector arrays for the first
 * non-null entry with that name. Sounds go through a dictionary that is built on first use from
 * the sounds array, and AddSound can add to it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The art a scene looks up by name; a missing name gives null.
/// </summary>
public class AssetsIndexController : MonoBehaviour {

	public Sprite[] sprites;
	public GameObject[] prefabs;
	public AudioClip[] sounds;
	public Material[] materials;
	public Dictionary<string, AudioClip> soundsIndex;

	public Sprite GetSprite(string name) {
		return Find(sprites, name);
	}

	public GameObject GetPrefab(string name) {
		return Find(prefabs, name);
	}

	public Material GetMaterial(string name) {
		return Find(materials, name);
	}

	public AudioClip GetSound(string name) {
		IndexSoundsIfNeeded();
		AudioClip clip;
		soundsIndex.TryGetValue(name, out clip);
		return clip;
	}

	public void AddSound(AudioClip clip) {
		IndexSoundsIfNeeded();
		soundsIndex[clip.name] = clip;
	}

	void IndexSoundsIfNeeded() {
		if (soundsIndex != null) {
			return;
		}
		soundsIndex = new Dictionary<string, AudioClip>();
		// A null array gives an empty index. Where names repeat, the last clip in the array wins,
		// while Find keeps the first match.
		foreach (AudioClip clip in sounds ?? new AudioClip[0]) {
			soundsIndex[clip.name] = clip;
		}
	}

	static T Find<T>(T[] list, string name) where T : Object {
		foreach (T item in list ?? new T[0]) {
			if (item != null && item.name == name) {
				return item;
			}
		}
		return null;
	}
}
