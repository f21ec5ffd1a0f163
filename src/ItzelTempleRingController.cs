/*
 * Drives one rotatable temple ring. Start places radius × 10 pillars around it and records the
 * pillars in front of each of the eight crystal directions. While playing, pressing on a collider
 * whose parent is this ring selects it. Dragging then turns the ring around the screen point of
 * world up, with a smaller turn cap on wider rings, and a grinding sound plays. Setup fills
 * pillars for a stage from crystal types; SetupTutorial fills or empties fixed pillars.
 */
using System.Collections.Generic;
using UnityEngine;
using Lean.Touch;

public class ItzelTempleRingController : MonoBehaviour
{
	const int minRadius = 1;
	const int maxRadius = 6;
	const int degrees = 360;

	const int crystalsCount = 8;
	/// <summary>
	/// 360 / 8 = 45 degrees between crystals.
	/// </summary>
	const int degreesPerCrystal = degrees / crystalsCount;

	[Range(minRadius, maxRadius)]
	public int radius;
	int pillarsAngle;

	public ItzelTemplePillarController pillarPrefab;
	ItzelTemplePillarController[] pillars;
	List<int> pillarsInTheWay;

	public LayerMask layerMask;
	bool selected;

	Vector2 screenCenter;

	ItzelTempleSceneController scene;
	AudioSource audioSource;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();

		scene = Util.FindScene<ItzelTempleSceneController>();
		screenCenter = Camera.main.WorldToScreenPoint(Vector3.up);
	}

	void Start()
	{
		// For example, radius 3 gives 30 pillars, 12 degrees apart.
		var pillarsCount = radius * 10;
		pillars = new ItzelTemplePillarController[pillarsCount];
		pillarsAngle = degrees / pillarsCount;
		for (int i = 0; i < pillarsCount; i++)
		{
			var pillar = Instantiate(pillarPrefab);
			pillar.transform.SetParent(transform, false);
			pillar.radius = -radius;
			pillar.angle = pillarsAngle * i;
			pillars[i] = pillar;
		}

		pillarsInTheWay = new List<int>();
		for (int i = 0; i < crystalsCount; i++)
			pillarsInTheWay.AddRange(PillarsInTheWay(i));
	}

	void Update()
	{
		if (!scene.playing)
			StopGrinding();
		else
		{		
			var fingers = LeanTouch.GetFingers(true, 1);

			if (fingers == null || fingers.Count == 0)
			{
				selected = false;
				StopGrinding();
			}
			else
			{
				var finger = fingers[0];
				// Selection is decided only on the press, so it holds while the finger stays down,
				// even if it slides off the ring.
				if (finger.Down && !selected)
				{
					RaycastHit hit;
					if (Physics.Raycast(finger.GetRay(), out hit, float.PositiveInfinity, layerMask))
						selected = hit.collider.transform.parent.gameObject == gameObject;
					else
						selected = false;
				}

				if (!selected)
					StopGrinding();
				else
				{
					if (!audioSource.isPlaying)
						audioSource.Play();

					var angle = finger.GetDeltaRadians(screenCenter, screenCenter) * Mathf.Rad2Deg;
					// The per-frame turn is capped at 6 degrees for radius 1 and at 1 degree for
					// radius 6.
					var maxAngle = (maxRadius - radius) + 1;
					angle = Mathf.Clamp(angle, -maxAngle, maxAngle);
				
					transform.rotation = transform.rotation * Quaternion.AngleAxis(-angle, transform.up);
				}
			}
		}
	}

	void StopGrinding()
	{
		if (audioSource.isPlaying)
			audioSource.Stop();
	}

	public void SetupTutorial(bool fill, params int[] except)
	{
		for (int i = 0; i < pillars.Length; i++)
		{
			var except_i = false;
			for (int j = 0; j < except.Length; j++)
				if (i == except[j])
				{
					except_i = true;
					break;
				}

			// With fill set, every pillar except the listed ones gets blocks; without it, only the
			// listed ones do.
			if (except_i ^ fill)
				pillars[i].SetupBlocks(0);
			else
				pillars[i].SetupEmpty();
		}
	}

	/// <summary>
	/// Keep crystals get empty pillars in front, Dark ones blocked pillars, and other types random
	/// pillars, sized by progress.
	/// </summary>
	public void Setup(ItzelTempleTargetType[] crystals, float progress)
	{
		// pillars in the way
		for (int i = 0; i < crystals.Length; i++)
			foreach (var pillar_i in PillarsInTheWay(i))
				switch (crystals[i])
				{
					default:
						pillars[pillar_i].SetupRandom(progress);
						break;
					case ItzelTempleTargetType.Keep:
						pillars[pillar_i].SetupEmpty();
						break;
					case ItzelTempleTargetType.Dark:
						pillars[pillar_i].SetupBlocks(progress);
						break;
				}

		// pillars not in the way
		for (int i = 0; i < pillars.Length; i++)
			if (!pillarsInTheWay.Contains(i))
				pillars[i].SetupRandom(progress);

		// Rotates the ring so that one random crystal, from a random starting point, faces a
		// pillar of the wrong kind, an empty one for Dark, a blocked one otherwise, so that the ring
		// has to be turned.
		var startCrystal = Util.RandomInt(crystals.Length);
		for (int i = 0; i < crystals.Length; i++)
		{
			var c = (startCrystal + i) % crystals.Length;
			var crystal = crystals[c];
			
			if (crystal == ItzelTempleTargetType.None)
				continue;

			var checkBlock = crystal == ItzelTempleTargetType.Dark;

	 		var startPillar = Util.RandomInt(pillars.Length);
	 		for (int p = 0; p < pillars.Length; p++)
	 		{
	 			var pillar = pillars[(p + startPillar) % pillars.Length];
	 			// Dark needs a block in front, other types an empty pillar; the other kind is picked.
	 			if ((pillar.blocksCount == 0) == checkBlock)
	 			{
	 				// For example, crystal 2 sits at 90 degrees; if the chosen pillar sits at 36
	 				// degrees, the ring turns by 54 degrees so that pillar faces it.
	 				var angle = c * degreesPerCrystal;
	 				transform.localEulerAngles = transform.up * (angle - pillar.angle);
	 				return;
	 			}
	 		}
		}
	}

	/// <summary>
	/// Converts the crystal's angle into a fractional pillar index and returns the nearest pillar,
	/// or both neighbors on an exact half. With 12-degree pillars, crystal 1 gives 3.75, which is
	/// pillar 4, and crystal 2 gives 7.5, which is pillars 7 and 8.
	/// </summary>
	List<int> PillarsInTheWay(int crystalIndex)
	{
		float towardsIndex = crystalIndex * degreesPerCrystal;
		towardsIndex /= pillarsAngle;
		var remainder = towardsIndex % 1;

		var pillars = new List<int>();
		if (remainder <= .5f)
			pillars.Add(Mathf.FloorToInt(towardsIndex));
		if (remainder >= .5f)
			pillars.Add(Mathf.CeilToInt(towardsIndex));
		return pillars;
	}
}
