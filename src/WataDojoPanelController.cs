/*
 * Slides a panel back and forth between two limits forever, then sets up its target. It starts at
 * the initialMove fraction along the line and heads to a random end. The first leg takes time in
 * proportion to the distance left. After that, LoopMove ping-pongs over full legs of timing
 * seconds.
 */
using UnityEngine;
using MelbeRia;

public class WataDojoPanelController : MonoBehaviour
{
	[Range(0f, 1f)]
	public float initialMove;
	public Vector3 leftMoveLimit;
	public Vector3 rightMoveLimit;
	public float timing;

	bool initialGoRight;

	public void Setup()
	{
		// Each full leg takes at least 3 seconds.
		if (timing < 3f)
			timing = 3f;

		var initialVector = Vector3.Lerp(leftMoveLimit, rightMoveLimit, initialMove);
		transform.position = initialVector;

		initialGoRight = Util.RandomBool();
		Vector3 destination = initialGoRight ? rightMoveLimit : leftMoveLimit;
		float totalLength = Vector3.Distance(leftMoveLimit, rightMoveLimit);
		float initialLength = Vector3.Distance(initialVector, destination);
		// Example: initialMove 0.25 heading right covers 0.75 of the line, so with timing 4 the
		// first leg takes 3 seconds.
		var initialTime = (initialLength / totalLength) * timing;
		LeanTween.move(this.gameObject, destination, initialTime).setEaseInOutSine().setOnComplete(LoopMove);

		GetComponentInChildren<WataDojoTargetController>().Setup();
	}

	void LoopMove()
	{
		// The first leg ended at the other end, so the loop starts by heading back.
		var destination = initialGoRight ? leftMoveLimit : rightMoveLimit;
		LeanTween.move(this.gameObject, destination, timing).setEaseInOutSine().setLoopPingPong();
	}
}
