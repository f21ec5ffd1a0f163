/*
 * Puts a model in a numbered pose by cutting instantly to the Animator state "Pose N", then
 * setting blend shape weights by index from that pose's entry.
 */
using UnityEngine;

public class HeroPoseController : MonoBehaviour {

	public BlendShapeValues[] blendShapesForPose;

	private Animator anim;
	private SkinnedMeshRenderer skin;
	public int currentPose { get; private set; }

	private void Awake() {
		anim = GetComponent<Animator>();
		skin = GetComponentInChildren<SkinnedMeshRenderer>();
	}

	public void AssumePose(int index) {
		anim.CrossFade("Pose " + index, 0);

		int[] blendShapeValues = blendShapesForPose[index].values;
		for (int i = 0; i < blendShapeValues.Length; i++) {
			skin.SetBlendShapeWeight(i, blendShapeValues[i]);
		}

		currentPose = index;
	}

}
