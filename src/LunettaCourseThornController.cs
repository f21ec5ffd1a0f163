using UnityEngine;

public class LunettaCourseThornController: MonoBehaviour {
	public Transform endTop;
	public Transform endBottom;
	public GameObject middlePrefab;
	public int length;

	LunettaCourseSceneController scene;
	CapsuleCollider2D coll;

	void Awake() {
		coll = GetComponent<CapsuleCollider2D>();
		scene = Util.FindScene<LunettaCourseSceneController>();
	}

	void Start() {
		// Each end moves 1.6 units further out per length step, so the column grows symmetrically
		// around the origin.
		Util.SetLocalPosY(endTop, 2.4f + 1.6f * length);
		Util.SetLocalPosY(endBottom, -2.4f - 1.6f * length);

		// Places one middle piece per length unit, spaced 3.2 apart and centered. For length 2, i
		// takes 1 and -1, giving pieces at 1.6 and -1.6 with the ends at 5.6 and -5.6. Length 0
		// adds none.
		for (int i = length - 1; i > -length; i -= 2) {
			GameObject middle = Instantiate(middlePrefab);
			middle.transform.SetParent(transform, false);
			Util.SetLocalPosY(middle.transform, 1.6f * i);
		}

		Vector2 size = coll.size;
		// The collider's height grows with the column. Length 2 gives 9.6 + 6.4 = 16, so it
		// reaches 8 above and below the center.
		size.y = 9.6f + 1.6f * length * 2;
		coll.size = size;
	}

	/// <summary>
	/// The drain from ongoing contact is half the shock cloud's rate; the entry damage is the same
	/// 0.1.
	/// </summary>
	void OnTriggerStay2D(Collider2D other) {
		Hit(other, 0.005f, true);
	}

	void OnTriggerEnter2D(Collider2D other) {
		Hit(other, 0.1f, false);
	}

	void Hit(Collider2D other, float damage, bool recurring) {
		LunettaCoursePlayerController player = other.GetComponent<LunettaCoursePlayerController>();
		if (player != null) {
			player.GetAilment();
			GameHitDesc hit = new GameHitDesc();
			hit.position = player.transform.position;
			hit.energyChange = -damage;
			hit.recurring = recurring;
			scene.OnHit(hit);
		}
	}
}
