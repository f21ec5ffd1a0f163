/*
 * A temple crystal that charges while it has a clear line to the fire, or, for the Dark type,
 * while that line is blocked. The gem spins, rises and brightens with the charge, and charged
 * means a charge above 0.95. Setup resets the charge and picks colors. A Once crystal stops
 * updating after it is charged, while other types can lose their charge again.
 */
using UnityEngine;

public class ItzelTempleTargetController : MonoBehaviour
{
	public ItzelTempleTargetType type;

	public Transform fire;
	public Transform gem;

	public float charge;
	public bool charged { get { return charge > .95f; } }

	PlusOneController plusOne;

	public Color litColor;
	public Color unlitColor;

	float velocity;
	
	Material material;
	ParticleSystem energyField;
	AudioSource audioSource;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();

		material = gem.GetComponent<MeshRenderer>().material;
		energyField = GetComponentInChildren<ParticleSystem>();
		plusOne = GetComponentInChildren<PlusOneController>();
	}

	void Start()
	{
		plusOne.goodHitPoints = ItzelTempleSceneController.scorePerCrystal;
		plusOne.SetWorldPosition(transform.position + Vector3.up);
		plusOne.Setup();
	}

	public void Setup(ItzelTempleTargetType type)
	{
		charge = 0;
		this.type = type;
		
		switch (type)
		{
			case ItzelTempleTargetType.Keep:
				litColor = Util.ColorFromHex(0x00BAFFFF);
				break;
			case ItzelTempleTargetType.Once:
				litColor = Util.ColorFromHex(0xFFD200FF);
				break;
			case ItzelTempleTargetType.Dark:
				litColor = Util.ColorFromHex(0xDC00B5FF);
				break;
		}

		// The unlit color is the lit color at half brightness.
		unlitColor = Color.Lerp(Color.black, litColor, .5f);
	}

	public void Setup(float progress)
	{
		// The dark weight rises with progress to 0.5 at progress 0.5, then falls back.
		var darkWeight = progress < .5f ? progress : 1f - progress;
		Setup((ItzelTempleTargetType)Util.RandomWeighted(new float[]{ 0f, 2f, 2f - progress, darkWeight }));
	}

	void Update()
	{
		// visual feedback
		gem.Rotate(Vector3.forward * charge * 60f * Time.deltaTime);
		gem.SetLocalPosY(charge * (.3f + Mathf.Sin(Time.time) / 8f));
		material.color = Color.Lerp(unlitColor, litColor, charge);

		Util.PlayOrStop(energyField, charged, false);

		if (charged && type == ItzelTempleTargetType.Once)
			return;

		// collisions
		var fireInSight = !Physics.Raycast(transform.position, fire.position - transform.position, transform.position.magnitude);

		// == binds before ^, so a Dark crystal aims for 1 only when the fire is hidden, and other
		// types only when it is in sight.
		var goodFocus = fireInSight ^ type == ItzelTempleTargetType.Dark ? 1 : 0;

		var prevCharge = charge;
		charge = Mathf.SmoothDamp(charge, goodFocus, ref velocity, .5f);

		// The charging sound plays while the charge rises below 0.75 and stops as soon as the
		// charge falls.
		if (charge < prevCharge && audioSource.isPlaying)
			audioSource.Stop();
		else if (charge > prevCharge && charge < .75f && !audioSource.isPlaying)
			audioSource.Play();
	}

	public void ShowPoints()
	{
		plusOne.AppearAndFade(true);
	}
}
