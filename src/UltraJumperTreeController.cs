/*
 * Keeps a vertical window of tree layers around the player, each layerHeight (10) units tall.
 * Setup drops layers more than three away from the player and spawns a fresh stack above the last
 * one. A landing destroys or sleeps the layers below and forwards the event to the rest, and
 * NewLayerReached adds one layer three above the player. Each landing and setup also moves the
 * safety ring a few layers below and sets its target layer. The tree owns the layers list and
 * flips the static switch flag that switch platforms read on every lift-off.
 */
using UnityEngine;
using System.Collections.Generic;
using MelbeRia;

public class UltraJumperTreeController : MonoBehaviour
{
	public static bool switchPlatformsAltRetracted;

	public UltraJumperPlayerController player;
	public UltraJumperSafetyPlatform safetyRing;
	public UltraJumperTreeLayerController layerPrefab;

	public const float layerHeight = 10f;
	List<UltraJumperTreeLayerController> layers;

	UltraJumperSceneController scene;
	int initialLayer;

	void Awake()
	{
		scene = Util.FindScene<UltraJumperSceneController>();
		layers = new List<UltraJumperTreeLayerController>();
	}

	public static int HeightToLayer(Transform t)
	{
		// Flooring keeps negative heights in negative layers: y 25 gives layer 2, and y -1 gives
		// layer -1.
		return Mathf.FloorToInt(t.position.y / layerHeight);
	}

	public void Clear()
	{
		foreach (var layer in layers)
		{
			layer.Sleep(true);
		}
	}

	public void Setup()
	{
		int playerLayer = HeightToLayer(player.transform);

		// delete unneeded layers
		for (int i = layers.Count - 1; i >= 0; i--)
		{
			var layer = layers[i];
			// Example: with the player on layer 5, layers whose y lies from 20 to 80 (layers 2 to
			// 8) survive.
			if (layer.transform.position.y < (playerLayer - 3) * layerHeight)
			{
				layers.RemoveAt(i);
				Destroy(layer.gameObject);
				continue;
			}
			if (layer.transform.position.y > (playerLayer + 3) * layerHeight)
			{
				layers.RemoveAt(i);
				Destroy(layer.gameObject);
				continue;
			}
		}

		// An empty tree also gets two layers below the start, and a rebuild stacks directly above
		// the remaining layers.
		int firstOffset = layers.Count > 0 ? 0 : -2;
		// spawn new ones
		initialLayer = layers.Count == 0 ? 0 : HeightToLayer(layers[layers.Count - 1].transform) + 1;
		// Example with no layers: i runs from -2 to 2, which spawns layers -2 to 2, and only layer
		// 1 gets the starting platform.
		for (int i = firstOffset; i < 3; i++)
		{
			var newLayer = Spawn();
			newLayer.transform.SetLocalPosY((initialLayer + i) * layerHeight);
			if (i == 1)
				newLayer.SetupDefaultPlatform();
			else
				newLayer.SetupEmpty();
		}
			

		// The ring goes three layers below the player's layer and aims at the first new layer.
		safetyRing.TeleportUp(playerLayer - 3);
		safetyRing.targetLayer = initialLayer;
	}

	public void OnPlayerLiftOff()
	{
		switchPlatformsAltRetracted = !switchPlatformsAltRetracted;
		foreach (var layer in layers)
		{
			layer.OnPlayerLiftOff(player);
		}
	}

	public void OnPlayerLanding()
	{
		int playerLayer = HeightToLayer(player.transform);

		for (int i = layers.Count - 1; i >= 0; i--)
		{
			var layer = layers[i];
			// Layers more than four below the player are destroyed, and the rest below the
			// player's layer are slept instead of getting the landing event.
			if (layer.transform.position.y < (playerLayer - 4) * layerHeight)
			{
				layers.RemoveAt(i);
				Destroy(layer.gameObject);
				continue;
			}
			// sleep layers below the player
			if (layer.transform.position.y < playerLayer * layerHeight)
			{
				layer.Sleep(true);
				continue;
			}
			layer.OnPlayerLanding(player);
		}

		safetyRing.TeleportUp(playerLayer - 3);
		// After a landing the ring aims two layers below the player.
		safetyRing.targetLayer = playerLayer - 2;

		scene.IncreaseProgress();
	}

	UltraJumperTreeLayerController Spawn()
	{
		var l = Instantiate(layerPrefab);
		l.transform.parent = this.transform;
		layers.Add(l);
		return l;
	}

	public void NewLayerReached()
	{
		// The new layer always sits three above the player's current layer, so it is out of view.
		int spawnLayer = HeightToLayer(player.transform) + 3;
		var newLayer = Spawn();
		newLayer.transform.SetLocalPosY(spawnLayer * layerHeight);
		// Parity alternates layer types: with initialLayer 0, even layers get the sparse
		// alternative setup and odd layers get the weighted setup.
		if ((spawnLayer + initialLayer) % 2 == 0)
			newLayer.SetupAlternative(scene.progress);
		else
			newLayer.Setup(scene.progress);
	}
}
