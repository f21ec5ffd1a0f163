/*
 * Makes a character talk through its child balloon. StartAnimating fills three balloon steps and
 * starts the balloon. The balloon's step events start the lip loop and trigger a gesture, and its
 * end event moves the scene on. Lips and eyes are blend-shape coroutines bound to this game
 * object, so StopAnimating can kill them all. talking is the request to speak, while lipsMoving
 * says a lip loop is still alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DoctorController : MonoBehaviour {
    public Heroes doctor;

    private SkinnedMeshRenderer mesh;
    private BalloonController balloon;

    private Animator anim;
    
    bool talking = false;
    bool lipsMoving = false;

	void Awake () {
        this.anim = this.GetComponent<Animator>();
        this.mesh = this.GetComponentInChildren<SkinnedMeshRenderer>();
        // The balloon must be a child, because OnEnable subscribes to it right after this.
        this.balloon = this.GetComponentInChildren<BalloonController>();
	}

    void OnEnable() {
        this.balloon.onBalloonStart += this.OnBalloonStart;
        this.balloon.onBalloonEnd += this.OnBalloonEnd;
        this.balloon.onBalloonStep += this.OnBalloonStep;
        this.balloon.onBalloonStepComplete += this.OnBalloonStepComplete;
        this.balloon.onBalloonStepSkipped += this.OnBalloonStepSkipped;
    }

    void OnDisable() {
        this.balloon.onBalloonStart -= this.OnBalloonStart;
        this.balloon.onBalloonEnd -= this.OnBalloonEnd;
        this.balloon.onBalloonStep -= this.OnBalloonStep;
        this.balloon.onBalloonStepComplete -= this.OnBalloonStepComplete;
        this.balloon.onBalloonStepSkipped -= this.OnBalloonStepSkipped;
    }

    public void StartAnimating() {
		// Example: for Heroes.Brave the first message key is "totem_brave_balloon.message1".
		string heroPrefix = "totem_" + this.doctor.Name();

		this.balloon.steps = new BalloonStep[3];
		this.balloon.steps[0] = BalloonStep.Build(heroPrefix + "_balloon.message1", heroPrefix + "_1", null);
		this.balloon.steps[1] = BalloonStep.Build(heroPrefix + "_balloon.message2", heroPrefix + "_2", null);
		this.balloon.steps[2] = BalloonStep.Build(heroPrefix + "_balloon.message3", heroPrefix + "_3", null);

        this.balloon.StartTalking();
    }

    public void StopAnimating() {
        this.balloon.StopTalking();

        this.talking = false;
        this.lipsMoving = false;
        // Kills every running lip and eye coroutine before the shapes are reset, so none can
        // overwrite the reset.
        Util.KillCoroutines(this.gameObject);

        // blend weight 100 = eyes open
        this.mesh.SetBlendShapeWeight(0, 100);
        // Shapes 1 to 6 are zeroed, and shape 0 is set apart above.
        for (int i = 1; i < 7; i++) {
            this.mesh.SetBlendShapeWeight(i, 0);
        }
    }

    /// <summary>
    /// The guards keep more than one lip loop from running: a loop still in its last cycle sees
    /// talking again and goes on.
    /// </summary>
    public void StartTalking() {
        if (this.talking) {
            return;
        }
        this.talking = true;
        if (this.lipsMoving) {
            return;
        }
        this.lipsMoving = true;

        Util.RunCoroutine(this.MoveLips(), this.gameObject);
    }

    public void StopTalking() {
        this.talking = false;
    }

    IEnumerator<float> MoveLips() {
        float duration = Util.RandomFromXTo2X(0.15f);
        // The integer overload returns 75 to 99, so each cycle opens by a different amount.
        float factor = UnityEngine.Random.Range(75, 100);

        // Each pair runs shape 2 in parallel with shape 0, and the cycle waits on the shape 0
        // lerp, so one cycle takes twice duration.
        Util.RunCoroutine(Util.LerpBlendShape(mesh, 2, 0, factor, duration), this.gameObject);
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(this.mesh, 0, 100, 0, duration), this.gameObject);
        Util.RunCoroutine(Util.LerpBlendShape(mesh, 2, factor, 0, duration), this.gameObject);
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(this.mesh, 0, 0, 100, duration), this.gameObject);

        // A StopTalking only takes effect at the end of the current cycle; clearing lipsMoving
        // lets the next StartTalking start a new loop.
        this.lipsMoving = this.talking;
        if (this.talking) {
            Util.RunCoroutine(this.MoveLips(), this.gameObject);
        }
    }

    IEnumerator<float> MoveEyes(float duration) {
        // Each half takes duration/2: shape 3 moves over half while shape 5 rises over a third and
        // falls over a sixth; the second half mirrors this with shape 6. With 5 s, each half is
        // 2.5 s.
        Util.RunCoroutine(Util.LerpBlendShape(this.mesh, 3, 0, 50, duration / 2), this.gameObject);
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(this.mesh, 5, 0, 100, duration / 3f), this.gameObject);
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(this.mesh, 5, 100, 0, duration / 6f), this.gameObject);

        Util.RunCoroutine(Util.LerpBlendShape(this.mesh, 3, 50, 0, duration / 2), this.gameObject);
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(this.mesh, 6, 0, 100, duration / 6f), this.gameObject);
        yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(this.mesh, 6, 100, 0, duration / 3f), this.gameObject);
    }


    void OnBalloonStart() {
    }

    /// <summary>
    /// Step 0 greets, step 1 moves the eyes for 5 s, and any later step gestures.
    /// </summary>
    void OnBalloonStep(int step) {
        this.StartTalking();
        switch (step) {
            case 0:
                this.anim.SetTrigger("Greet");
                break;

            case 1:
                Util.RunCoroutine(this.MoveEyes(5f), this.gameObject);
                break;

            default:
                this.anim.SetTrigger("Gesture");
                break;
        }
    }

    /// <summary>
    /// The lips finish their current cycle before stopping.
    /// </summary>
    void OnBalloonStepComplete(int step) {
        StopTalking();
    }

    void OnBalloonStepSkipped(int step) {
        this.StopTalking();
    }

    void OnBalloonEnd() {
        Util.FindScene<TotemSceneController>().GoToNextScene();
    }
}
